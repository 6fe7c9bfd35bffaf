/*
 * Runs the end-of-run summary screen. Show fills in speed, distance, the localized country name
 * and a header that depends on whether the level was completed. It then calls
 * SetDataAndShowRewards, which gathers rewards from the level, level completion, secrets, coins,
 * scraps and random picks. Those rewards are merged by item name, laid out in a grid, saved
 * through GachaSaver and added into the score. SetGameplayController must run before Show, because
 * nearly every step reads from that controller. The chapters menu and buy panel raise events that
 * either restart at a chosen chapter or leave for the menu, and ResetScrollView clears spawned
 * rewards and particles at each Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using SmartLocalization;
using Torroto;

public class SummaryPanelController : MonoBehaviour {
    /// <summary>
    /// Raised at the very end of SetDataAndShowRewards, after saving, with the completion flag that
    /// Show received.
    /// </summary>
    public delegate void OnSummaryPanelFinishedDelegate(bool isCompleted);
    public event OnSummaryPanelFinishedDelegate OnSummaryPanelFinished;
    /// <summary>
    /// The header.
    /// </summary>
    public Text tfHeader;
    public Text tfMaxSpeed;
    public Text tfDistance;
    public Text tfLevelName;
    public Text tfScore;
    public ScrollRect scrollView;

    public Transform buttonWorkshop;
    public BuyResumingChapterPanel buyInfoPanel;
    public GameObject particlesReward;
    public GameObject gachaPrefab;
    public GameObject rewardTemplate;
    public Transform rewardsContainer;
    public ChaptersMenuController chaptersMenu;
    public ParticleSystem levelCompleteParticles;
    private int collectedCoins = 0;
    private bool isComplete = false;
    private GameplayController gameplayController;
    /// <summary>
    /// Taken from the gameplay controller in Show and passed to the chapters menu refresh in both
    /// branches.
    /// </summary>
    private int currentChapter;
    /// <summary>
    /// The header's colour as set up in the scene, read in Awake before any Show changes it.
    /// Failure multiplies this stored value by 0.8 per colour channel, leaving alpha unchanged, so
    /// (1, 0.5, 0) becomes (0.8, 0.4, 0). Because it always starts from the stored value, repeated
    /// failures do not darken it further.
    /// </summary>
    private Color levelCompleteColor;
    /// <summary>
    /// Read once in Awake and reused for the country name, the rate-prompt checks and checkpoint
    /// prices.
    /// </summary>
    private string currentScene;
    private int chapterToStart;
    /// <summary>
    /// Boost-named parts held back from a first-completion reward set that contains a glider.
    /// DisplayAndSaveRewards saves them together with the glider.
    /// </summary>
    private List<Reward> partsGliderReward;
    /// <summary>
    /// Reset in OnEnable. DisplayAndSaveRewards adds gold reward values to it, then
    /// SetDataAndShowRewards adds the distance score and commits the total to the save.
    /// </summary>
    private long calculatedScore = 0;
    private long calculatedGold;
    public GameObject particlesRewardPrefab;
    /// <summary>
    /// Particle objects spawned as each reward's scale animation ends, kept here so ResetScrollView
    /// can destroy them.
    /// </summary>
    private List<GameObject> particlesRewardList = new List<GameObject>();

    /// <summary>
    /// Reads the header colour first, before Show can overwrite it. Then it wires the menu button
    /// and the buy panel's purchase and shop events, and hides the buy panel until a paid chapter
    /// is chosen.
    /// </summary>
    private void Awake() {
        levelCompleteColor = this.tfHeader.color;
        currentScene = SceneManager.GetActiveScene().name;
        buttonWorkshop.GetComponent<Button>().onClick.AddListener( () => { this.OnButtonMenuClick(); } );
        buyInfoPanel.OnBuyResumingChapter += OnBuyCheckpoint;
        buyInfoPanel.OnGoToShopClick += OnGoToShopClick;
        buyInfoPanel.gameObject.SetActive( false );
    }

    public void SetGameplayController( GameplayController gameplayController ) {
        this.gameplayController = gameplayController;
    }

    /// <summary>
    /// Runs on every enable, so each showing of the panel starts with a zero score accumulator and
    /// with the completion particles stopped; only a completed Show plays them.
    /// </summary>
    private void OnEnable() {
        calculatedScore = 0;
        levelCompleteParticles.Stop();
    }

    /// <summary>
    /// Start runs once per component, so the chapter-selection handler is subscribed a single time
    /// even if the panel is enabled repeatedly.
    /// </summary>
    private void Start() {
        chaptersMenu.OnSelectedChapter += OnSelectedChapterMenu;
    }

    /// <summary>
    /// Also clears the previous reward grid through ResetScrollView before rebuilding it, so
    /// repeated calls don't stack reward items.
    /// </summary>
    public void Show( bool complete ) {
        isComplete = complete;
        currentChapter = gameplayController.GetCurrentChapter();
        tfMaxSpeed.text = gameplayController.GetMaxSpeed().ToString() + " KM/H";
        tfDistance.text = Mathf.RoundToInt( gameplayController.GetGliderDistance() ) + " M";
        // Removes the first run of digits, wherever it appears, from the scene name to get the
        // country key. For example, "England2" gives "England". Replace removes every occurrence
        // of that digit string, so "A1B1" gives "AB".
        string countryName = currentScene.Replace( Regex.Match( currentScene, @"\d+" ).Value, string.Empty );
        tfLevelName.text = LanguageManager.Instance.GetTextValue( "Country." + countryName ).ToUpper();
        ResetScrollView();
        if( isComplete ) {
            levelCompleteParticles.Play();
            tfHeader.text = LanguageManager.Instance.GetTextValue( "Game.Complete" );
            this.tfHeader.color = levelCompleteColor;
            buttonWorkshop.GetChild( 0 ).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue( "Button.Continue" );
            buttonWorkshop.GetComponent<UIScaleAnimator>().StartAnimation();
            // The last argument is false after a completion and true after a failure.
            chaptersMenu.RefreshChaptersMenu( SceneManager.GetActiveScene().name, currentChapter, false );
            SoundManager.instance.PlayLevelFinished();
            // The rate-app flag is set only if the game isn't rated yet and the main tutorial is
            // done. Each of the two countries can set it once, since the matching SetRatedCountry
            // call blocks a repeat.
            if( !SaveGameController.instance.GetIsGameRated() && SaveGameController.instance.IsMainTutorialFinished()) {
                if( currentScene.Contains( "Switzerland" ) && SaveGameController.instance.GetRatedCountryA() == false ) {
                    PlayerPrefs.SetInt( "ProjectV.RateApp", 1 );
                    SaveGameController.instance.SetRatedCountryA();
                } else if( currentScene.Contains( "England" ) && SaveGameController.instance.GetRatedCountryB() == false ) {
                    PlayerPrefs.SetInt( "ProjectV.RateApp", 1 );
                    SaveGameController.instance.SetRatedCountryB();
                }
            }

            // While the main tutorial is unfinished, the chapter buttons stay locked even after a
            // completion.
            if( !SaveGameController.instance.IsMainTutorialFinished() ) {
                chaptersMenu.LockButtons();
            }
            // Uses the digit-stripped country name, not the full scene name, as the key for
            // clearing coin pickups.
            SaveGameController.instance.ClearCoinPickupsFromCollectedBySceneName( countryName );
        } else {
            tfHeader.text = LanguageManager.Instance.GetTextValue( "Game.TryAgain" );
            this.tfHeader.color = levelCompleteColor*new Color( 0.8f, 0.8f, 0.8f );
            buttonWorkshop.GetChild( 0 ).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue( "Button.Workshop" );
            buttonWorkshop.GetComponent<UIScaleAnimator>().StopAnimation();
            chaptersMenu.RefreshChaptersMenu( SceneManager.GetActiveScene().name, currentChapter, true );
        }
        // Runs in both branches, so a failed run still grants level rewards whose distance was
        // reached, plus coins, scraps and secrets.
        SetDataAndShowRewards();
    }

    /// <summary>
    /// Sets the chapter on the gameplay controller first, so both paths below restart at it. A
    /// positive checkpoint price opens the buy panel, which restarts through OnBuyCheckpoint after
    /// purchase. A zero or negative price restarts straight away.
    /// </summary>
    private void OnSelectedChapterMenu(int chapter) {
        chapterToStart = chapter;
        gameplayController.SetChapter( chapterToStart );
        int checkpointPrice = XMLGameConfigReader.GetCheckpointPrice( currentScene, chapter );
        if( checkpointPrice > 0 ) {//if > 0 then buy this level
            buyInfoPanel.gameObject.SetActive( true );
            buyInfoPanel.gameObject.GetComponent<BuyResumingChapterPanel>().Init( currentScene, chapter );
        } else {
            gameplayController.GetGameplayMainCanvas().OnRestartButtonClicked();
        }
    }

    /// <summary>
    /// Stops the scroll animation by the same string name it was started with, hides the panel and
    /// restarts at the chapter already set in OnSelectedChapterMenu.
    /// </summary>
    private void OnBuyCheckpoint() {
        StopCoroutine( "AnimateRewardsList" );
        buyInfoPanel.gameObject.SetActive( false );
        gameplayController.GetGameplayMainCanvas().OnRestartButtonClicked();
    }

    private void OnGoToShopClick() {
        // Stores a PlayerPrefs value naming the shop tab, then returns to the menu the same way
        // the menu button does.
        PlayerPrefs.SetString( "ProjectV.OpenShopWindow", "currency" );
        gameplayController.GetGameplayMainCanvas().OnMenuButtonClicked( false );
    }

    private void OnButtonMenuClick() {
        gameplayController.GetGameplayMainCanvas().OnMenuButtonClicked( false );
    }

    /// <summary>
    /// The order matters for the score. DisplayAndSaveRewards adds gold values into
    /// calculatedScore, then the distance score is added. Only then is the total passed to
    /// AddScore, the save written and the profile uploaded. Completion score is added separately
    /// inside SetRewardForLevelComplete.
    /// </summary>
    public void SetDataAndShowRewards() {
        List<Reward> preparedRewardsList = new List<Reward>();
        List<Reward> randomRewards = new List<Reward>();
        // add reward from level
        SetRewardFromLevelController( preparedRewardsList, randomRewards );
        // add reward for level complete
        SetRewardForLevelComplete( preparedRewardsList );
        //Secret
        preparedRewardsList.AddRange( gameplayController.GetCollectedSecretRewards() );
        //gold
        if( GetCalculatedGold() > 0 ) {
            Reward rewardToAdd = new Reward();
            rewardToAdd.item = ( Resources.Load( "OtherImages/gold" ) as GameObject );
            rewardToAdd.value = GetCalculatedGold();
            preparedRewardsList.Add( rewardToAdd );
        }
        //scrap
        if( gameplayController.GetCollectedScraps() > 0 ) {
            Reward rewardToAdd = new Reward();
            rewardToAdd.item = ( Resources.Load( "OtherImages/scrap" ) as GameObject );
            rewardToAdd.value = gameplayController.GetCollectedScraps();
            preparedRewardsList.Add( rewardToAdd );
        }
        // Draws GetRandomRewardsCount picks from the eligible pool, with replacement, so the same
        // reward can come up twice. MergeRewards then adds the repeats together. An empty pool
        // skips drawing entirely.
        if( randomRewards.Count > 0 ) {
            for( int i = 0; i < gameplayController.GetRandomRewardsCount(); i++ ) {
                preparedRewardsList.Add( GetRandomReward( randomRewards ) );
            }
        }
        List<Reward> mergedRewards = MergeRewards( preparedRewardsList );
        DisplayAndSaveRewards( mergedRewards );
        // For example, a 500 m flight with a configured distance score of 2 gives 500 × 0.1 × 2 =
        // 100. The cast to long drops any fraction.
        calculatedScore += (long)( gameplayController.GetGliderDistance()*0.1f*XMLGameConfigReader.GetScore( XMLGameConfigReader.SCORE_FOR_DISTANCE ) );
        SaveGameController.instance.AddScore( calculatedScore );
        tfScore.text = SaveGameController.instance.GetScore().ToString();
        SaveGameController.instance.SaveGameData( false );
        UpdateScore();
        if(this.OnSummaryPanelFinished != null) {
            OnSummaryPanelFinished( isComplete );
        }
    }

    /// <summary>
    /// For each level reward, it skips entries with no item and entries whose distanceRequired
    /// wasn't reached. For example, a 350 m flight skips a 400 m reward. Boosters count only if
    /// already unlocked in equipment. Entries that pass go to the random pool when isRandom is set,
    /// otherwise straight into the prepared list.
    /// </summary>
    private void SetRewardFromLevelController( List<Reward> preparedRewardsList, List<Reward> randomRewards ) {
        Reward[] rewardsAvailableFromLevel = gameplayController.GetRewardsAvailable();
        if( rewardsAvailableFromLevel == null ) {
            return;
        }
        for( int i = 0; i < rewardsAvailableFromLevel.Length; i++ ) {
            if( rewardsAvailableFromLevel[i].item != null ) {
                if( gameplayController.GetGliderDistance() >= rewardsAvailableFromLevel[i].distanceRequired ) {
                    if( rewardsAvailableFromLevel[i].item.GetComponent<ItemControllerComponent>().item.type == global::ItemType.BOOSTER ) {
                        if( SaveGameController.instance.IsPartUnlockedInEquipment( rewardsAvailableFromLevel[i].item.name ) == true ) {
                            if( rewardsAvailableFromLevel[i].isRandom == true ) {
                                randomRewards.Add( rewardsAvailableFromLevel[i] );
                                continue;
                            } else {
                                preparedRewardsList.Add( rewardsAvailableFromLevel[i] );
                                continue;
                            }
                        } else {
                            continue;
                        }
                    } else {
                        if( rewardsAvailableFromLevel[i].isRandom == true ) {
                            randomRewards.Add( rewardsAvailableFromLevel[i] );
                            continue;
                        } else {
                            preparedRewardsList.Add( rewardsAvailableFromLevel[i] );
                            continue;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grants completion rewards and score only on the first completion of this country, because
    /// SaveCountryCompleted marks it done. If any reward is a glider, Boost-named booster parts are
    /// set aside in partsGliderReward and only the other entries are displayed. Otherwise every
    /// entry is displayed.
    /// </summary>
    private void SetRewardForLevelComplete( List<Reward> preparedRewardsList ) {
        Reward[] rewardComplete = gameplayController.GetRewardsLevelComplete();
        if( isComplete && rewardComplete != null ) {
            string scene = SceneManager.GetActiveScene().name;
            if( SaveGameController.instance.IsCountryCompleted( scene ) == false ) {
                PlayerPrefs.SetInt( "ProjectV.CountryUnlocked", 1 );
                bool wasGliderReward = false;
                foreach( Reward reward in rewardComplete ) {
                    ItemControllerComponent itemController = reward.item.GetComponent<ItemControllerComponent>();
                    if( itemController != null && itemController.item.type == global::ItemType.GLIDER ) {
                        wasGliderReward = true;
                    }
                }
                if( wasGliderReward ) {
                    partsGliderReward = FilterPartsFromRewards( rewardComplete );
                    preparedRewardsList.AddRange( FilterDifferentThanPartFromRewards( rewardComplete ) );
                } else {
                    preparedRewardsList.AddRange( rewardComplete );
                }
                PlayerPrefs.SetString( "ProjectV.CountryCompleted", scene );
                SaveGameController.instance.SaveCountryCompleted( scene, true );
                SaveGameController.instance.AddScore( XMLGameConfigReader.GetScore( XMLGameConfigReader.SCORE_FOR_LEVEL_COMPLETE ) );
            }
        }
    }

    /// <summary>
    /// Adds together the values of rewards with the same item name, keeping first-seen order. For
    /// example, [gold 10, scrap 3, gold 5] becomes [gold 15, scrap 3]. Reward is a class, so new
    /// objects are built here; adding onto the originals would change the arrays held by the
    /// gameplay controller.
    /// </summary>
    private List<Reward> MergeRewards( List<Reward> preparedRewardsList ) {
        //merge same items
        List<Reward> mergedRewards = new List<Reward>();
        bool isThisNewReward;
        for( int i = 0; i < preparedRewardsList.Count; i++ ) {
            isThisNewReward = true;
            if( mergedRewards.Count > 0 ) {
                for( int u = 0; u < mergedRewards.Count; u++ ) {
                    if( preparedRewardsList[i].item.name.Equals( mergedRewards[u].item.name ) ) {
                        mergedRewards[u].value = mergedRewards[u].value + preparedRewardsList[i].value;
                        isThisNewReward = false;
                    }
                }
            }
            if( isThisNewReward ) {
                Reward newAggregatedReward = new Reward();
                newAggregatedReward.item = preparedRewardsList[i].item;
                newAggregatedReward.value = preparedRewardsList[i].value;
                mergedRewards.Add( newAggregatedReward );
            }
        }
        return mergedRewards;
    }

    /// <summary>
    /// Lays rewards out four per row at x = 20 + 100 × column and y = 70 − 80 × row. A reward that
    /// is both last and first in its row is centred at x = 157. With five rewards, the fifth sits
    /// at (157, −10). The content height becomes 100 + 80 × rows, which is 260 for two rows.
    /// </summary>
    private void DisplayAndSaveRewards( List<Reward> mergedRewards ) {
        float elementHeight = 80.0f;
        float canvasHeight = 100.0f;
        float columnWidth = 100.0f;
        float initHeight = 70f;
        float initWidth = 20.0f;
        float centerWidth = 157.0f;
        int maxColumns = 4;
        int numRow = 0;
        for( int i = 0; i < mergedRewards.Count; i++ ) {
            Reward reward = mergedRewards[i];
            GameObject rewardInstantiate = GameObject.Instantiate( rewardTemplate, rewardsContainer, false );
            rewardInstantiate.GetComponent<RectTransform>().anchorMin = new Vector2( 0, 1 );
            rewardInstantiate.GetComponent<RectTransform>().anchorMax = new Vector2( 0, 1 );
            // Enlarges the front plate slightly on each instance.
            rewardInstantiate.transform.Find( "FrontPlate" ).localScale = new Vector3( 1.1f, 1.1f, 1.0f );
            var newPos = new Vector2( ( initWidth + columnWidth * ( i % maxColumns ) ), ( initHeight + numRow * -( elementHeight ) ) );
            if( i % maxColumns == 0 ) {
                if( i == mergedRewards.Count - 1 ) {
                    newPos.x = centerWidth;
                }
            }
            rewardInstantiate.GetComponent<RectTransform>().anchoredPosition = newPos;
            // The localization key is the item type name, a dot, then the item's object name.
            rewardInstantiate.transform.Find( "PartNameText" ).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue( reward.item.GetComponent<ItemControllerComponent>().item.type.ToString() + "." + reward.item.name );
            rewardInstantiate.transform.Find( "Count/CountText" ).GetComponent<Text>().text = reward.value.ToString();
            SwapFonts.SwapFontsOnSpecificComponent( rewardInstantiate.transform.Find( "PartNameText" ).gameObject, 0.8f, string.Empty );
            SwapFonts.SwapFontsOnSpecificComponent( rewardInstantiate.transform.Find( "Count/CountText" ).gameObject, 0.8f, string.Empty );
            rewardInstantiate.GetComponent<Button>().enabled = false;
            GameObject symbol = UIHelper.SwapSymbol( rewardInstantiate.transform, "Symbol", reward.item );
            ItemControllerComponent itemController = symbol.GetComponent<ItemControllerComponent>();
            // A glider is saved together with its held-back parts and opens a gacha display. Every
            // other type is saved on its own.
            if( itemController.item.type == global::ItemType.GLIDER ) {
                GachaSaver.SaveGachaGlider( itemController, reward, partsGliderReward );
                GameObject gacha = GameObject.Instantiate( gachaPrefab );
                gacha.GetComponent<GachaCanvasController>().DisplayRewards( new Reward[] {
                    reward
                }, -1 );
            } else {
                GachaSaver.SaveGachaRewards( itemController, reward );
            }
            // Boosters get the evolution look and keep their stars. Cockpits, blueprints and
            // gliders hide the count. Every non-booster hides the stars.
            if( itemController.item.type == global::ItemType.BOOSTER ) {
                UIHelper.SetEvolutionUILook( rewardInstantiate, reward.item.name );
            } else if( itemController.item.type == global::ItemType.COCKPIT || itemController.item.type == global::ItemType.BLUEPRINT || itemController.item.type == global::ItemType.GLIDER ) {
                rewardInstantiate.transform.Find( "Count" ).gameObject.SetActive( false );
            }
            if( itemController.item.type != global::ItemType.BOOSTER ) {
                UIHelper.HideStars( rewardInstantiate );
            }
            // Entrances are staggered 0.7 s apart after 0.5 s, so the third reward appears at 1.9
            // s. The matching sound is scheduled for the same moment.
            ShowAnimation( rewardInstantiate, 0.5f + i * 0.7f );
            Invoke( "PlayRewardSoundDelayed", 0.5f + i * 0.7f );
            // Gold reward values count toward the score before SetDataAndShowRewards commits it.
            if( itemController.item.type == ItemType.GOLD ) {
                calculatedScore += reward.value;
            }
            // Moves to a new row only after the fourth column, and only if more rewards follow, so
            // a full last row doesn't add an empty row.
            if( i % maxColumns == maxColumns - 1 && i != mergedRewards.Count - 1 ) {
                numRow++;
            }
        }
        scrollView.content.sizeDelta = new Vector2( scrollView.content.sizeDelta.x, canvasHeight + ( numRow + 1 ) * elementHeight );
        scrollView.content.anchoredPosition = new Vector2( 0, 0 );
        // Started by string name so StopCoroutine("AnimateRewardsList") can stop it. The
        // auto-scroll waits 0.16 s per reward first.
        StartCoroutine( "AnimateRewardsList", mergedRewards.Count * 0.16f );
        // Checked after this run's rewards are saved, so blueprint pieces just awarded are
        // counted.
        CheckCollectedBlueprints();
    }

    /// <summary>
    /// Keeps only booster-type items whose name contains "Boost"; items without the component are
    /// dropped.
    /// </summary>
    private List<Reward> FilterPartsFromRewards( Reward[] rewardsToCheck ) {
        List<Reward> partsRewards = new List<Reward>();
        foreach( Reward reward in rewardsToCheck ) {
            ItemControllerComponent resultComponent = reward.item.GetComponent<ItemControllerComponent>();
            if( resultComponent != null && resultComponent.item.type == ItemType.BOOSTER ) {
                // and its boost
                if( reward.item.name.Contains( "Boost" ) ) {
                    partsRewards.Add( reward );
                }
            }
        }
        return partsRewards;
    }

    /// <summary>
    /// Keeps every item that has the component and whose name lacks "Boost", including non-booster
    /// types.
    /// </summary>
    private List<Reward> FilterDifferentThanPartFromRewards( Reward[] rewardsToCheck ) {
        List<Reward> returnRewards = new List<Reward>();
        foreach( Reward reward in rewardsToCheck ) {
            ItemControllerComponent resultComponent = reward.item.GetComponent<ItemControllerComponent>();
            if( resultComponent != null ) {
                if( reward.item.name.Contains( "Boost" )==false ) {
                    returnRewards.Add( reward );
                }
            }
        }
        return returnRewards;
    }

    private void CheckCollectedBlueprints() {
        Debug.Log( "SaveGameController.instance.GetCountCollectedBlueprints () " + SaveGameController.instance.GetCountCollectedBlueprints() + " " + XMLGameConfigReader.TOTAL_BLUEPRINT_PIECES );
        // Sets the collected flag before granting, so the glider bundle is awarded once, at the
        // moment the saved piece count equals the configured total.
        if( SaveGameController.instance.IsBlueprintCollected() == false && SaveGameController.instance.GetCountCollectedBlueprints() == XMLGameConfigReader.TOTAL_BLUEPRINT_PIECES ) {
            SaveGameController.instance.SetBlueprintCollected();
            GameObject gacha = GameObject.Instantiate( gachaPrefab );
            Reward gliderReward = new Reward();
            gliderReward.item = ( Resources.Load( "GliderPartImages/G.Volatus" ) as GameObject );
            gliderReward.value = 1;
            Reward[] rewards = {
                gliderReward
            };
            List<Reward> parts = new List<Reward>();
            Reward partReward = new Reward();
            partReward.item = ( Resources.Load( "GliderPartImages/BW.Volatus" ) as GameObject );
            partReward.value = 2;
            parts.Add( partReward );
            partReward = new Reward();
            partReward.item = ( Resources.Load( "GliderPartImages/SW.Volatus" ) as GameObject );
            partReward.value = 2;
            parts.Add( partReward );
            partReward = new Reward();
            partReward.item = ( Resources.Load( "GliderPartImages/S.Volatus" ) as GameObject );
            partReward.value = 1;
            parts.Add( partReward );

            // The glider and its three part rewards, with fixed counts, are saved together before
            // the gacha display opens.
            ItemControllerComponent resultComponent = gliderReward.item.GetComponent<ItemControllerComponent>();
            GachaSaver.SaveGachaGlider( resultComponent, gliderReward, parts );
            gacha.GetComponent<GachaCanvasController>().DisplayRewards( rewards, -1 );
        }
    }

    /// <summary>
    /// Copies the saved total score into the user profile and uploads it. The callback only logs
    /// the string it receives when that string is not null.
    /// </summary>
    private void UpdateScore() {
        ProfilesManager.Initialize();
        ProfilesManager.Profile.DataUser.Score = SaveGameController.instance.GetScore();
        ProfilesManager.Profile.DataUser.Upload( this, ( string str ) => {
            if( str != null ) {
                Debug.Log( "ExampleProfileScene->UploadProfile: " + str );
            }
        } );
    }

    /// <summary>
    /// Called through Invoke by string name from DisplayAndSaveRewards, once per reward.
    /// </summary>
    private void PlayRewardSoundDelayed() {
        SoundManager.instance.PlaySummaryReward();
    }

    /// <summary>
    /// Shrinks the item from 3.5× to 0.7× over 0.35 s with ease-out, while fading it in over 0.2 s,
    /// both after the same delay. When the scale animation ends, OnAnimationRewardComplete runs on
    /// this panel.
    /// </summary>
    private void ShowAnimation( GameObject rewardUI, float delay ) {
        UIScaleAnimator scaleAnimator = rewardUI.AddComponent<UIScaleAnimator>();
        scaleAnimator.valueFrom = new Vector3( 3.5f, 3.5f, 1.0f );
        scaleAnimator.valueTo = new Vector3( 0.7f, 0.7f, 1.0f );
        scaleAnimator.timeInSeconds = 0.35f;
        scaleAnimator.delay = delay;
        scaleAnimator.isReverse = false;
        scaleAnimator.ease = UIAnimatorEase.EASEOUT;
        scaleAnimator.PrepareAnimation();
        scaleAnimator.StartAnimation();
        scaleAnimator.SetCompleteEvent( gameObject, "OnAnimationRewardComplete" );

        UIAlphaAnimator alphaAnimator = rewardUI.AddComponent<UIAlphaAnimator>();
        alphaAnimator.isReverse = false;
        alphaAnimator.valueFrom = 0.0f;
        alphaAnimator.valueTo = 1.0f;
        alphaAnimator.timeInSeconds = 0.2f;
        alphaAnimator.delay = delay;
        alphaAnimator.PrepareAnimation();
        alphaAnimator.StartAnimation();
    }

    /// <summary>
    /// Spawns reward particles under the panel, 25 world units to the right of the finished item.
    /// They are tracked so ResetScrollView can destroy them.
    /// </summary>
    private void OnAnimationRewardComplete( GameObject go ) {
        GameObject gameParticles = GameObject.Instantiate( particlesRewardPrefab, gameObject.transform, false );
        gameParticles.transform.position = new Vector3( go.transform.position.x+25, go.transform.position.y, go.transform.position.z );
        particlesRewardList.Add( gameParticles );
    }

    /// <summary>
    /// Scrolls the reward list back and forth until StopCoroutine is called. Speed is 0.1 +
    /// sin(π·v) per second, so 0.1 at the ends and 1.1 in the middle. The first pass goes from top
    /// to bottom because position 1 is the top. After reaching 0.99, it reverses, mirrors v and
    /// pauses 0.5 s.
    /// </summary>
    private IEnumerator AnimateRewardsList( float delay ) {
        yield return new WaitForSeconds( delay );
        bool direction = false;
        float verticalPosition = 0;
        while( true ) {
            while( verticalPosition < 0.99f ) {
                verticalPosition = Mathf.Clamp01( verticalPosition + ( 0.1f + Mathf.Sin( Mathf.PI * verticalPosition ) ) * Time.deltaTime );
                scrollView.verticalNormalizedPosition = direction ? verticalPosition : 1.0f - verticalPosition;
                yield return null;
            }
            direction = !direction;
            verticalPosition = ( 1f - verticalPosition );
            yield return new WaitForSeconds( 0.5f );
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children still exist until then.
    /// </summary>
    private void RemoveAllItemsInScrollContent() {
        foreach( Transform item in rewardsContainer )
            GameObject.Destroy( item.gameObject );
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so any index of a non-empty list can be
    /// returned. The caller checks that the list isn't empty.
    /// </summary>
    private Reward GetRandomReward( List<Reward> list) {
        return list[UnityEngine.Random.Range( 0, list.Count )];
    }

    /// <summary>
    /// Clears the previous run's items, height, scroll offset, auto-scroll and particles before a
    /// new summary is built.
    /// </summary>
    private void ResetScrollView() {
        RemoveAllItemsInScrollContent();
        scrollView.content.sizeDelta = new Vector2( scrollView.content.sizeDelta.x, 100 );
        scrollView.content.anchoredPosition = new Vector2( 0, 0 );
        StopCoroutine( "AnimateRewardsList" );
        foreach( GameObject ps in particlesRewardList ) {
            Destroy( ps );
        }
        particlesRewardList.Clear();
    }

    /// <summary>
    /// Gold equals the coins collected in the run, as reported by the gameplay controller.
    /// </summary>
    public int GetCalculatedGold() {
        return gameplayController.GetCollectedCoins();
    }
}
