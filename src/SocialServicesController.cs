/*
 * Wraps Unity's Social API for achievements and leaderboards. Init fills platform-specific maps
 * from internal names to service ids, starts Google Play Games on Android or Game Center on
 * iPhone, then retries authentication from a coroutine. Most calls return early until the
 * Authenticate callback has set bIsAuthenticated, and they skip names missing from the maps. After
 * a level, CheckAchivementsSummaryScreen compares distance, max speed, saved total distance,
 * completed countries and gold against fixed thresholds and unlocks each tier reached.
 * SubmitLeaderboardsSummaryScreen posts the flight distance and the finish time, and each
 * confirmed unlock adds score through SaveGameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using UnityEngine.SceneManagement;

public class SocialServicesController : MonoBehaviour
{
    /// <summary>
    /// Set only by the Authenticate callback in Login; reporting methods do nothing while it is
    /// false.
    /// </summary>
    bool bIsAuthenticated = false;
    /// <summary>
    /// Internal achievement name to platform id. It stays null on platforms other than Android and
    /// iPhone, which is why every lookup checks for null first.
    /// </summary>
    Dictionary<string, string> AchieNameToId;
    /// <summary>
    /// Filled only on Android. On iPhone it stays null, so leaderboard posts and lookups there find
    /// no id and do nothing.
    /// </summary>
    Dictionary<string, string> LeaderboardNameToId;
    
	private static SocialServicesController _instance;
	/// <summary>
	/// Lazily created on first access, so callers never need to place this component in a scene
	/// themselves.
	/// </summary>
	public static SocialServicesController instance {
		get {
			if( _instance == null )
			{
				_instance = Instantiate( new GameObject( "SocialServicesController" ).AddComponent< SocialServicesController >() );
				// Keeps the object across scene loads, so the auth flag, maps and running
				// coroutines survive level changes.
				DontDestroyOnLoad( _instance.gameObject );
			}
			
			return _instance;
		}
	}
    
    /// <summary>
    /// Must run before any reporting, since it builds the name maps. Calling it again rebuilds them
    /// and starts another login coroutine.
    /// </summary>
    public void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android values are ids handed to Play Games. Only this map has an entry for
            // Achie_GameLaunch.
            AchieNameToId = new Dictionary<string, string>{
                {"Achie_GameLaunch", "ACHIEVEMENT_ID_GAME_LAUNCH"},
                {"Achie_Distance_t1", "ACHIEVEMENT_ID_DISTANCE_T1"},
                {"Achie_Distance_t2", "ACHIEVEMENT_ID_DISTANCE_T2"},
                {"Achie_Distance_t3", "ACHIEVEMENT_ID_DISTANCE_T3"},
                {"Achie_Distance_t4", "ACHIEVEMENT_ID_DISTANCE_T4"},
                {"Achie_TotalDistance_t1", "ACHIEVEMENT_ID_TOTAL_DISTANCE_T1"},
                {"Achie_TotalDistance_t2", "ACHIEVEMENT_ID_TOTAL_DISTANCE_T2"},
                {"Achie_TotalDistance_t3", "ACHIEVEMENT_ID_TOTAL_DISTANCE_T3"},
                {"Achie_TotalDistance_t4", "ACHIEVEMENT_ID_TOTAL_DISTANCE_T4"},
                {"Achie_Speed_t1", "ACHIEVEMENT_ID_SPEED_T1"},
                {"Achie_Speed_t2", "ACHIEVEMENT_ID_SPEED_T2"},
                {"Achie_Speed_t3", "ACHIEVEMENT_ID_SPEED_T3"},
                {"Achie_Speed_t4", "ACHIEVEMENT_ID_SPEED_T4"},
                {"Achie_Speed_t5", "ACHIEVEMENT_ID_SPEED_T5"},
                {"Achie_Speed_t6", "ACHIEVEMENT_ID_SPEED_T6"},
                {"Achie_UnlockLevel_1", "ACHIEVEMENT_ID_UNLOCK_LEVEL_1"},
                {"Achie_UnlockLevel_2", "ACHIEVEMENT_ID_UNLOCK_LEVEL_2"},
                {"Achie_UnlockLevel_3", "ACHIEVEMENT_ID_UNLOCK_LEVEL_3"},
                {"Achie_UnlockLevel_4", "ACHIEVEMENT_ID_UNLOCK_LEVEL_4"},
                {"Achie_UnlockLevel_5", "ACHIEVEMENT_ID_UNLOCK_LEVEL_5"},
                {"Achie_TotalGold_t1", "ACHIEVEMENT_ID_TOTAL_GOLD_T1"},
                {"Achie_TotalGold_t2", "ACHIEVEMENT_ID_TOTAL_GOLD_T2"},
                {"Achie_TotalGold_t3", "ACHIEVEMENT_ID_TOTAL_GOLD_T3"},
                {"Achie_TotalGold_t4", "ACHIEVEMENT_ID_TOTAL_GOLD_T4"},
                {"Achie_TotalGold_t5", "ACHIEVEMENT_ID_TOTAL_GOLD_T5"},
                {"Achie_TotalGold_t6", "ACHIEVEMENT_ID_TOTAL_GOLD_T6"}
            };

            LeaderboardNameToId = new Dictionary<string, string>{
                {"LB_LongestFlight", "LEADERBOARD_ID_LONGEST_FLIGHT"},
                {"LB_TimeToFinish_01Germany", "LEADERBOARD_ID_TIME_TO_FINISH_01"},
                {"LB_TimeToFinish_02Switzerland", "LEADERBOARD_ID_TIME_TO_FINISH_02"},
                {"LB_TimeToFinish_03France", "LEADERBOARD_ID_TIME_TO_FINISH_03"},
                {"LB_TimeToFinish_05Japan", "LEADERBOARD_ID_TIME_TO_FINISH_05"},
                {"LB_TimeToFinish_06England", "LEADERBOARD_ID_TIME_TO_FINISH_06"}
            };

            // Makes Play Games the active Social implementation, so the Social calls below reach
            // it.
            PlayGamesPlatform.Activate();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The same internal names map to Game Center ids. No leaderboard map is built on this
            // platform.
            AchieNameToId = new Dictionary<string, string>{
                {"Achie_Distance_t1", "indestructible_3k"},
                {"Achie_Distance_t2", "indestructible_5k"},
                {"Achie_Distance_t3", "indestructible_8k"},
                {"Achie_Distance_t4", "indestructible_10k"},
                {"Achie_TotalDistance_t1", "marathon_man_50k"},
                {"Achie_TotalDistance_t2", "marathon_man_100k"},
                {"Achie_TotalDistance_t3", "marathon_man_200k"},
                {"Achie_TotalDistance_t4", "marathon_man_500k"},
                {"Achie_Speed_t1", "arrow_30"},
                {"Achie_Speed_t2", "arrow_40"},
                {"Achie_Speed_t3", "arrow_50"},
                {"Achie_Speed_t4", "arrow_60"},
                {"Achie_Speed_t5", "arrow_80"},
                {"Achie_Speed_t6", "arrow_100"},
                {"Achie_UnlockLevel_1", "explorer_1"},
                {"Achie_UnlockLevel_2", "explorer_2"},
                {"Achie_UnlockLevel_3", "explorer_3"},
                {"Achie_UnlockLevel_4", "explorer_4"},
                {"Achie_UnlockLevel_5", "explorer_5"},
                {"Achie_TotalGold_t1", "investor_3k"},
                {"Achie_TotalGold_t2", "investor_5k"},
                {"Achie_TotalGold_t3", "investor_10k"},
                {"Achie_TotalGold_t4", "investor_20k"},
                {"Achie_TotalGold_t5", "investor_40k"},
                {"Achie_TotalGold_t6", "investor_100k"}
            };

            NativeGameCenter.Login();
            // Lets Game Center show its own banner when an achievement completes.
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        }

        // Runs on every platform; where neither map was built, only the UI calls can do anything
        // after login.
        StartCoroutine(OnTryToLogin());
    }

    /// <summary>
    /// Waits 1 s, then calls Login up to 6 times at 0.8 s intervals, stopping once the flag is set.
    /// Authenticate replies asynchronously, so several attempts may be pending at once. With no
    /// success, the last attempt starts at about 1 + 5 × 0.8 = 5 s.
    /// </summary>
    IEnumerator OnTryToLogin()
    {
        yield return new WaitForSeconds(1.0f);
        int loginCount = 0;
        while (loginCount < 6)
        {
            if (!bIsAuthenticated)
            {
                Login();
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(0.8f);
            loginCount++;
        }
    }

    void Login()
    {
        // Each reply overwrites the flag, so a late failure reply clears an earlier success.
        Social.localUser.Authenticate((bool success) => 
        {
            bIsAuthenticated = success;
            if (!success)
                Debug.LogWarning("Social: Nie udalo sie zalogowac!");
            else
            {
                Debug.LogWarning("Social: Zalogowany");
                // Runs on every successful reply: the profile is initialized, its name is set from
                // the platform account, and it is uploaded.
                ProfilesManager.Initialize();
                ProfilesManager.Profile.DataUser.Name = Social.localUser.userName;
                ProfilesManager.Profile.DataUser.Upload(this, null);
            }
        });
    }


    /// <summary>
    /// Unlike the other calls, this does not wait for authentication; it starts one login attempt
    /// and opens the UI right away.
    /// </summary>
    public void ShowAchievementsUI()
    {
        {
            if (!bIsAuthenticated)
                Login();
            Social.ShowAchievementsUI();
        }
    }

	/// <summary>
	/// Opens the platform's general leaderboard view; before authentication nothing happens.
	/// </summary>
	public void ShowLeaderboardUI() {
        {
            if (!bIsAuthenticated)
                return;
            Social.ShowLeaderboardUI();
        }
	}

    public bool IsAuthenticated()
    {
        return bIsAuthenticated;
    }

    /// <summary>
    /// Calls PlayGamesPlatform directly, so it relies on the Android map; unknown names do nothing.
    /// </summary>
    public void ShowLeaderboardUI(string LeaderboardName)
    {
        {
            if (!bIsAuthenticated)
                return;

            string _LeaderboardId;
            if (LeaderboardNameToId != null && LeaderboardNameToId.TryGetValue(LeaderboardName, out _LeaderboardId))
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(_LeaderboardId);
            }            
        }
    }

    public void PostLeaderboardScore(string LeaderboardName, long score)
    {
        // Logged before the auth check, so it appears even when nothing is posted.
        Debug.Log("SocialServicesController: Posting score to Leaderboard: " + score + " -> " + LeaderboardName );
        {
            if (!bIsAuthenticated)
                return;

            string _LeaderboardId;
            if (LeaderboardNameToId != null && LeaderboardNameToId.TryGetValue(LeaderboardName, out _LeaderboardId))
            {
                // The score is sent as given and the result is ignored. Time boards receive the
                // scaled values from SubmitLeaderboardsSummaryScreen.
                Social.ReportScore(score, _LeaderboardId, (bool success) => {
                });
            }            
        }
    }

    public void RevealAchievement(string AchievementName)
    {
        {
            if (!bIsAuthenticated)
                return;

            string _AchievementId;
            if (AchieNameToId != null && AchieNameToId.TryGetValue(AchievementName, out _AchievementId))
            {
                // Reports 0 percent progress for the mapped id; the result is ignored.
                Social.ReportProgress(_AchievementId, 0.0, (bool success) =>
                {
                });
            }
        }
    }

    /// <summary>
    /// Loads the player's achievements first, so an id already at 20 percent or more is not
    /// reported again and the score reward in UnlockAchievementOnce is not repeated.
    /// </summary>
    public void UnlockAchievement(string AchievementName)
    {
        Debug.Log("SocialServicesController: Unlocking achievement: " + AchievementName);
        {
            if (!bIsAuthenticated)
                return;

            string AchieId = string.Empty;

            if (AchieNameToId != null && AchieNameToId.TryGetValue(AchievementName, out AchieId))
            {
                Social.LoadAchievements((IAchievement[] achievements) =>
                {
                    // Any exception inside the callback is swallowed, so a bad entry quietly stops
                    // the unlock.
                    try
                    {
                        foreach (IAchievement achie in achievements)
                        {
                            if (achie != null && achie.id.CompareTo(AchieId) == 0)
                            {
                                // Below 20 percent counts as not yet unlocked: 0 (only revealed)
                                // triggers the unlock, while 100 skips it.
                                if (achie.percentCompleted < 20f)
                                    UnlockAchievementOnce(AchieId);
                                // Leaves the callback, skipping the fallback unlock below.
                                return;
                            }
                        }

                        // Reached when the id is not among the loaded achievements, which still
                        // unlocks it.
                        UnlockAchievementOnce(AchieId);
                    }
                    catch { }
                });
            }
        }
    }

    /// <summary>
    /// Reports 100 percent and adds the configured achievement score only when the service confirms
    /// success.
    /// </summary>
    void UnlockAchievementOnce(string AchieId)
    {
        Social.ReportProgress(AchieId, 100, (bool success) => {
            if (success)
            {
                SaveGameController.instance.AddScore(XMLGameConfigReader.GetScore(XMLGameConfigReader.SCORE_FOR_ACHIEVEMENT));                
            }
        });
    }

    public void IncrementAchievement(string AchievementName, int steps)
    {
        {
            if (!bIsAuthenticated)
                return;

            string _AchievementId;
            if (AchieNameToId != null && AchieNameToId.TryGetValue(AchievementName, out _AchievementId))
            {
                // Uses the Play Games increment API directly, so it needs both the Android map and
                // platform.
                PlayGamesPlatform.Instance.IncrementAchievement(_AchievementId, steps, (bool success) => {
                });
            }
        }
    }

    public void CheckAchievementsSummaryScreenDelayed(GameplayController gameplayController, float delayTime)
    {
        // Runs the checks after delayTime seconds on this component's coroutine.
        StartCoroutine(WaitForAchievements(gameplayController, delayTime));
    }

    IEnumerator WaitForAchievements(GameplayController gameplayController, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Goes through the singleton, which is this same object when called on instance.
        SocialServicesController.instance.CheckAchivementsSummaryScreen(gameplayController);
    }

    /// <summary>
    /// Skips a null controller and any scene whose name contains "tutorial" in any letter case.
    /// </summary>
    public void CheckAchivementsSummaryScreen(GameplayController gameplayController)
    {
        //achie tier is assigned to the level 
        if(gameplayController != null && SceneManager.GetActiveScene().name.ToLower().Contains("tutorial") == false)
        {
            float distance = gameplayController.GetGliderDistance();

            // Tiers are nested, so reaching one threshold also unlocks every lower tier. For
            // example, 8500 unlocks t1, t2 and t3 but not t4. Tiers done earlier are filtered by
            // UnlockAchievement.
            if (distance >= 3000)
            {
				UnlockAchievement("Achie_Distance_t1");
                if (distance >= 5000)
                {
					UnlockAchievement("Achie_Distance_t2");
                    if (distance >= 8000)
                    {
						UnlockAchievement("Achie_Distance_t3");
                        if (distance >= 10000)
                        {
							UnlockAchievement("Achie_Distance_t4");
                        }
                    }
                }
            }

            // Lifetime distance comes from the save, not from this flight.
            long totalDistance = SaveGameController.instance.GetTotalDistanceFlown();

            if (totalDistance >= 50000)
            {
                UnlockAchievement("Achie_TotalDistance_t1");
                if (totalDistance >= 100000)
                {
                    UnlockAchievement("Achie_TotalDistance_t2");
                    if (totalDistance >= 200000)
                    {
                        UnlockAchievement("Achie_TotalDistance_t3");
                        if (totalDistance >= 500000)
                        {
                            UnlockAchievement("Achie_TotalDistance_t4");
                        }
                    }
                }
            }

            // Same nested pattern on this flight's top speed: 30, 40, 50, 60, 80 and 100 give t1
            // to t6.
            float speed = gameplayController.GetMaxSpeed();

            if (speed >= 30)
            {
				UnlockAchievement("Achie_Speed_t1");
                if (speed >= 40)
                {
					UnlockAchievement("Achie_Speed_t2");
                    if (speed >= 50)
                    {
						UnlockAchievement("Achie_Speed_t3");
                        if (speed >= 60)
                        {
							UnlockAchievement("Achie_Speed_t4");
                            if (speed >= 80)
                            {
                                UnlockAchievement("Achie_Speed_t5");
                                if (speed >= 100)
                                {
                                    UnlockAchievement("Achie_Speed_t6");
                                }
                            }
                        }
                    }
                }
            }

            // A country's position in the config list picks the tier: index i completed unlocks
            // Achie_UnlockLevel_(i+1), so indices 0 and 2 give 1 and 3. Indices 5 and above unlock
            // nothing.
            string[] countryList = XMLGameConfigReader.GetCountryList();

            for( int i = 0; i < countryList.Length; i++ )
            {
                if( SaveGameController.instance.IsCountryCompleted( countryList[i] ) )
                {
                    switch(i)
                    {
                        case 0:
                            UnlockAchievement("Achie_UnlockLevel_1");
                            break;

                        case 1:
                            UnlockAchievement("Achie_UnlockLevel_2");
                            break;

                        case 2:
                            UnlockAchievement("Achie_UnlockLevel_3");
                            break;

                        case 3:
                            UnlockAchievement("Achie_UnlockLevel_4");
                            break;

                        case 4:
                            UnlockAchievement("Achie_UnlockLevel_5");
                            break;
                    }
                }
            }

            // Uses the current gold balance from the save, tiered from 3000 to 100000.
            long totalGold = SaveGameController.instance.GetGoldValue();

            if (totalGold >= 3000)
            {
                UnlockAchievement("Achie_TotalGold_t1");
                if (totalGold >= 5000)
                {
                    UnlockAchievement("Achie_TotalGold_t2");
                    if (totalGold >= 10000)
                    {
                        UnlockAchievement("Achie_TotalGold_t3");
                        if (totalGold >= 20000)
                        {
                            UnlockAchievement("Achie_TotalGold_t4");
                            if (totalGold >= 40000)
                            {
                                UnlockAchievement("Achie_TotalGold_t5");
                                if (totalGold >= 100000)
                                {
                                    UnlockAchievement("Achie_TotalGold_t6");
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Posts the rounded distance to the longest-flight board every time. A finish time is posted
    /// only when the glider reached the finish and the start chapter is 0.
    /// </summary>
    public void SubmitLeaderboardsSummaryScreen(GameplayController gameplayController)
    {
        {
            UnityEngine.SceneManagement.Scene currentScene = SceneManager.GetActiveScene();
            if (currentScene.name.ToLower().Contains("tutorial"))
                return;

            float distance = gameplayController.GetGliderDistance();
            PostLeaderboardScore("LB_LongestFlight", Mathf.RoundToInt(distance));

            if (gameplayController.GetGliderReachedFinish() && gameplayController.GetStartChapter() == 0)
            {
                float flightTime = gameplayController.GetGliderFlightTime();

                // Built from the scene name, so it must match a map key; for example, scene
                // 01Germany gives LB_TimeToFinish_01Germany. Any other name finds no id and posts
                // nothing.
                string LeaderboardName = "LB_TimeToFinish_" + SceneManager.GetActiveScene().name;

                // The time is multiplied by 1000 and rounded, so 83.4567 becomes 83457.
                PostLeaderboardScore(LeaderboardName, Mathf.RoundToInt(flightTime * 1000.0f));
            }
        }
    }
}
