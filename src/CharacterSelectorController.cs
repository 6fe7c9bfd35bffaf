/*
 * Character picker: the clicked name is matched against the GameCharacter names Emily, Lawrence
 * and Ulula. A match is stored through SaveGameController and raised on OnCharacterSelected, and
 * the panel then closes through OnCloseButtonClicked.
 */
using UnityEngine;
using System;

public class CharacterSelectorController : MonoBehaviour
{
    public delegate void OnGameCharacterSelectedDelegate(GameCharacter character);
    public event OnGameCharacterSelectedDelegate OnCharacterSelected;
    
    void Start()
    {
        
    }

    /// <summary>
    /// Matching is exact and case-sensitive; an unknown name selects nothing, but the panel still
    /// plays the click and closes.
    /// </summary>
    public void OnCharacterButtonClicked(string characterName)
    {
        if (characterName.Equals(GameCharacter.Emily.ToString()))
        {
            SaveGameController.instance.SetGameCharacter(GameCharacter.Emily);
            if (OnCharacterSelected != null)
            {
                OnCharacterSelected(GameCharacter.Emily);
            }
        }
        if (characterName.Equals(GameCharacter.Lawrence.ToString()))
        {
            SaveGameController.instance.SetGameCharacter(GameCharacter.Lawrence);
            if (OnCharacterSelected != null)
            {
                OnCharacterSelected(GameCharacter.Lawrence);
            }
        }
        if (characterName.Equals(GameCharacter.Ulula.ToString()))
        {
            SaveGameController.instance.SetGameCharacter(GameCharacter.Ulula);
            if (OnCharacterSelected != null)
            {
                OnCharacterSelected(GameCharacter.Ulula);
            }
        }

        OnCloseButtonClicked();
    }

    public void OnCloseButtonClicked()
    {
        SoundManager.instance.PlayClick0();
        gameObject.SetActive(false);
    }
}
