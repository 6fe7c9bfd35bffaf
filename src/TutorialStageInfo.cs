/*
 * Serializable pairing of a tutorial code name with its hint text.
 */
using UnityEngine;

[System.Serializable]
public class TutorialStageInfo
{
    public string tutorialCodeName;
    public string tutorialHintText;
}
