/*
 * Replaces the font of UI Text components with a font loaded from Resources, but only when the
 * chosen language suffix is "ru". One entry point walks every descendant of the active scene's
 * root objects; the other changes a single object and can scale its font size. Both read the
 * system language when no language is given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SwapFonts : MonoBehaviour
{
    public static void SwapFontsOnAllTextComponents(string languageToSet = "")
    {
        // Any argument of one character or less, including the empty default, falls back to the
        // system language's suffix.
        var languageSuffix = languageToSet.Length <= 1 ? OptionsController.GetSystemLangSuffix(Application.systemLanguage.ToString()) : languageToSet;
        if (languageSuffix.CompareTo("ru") == 0)
        {
                var newFont = Resources.Load("Highliner2") as Font;
                GameObject[] rootObjects = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
                foreach (var item in rootObjects)
                {
                    // Only children are visited, so a Text component placed directly on a root
                    // object keeps its font.
                    if (item.transform.childCount > 0)
                    {
                       // A size factor of 1 keeps every font size unchanged during the scene-wide
                       // swap.
                       ChangeFontOnChildTextComponents(item.transform, newFont, 1);
                    }
                }            
        }
    }

    public static void SwapFontsOnSpecificComponent(GameObject textGoToModify,float sizeFactor = 1, string languageToSet = "" ) { 
        var languageSuffix = languageToSet.Length <= 1 ? OptionsController.GetSystemLangSuffix(Application.systemLanguage.ToString()) : languageToSet;
        if (languageSuffix.CompareTo("ru") == 0)
        {
                var newFont = Resources.Load("Highliner2") as Font;
                SwapFontAndChangeSize(textGoToModify, newFont, sizeFactor);
        }
    }

    private static void ChangeFontOnChildTextComponents(Transform rootTransform, Font font, float sizeFactor)
    {
        // Depth-first recursion: each child is changed, then its own children, so every descendant
        // is covered.
        for (int i =0; i < rootTransform.childCount; i++)
        {   
            SwapFontAndChangeSize(rootTransform.GetChild(i).gameObject, font, sizeFactor);
            if (rootTransform.GetChild(i).childCount > 0)
            {
                ChangeFontOnChildTextComponents(rootTransform.GetChild(i), font, sizeFactor);
            }
        }
    }

    private static void SwapFontAndChangeSize(GameObject goToModify, Font font, float sizeFactor)
    {
        Text currentText = goToModify.GetComponent<Text>();
        if (currentText)
        {
            currentText.font = font;
            // The scaled size is rounded down; 30 with factor 0.95 gives 28.5, which becomes 28.
            currentText.fontSize = Mathf.FloorToInt(currentText.fontSize * sizeFactor);
        }
    }

    private static TextAnchor GetAlignmentEnum(TextAnchor currentAnchor)
    {
        return (TextAnchor)(6 + ((int)currentAnchor) % 3);
    }

}
