/*
 * Picks the level's start spline and reward lists from the game type and chapter stored in
 * PlayerPrefs. OnInitGameplayController must run first: it subscribes to restarts and calls
 * OnInit. OnInit reads "ProjectV.GameType" and the chapter, plus the challenge index for
 * Challenge, then resets the stored type to "Debug". Outside Debug it activates only the selected
 * challenge's objects. SetChapter switches to Main at a new chapter, and the getters read whatever
 * state is current.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    [Header("Debug spline")]
    public BezierPath debugStartSpline;
    [Header("Main game spline start/finish")]
    public BezierPath mainGameFinishSpline;
    [Header("Main game controller")]
    public LevelChapter[] levelChapters;
    [Header("Debug/Summary rewards lists")]
    public Torroto.Reward[] rewardsAvailable;
    public Torroto.Reward[] rewardsFinishLevel;
    public int randomRewardsCount;

    private GameplayController gameplayController;

    private string currentGameType; //Debug/Main/Challenge
    private int startChapterNumber;
    private int currentChapterNumber;
    private int currentChallengeNumber;

    public void OnInitGameplayController(GameplayController controller)
    {
        gameplayController = controller;

        gameplayController.OnLevelRestarted += OnLevelRestarted;

        OnInit();
    }

    //Set start variables
    private void OnInit()
    {
        // In Main mode this stays false, so every chapter's challenge parent is switched off.
        bool isChallengeAvailable = false;

        currentGameType = PlayerPrefs.GetString("ProjectV.GameType", "Debug");
        currentChapterNumber = startChapterNumber = PlayerPrefs.GetInt("ProjectV.ChapterNumber", 0);

        //If not debug Chalenge
        if (string.Compare(currentGameType, "Challenge") == 0)
        {
            isChallengeAvailable = true;
            currentChallengeNumber = PlayerPrefs.GetInt("ProjectV.ChallengeNumber", 0);
        }
        // Resetting the stored type means a later load with no fresh choice starts in Debug.
        PlayerPrefs.SetString("ProjectV.GameType", "Debug");

        // Any type other than "Debug", including unknown strings, goes through this loop.
        if (string.Compare(currentGameType, "Debug") != 0)
        {
            for (int i = 0; i < levelChapters.Length; i++)
            {
                // Only the current chapter, and only in Challenge mode, keeps its challenge parent
                // on, and within it just the selected challenge. Chapter 1, challenge 2 activates
                // levelChapters[1]'s parent and its levelChallenges[2].
                if(i == currentChapterNumber && isChallengeAvailable != false)
                {
                    levelChapters[i].challengesChapterParent.SetActive(true);
                    for (int j = 0; j < levelChapters[i].levelChallenges.Length; j++)
                    {
                        if (j == currentChallengeNumber)
                        {
                            levelChapters[i].levelChallenges[j].challengeParent.SetActive(true);
                        }
                        else
                        {
                            levelChapters[i].levelChallenges[j].challengeParent.SetActive(false);
                        }
                    }
                }
                else
                {
                     levelChapters[i].challengesChapterParent.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Types other than the three names return null. Main and Challenge index the arrays with the
    /// stored numbers and throw if those are out of range.
    /// </summary>
    public BezierPath GetStartSplinePoint()
    {
        if(string.Compare(currentGameType, "Debug") == 0)
        {
            return debugStartSpline;
        }
        else if(string.Compare(currentGameType, "Main") == 0)
        {
            return levelChapters[currentChapterNumber].mainGameStartSpline;
        }
        else if (string.Compare(currentGameType, "Challenge") == 0)
        {
            return levelChapters[currentChapterNumber].levelChallenges[currentChallengeNumber].challengeStartSpline;
        }
        return null;
    }

    public void OnLevelRestarted()
    {
        // A restart makes the current chapter, which SetChapter may have advanced, the new start
        // chapter reported by GetStartChapter.
        startChapterNumber = currentChapterNumber;
    }

    public Torroto.Reward[] GetRewardsAvailable()
    {
        if (string.Compare(currentGameType, "Debug") == 0)
        {
            return rewardsAvailable;
        }
        else if (string.Compare(currentGameType, "Main") == 0)
        {
            return rewardsAvailable;
        }
        else if (string.Compare(currentGameType, "Challenge") == 0)
        {
            return levelChapters[currentChapterNumber].levelChallenges[currentChallengeNumber].rewardsAvailable;
        }
        return null;
    }

    /// <summary>
    /// Challenge runs, and any unknown type, get null here.
    /// </summary>
    public Torroto.Reward[] GetRewardsLevelComplete()
    {
        if (string.Compare(currentGameType, "Debug") == 0)
        {
            return rewardsFinishLevel;
        }
        else if (string.Compare(currentGameType, "Main") == 0)
        {
            return rewardsFinishLevel;
        }
        
        return null;
    }


    public int GetRandomRewardsCount()
    {
        if (string.Compare(currentGameType, "Debug") == 0)
        {
            return randomRewardsCount;
        }
        else if (string.Compare(currentGameType, "Main") == 0)
        {
            return randomRewardsCount;
        }
        else if (string.Compare(currentGameType, "Challenge") == 0)
        {
            return levelChapters[currentChapterNumber].levelChallenges[currentChallengeNumber].randomRewardsCount;
        }
        return 0;
    }

    //For console command to debug level
    public List<BezierPath> GetPathSplinePoints()
    {
        // One start spline per chapter in order, followed by the finish spline if one is set.
        List<BezierPath> availableSplinePoints = new List<BezierPath>();
        for(int i=0; i < levelChapters.Length;i++)
        {
            availableSplinePoints.Add(levelChapters[i].mainGameStartSpline);
        }
        if (mainGameFinishSpline != null)
        {
            availableSplinePoints.Add(mainGameFinishSpline);
        }

        return availableSplinePoints;
    }

    public int GetStartChapter()
    {
        return startChapterNumber;
    }

    public int GetCurrentChapter()
    {
        return currentChapterNumber;
    }

    //next level 
    public void SetChapter(int chapter)
    {
        // Forces Main, so later getters use the chapter's main spline and the shared reward lists
        // even if the run began as Challenge or Debug. Scene objects and startChapterNumber are
        // left unchanged.
        currentGameType = "Main";
        currentChapterNumber = chapter;
    }
}
