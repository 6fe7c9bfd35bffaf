/*
 * Serializable container grouping an array of MenuChallenge entries, nested inside MenuCountry.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuChapter {
    public MenuChallenge[] menuChallenges;
}
