/*
 * Enables a MenuTutorialController on the same object half a second after Awake, if a PlayerPrefs
 * string contains an expected substring.
 */
using UnityEngine;

public class MenuTutorialEnabler : MonoBehaviour
{
    public string prefsKeyToCheck;
    public string prefsStringToExpect;

    void Awake()
    {
        string valueToCheck = PlayerPrefs.GetString(prefsKeyToCheck, string.Empty);
        // A missing key reads as empty, which only matches when the expected string is empty too;
        // an empty expected string matches any stored value.
        if (valueToCheck.Contains(prefsStringToExpect))
        {
            Invoke("OnEnableTutorial", 0.5f);
        }
    }

    void OnEnableTutorial()
    {
        MenuTutorialController tutorialController = GetComponent<MenuTutorialController>();
        if (tutorialController != null)
        {
            tutorialController.enabled = true;
        }
    }
}
