/*
 * Serializable chapter setup: the main-game start spline, the parent of its challenges and the
 * challenges themselves.
 */
using UnityEngine;

[System.Serializable]
public class LevelChapter  
{
    public BezierPath mainGameStartSpline;
    public GameObject challengesChapterParent;
    public LevelChallenge[] levelChallenges;
}
