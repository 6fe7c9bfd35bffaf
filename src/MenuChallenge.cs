/*
 * Serializable data holder pairing a challenge code name with its description text.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuChallenge {
    public string challengeCodeName;
    public string challengeDescription;
}
