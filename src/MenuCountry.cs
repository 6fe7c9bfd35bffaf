/*
 * Serializable record holding a country name, a postcard sprite and its array of chapters.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuCountry {
    public string countryName;
    public Sprite postcard;
    public MenuChapter[] menuChapters;
}
