/*
 * Runs an ordered, data-driven tutorial from the tutorialStages array, which the Unity scene fills
 * in. Each stage's code name is split on underscores. The first part picks an action: show an info
 * window, wait for a button, trigger, slot or crash, hide or show objects, grant gold or parts,
 * jump, delay or save. The first letter of the last part picks which info window to show. Start
 * sets the index to -1 and then searches SaveGameController for the first stage not marked
 * finished. Each stage starts through a delayed coroutine that blocks raycasts before
 * OnPrepareTutorialStage runs its action. Automatic actions queue the next stage at once, while
 * waiting actions subscribe handlers that unsubscribe themselves, restore button interactivity and
 * advance; these steps share the current index, the active window, the snapshot of blocked buttons
 * and the flag that keeps pointer coroutines alive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Slot-selection stages need a MainMenuController on the same GameObject; without one they only
/// point at the slot and never advance.
/// </summary>
public class MenuTutorialController : MonoBehaviour 
{
	/// <summary>
	/// Must have children with the exact names searched in Awake, plus BlockRaycast and
	/// BlockLevelRaycast. Its parent needs a RectTransform and a Canvas whose worldCamera places
	/// the pointers.
	/// </summary>
	public GameObject tutorialPanel;
	/// <summary>
	/// Order matters: the position in this array is the tutorial progress, and saving marks every
	/// entry from 0 up to the current index as finished.
	/// </summary>
	public TutorialStageInfo[] tutorialStages;

	/// <summary>
	/// A value of -1 means no stage is selected yet, so the next move searches the save data
	/// instead of incrementing.
	/// </summary>
	int currentTutorialIndex;
	/// <summary>
	/// Chosen from the last code-name letter. It stays null for any letter other than L, E, U, C,
	/// A, B or R, and then the hint text is not set.
	/// </summary>
	RectTransform currentActiveInfoWindow;
	Transform centerWindow;
    Transform leftWindow;
    Transform rightWindow;
    Transform lawrenceWindow;
    Transform emilyWindow;
    Transform ruleWindow;
    Transform ululaWindow;
	Transform pointer;
    Transform arrow;
	/// <summary>
	/// Loop condition for every running OnAnimatePointer coroutine. Clearing it makes them move
	/// their pointer off screen and end.
	/// </summary>
	bool isPointerAnimating;
    /// <summary>
    /// Slot name the current stage waits for. OnSlotSelected compares against it and empties it
    /// once matched.
    /// </summary>
    string currentWaitingForSlotSelect;

	/// <summary>
	/// Snapshot taken by the first blocking call and reused by later ones. Only a call that
	/// restores interactivity clears it, so buttons created in between are never touched.
	/// </summary>
	Button[] currentBlockedButtonList;
	/// <summary>
	/// Buttons given OnSomeButtonClicked, kept so the listener can be removed from all of them when
	/// any one is clicked.
	/// </summary>
	List<Button> waitForButtonList;
    /// <summary>
    /// The last PointerDown entry hooked by OnWaitForTriggerEvent. Its listener is removed when the
    /// trigger fires.
    /// </summary>
    EventTrigger.Entry currentWaitForTriggerEntry;
    MainMenuController mainMenuController;

	public virtual void Awake ()
	{
		waitForButtonList = new List<Button>();

        // Find only searches direct or path-named children of the panel; a missing child leaves
        // the field null.
        pointer = tutorialPanel.transform.Find ("Pointer");
        arrow = tutorialPanel.transform.Find ("Arrow");
        centerWindow = tutorialPanel.transform.Find ("CenterWindow");
        leftWindow = tutorialPanel.transform.Find ("ALeftWindow");
        rightWindow = tutorialPanel.transform.Find ("BRightWindow");
        lawrenceWindow = tutorialPanel.transform.Find ("LawrenceWindow");
        emilyWindow = tutorialPanel.transform.Find ("EmilyWindow");
        ululaWindow = tutorialPanel.transform.Find ("UlulaWindow");
        ruleWindow = tutorialPanel.transform.Find ("RuleWindow");
        mainMenuController = GetComponent<MainMenuController> ();
    }

	// Use this for initialization
	public virtual void Start () 
	{
		OnInit ();

        // The index is -1 after OnInit, so this searches for the first unfinished stage; if all
        // are finished, nothing starts.
        OnMoveToTheNextTutorialStage (0.05f);
    }

	protected virtual void OnInit()
	{
		currentTutorialIndex = -1;
		isPointerAnimating = false;
	}

	/// <summary>
	/// Example: with three stages where only the first is finished, the index becomes 1 and the
	/// method returns true. It returns false, leaving the index unchanged, when all stages are
	/// finished or the array is empty.
	/// </summary>
	bool OnFindCurrentTutorialIndex()
	{
		int i;

		// sprawdzamy czy dla danego tutoriala jest ustawiony znacznik "zrobione" - jesli nie to ustawiamy indeks na taki 
		///tutorial i zaczynamy od tego indeksu
		for (i = 0; i < tutorialStages.Length; i++)
			if (!SaveGameController.instance.IsTutorialFinished (tutorialStages [i].tutorialCodeName))
			{
				Debug.Log ("znalazlem tutorial nieskonczony: " + i.ToString()); 

				currentTutorialIndex = i;

				return true;
			}

		return false;
	}

    IEnumerator OnStartTutorialStageDelayed(float delay, TutorialStageInfo stage)
    {
        // Turned on before waiting so clicks during the delay do not reach the UI.
        // OnPrepareTutorialStage turns it off again, and only some actions re-enable it.
        tutorialPanel.transform.Find ("BlockRaycast").gameObject.SetActive (true);
        
        // Always waits one frame, even with no delay, so the stage begins after the current click
        // or event handler has returned.
        yield return null;
        
        // WaitForSeconds uses scaled time and would not finish while Time.timeScale is 0. The
        // handlers that leave pausing stages set the scale back to 1 before advancing.
        if (delay > 0.0f)
			yield return new WaitForSeconds (delay);

		OnStartTutorialStage (stage);
	}

	protected virtual void OnStartTutorialStage(TutorialStageInfo stage)
	{
		Debug.Log ("Start Tutorial Stage: " + currentTutorialIndex + " codeName: " + stage.tutorialCodeName);

		// podzielmy sobie kod na czesci zatem mozemy miec o do 4 czesci na jedna operacje
		string[] codeNameExploded = stage.tutorialCodeName.Split ('_');

		OnPrepareTutorialStage (codeNameExploded, stage.tutorialHintText);
	}

	/// <summary>
	/// Example: with the current index at 3 and saveNextStages at 2, stages 0 through 5 are marked
	/// finished. With a negative saveNextStages, stages 0 through 3 are marked.
	/// </summary>
	protected virtual void OnFinishCurrentTutorialStage(bool savePreviousStages = false, bool hideInfoWindow = true, int saveNextStages = -1)
	{
		if (savePreviousStages)
		{
			Debug.Log ("Saving tutorial stages...");

			if (saveNextStages < 0)
			{
				for (int i = 0; i <= currentTutorialIndex; i++)
					SaveGameController.instance.SetTutorialFinished (tutorialStages [i].tutorialCodeName);
			}
			else
			{
				for (int i = 0; i <= currentTutorialIndex + saveNextStages; i++)
					SaveGameController.instance.SetTutorialFinished (tutorialStages [i].tutorialCodeName);
			}

			SaveGameController.instance.SaveGameData (false);
		}

		if (hideInfoWindow)
			StartCoroutine (OnAnimateInfoWindow (currentActiveInfoWindow, -1.0f));

		// Running pointer coroutines notice this on their next frame and park the pointer off
		// screen.
		isPointerAnimating = false;
	}

	protected virtual void OnPrepareTutorialStage(string[] codeNameExploded, string hintText)
	{
		// Only the first character of the last part is checked. For example, "delay_2" ends in "2"
		// and gets no window, and a lone "stop" ends in 's', which also gets none.
		if (codeNameExploded [codeNameExploded.Length - 1] [0] == 'L') 
		{
			currentActiveInfoWindow = lawrenceWindow.GetComponent<RectTransform> ();
		} 
		else if (codeNameExploded [codeNameExploded.Length - 1] [0] == 'E') 
		{
			currentActiveInfoWindow = emilyWindow.GetComponent<RectTransform> ();
		} 
		else if (codeNameExploded [codeNameExploded.Length - 1] [0] == 'U') 
		{
			currentActiveInfoWindow = ululaWindow.GetComponent<RectTransform> ();
		}
		else if(codeNameExploded [codeNameExploded.Length - 1] [0] == 'C') 
		{
			currentActiveInfoWindow = centerWindow.GetComponent<RectTransform> ();
		}
        else if (codeNameExploded[codeNameExploded.Length - 1][0] == 'A')
        {
            currentActiveInfoWindow = leftWindow.GetComponent<RectTransform>();
        }
        else if (codeNameExploded[codeNameExploded.Length - 1][0] == 'B')
        {
            currentActiveInfoWindow = rightWindow.GetComponent<RectTransform>();
        }
        else if (codeNameExploded[codeNameExploded.Length - 1][0] == 'R')
        {
            currentActiveInfoWindow = ruleWindow.GetComponent<RectTransform>();
        }
        else
        {
            currentActiveInfoWindow = null;
        }

        // Every stage passes through here, so the pointer, arrow, raycast blocker and panel left
        // over from the previous stage are reset before the action turns on what it needs.
        pointer.gameObject.SetActive (false);
        arrow.gameObject.SetActive (false);
        tutorialPanel.transform.Find ("BlockRaycast").gameObject.SetActive (false);

        tutorialPanel.SetActive (false);

        if (currentActiveInfoWindow != null)
            currentActiveInfoWindow.transform.Find ("OkButton").gameObject.SetActive (false);

        // Stops any pointer still following the previous stage's target.
        isPointerAnimating = false;

        // Matching is exact and case-sensitive, and every label is lower case, so code names must
        // start with a lower-case action word.
        switch (codeNameExploded[0])
        {
            // info
            // info_<name_1>..._<name_n>_<tutorial_name>
            case "info":
                tutorialPanel.SetActive (true);
				tutorialPanel.transform.Find ("BlockRaycast").gameObject.SetActive (true);

                // Pauses only when there are more than two parts. For example, "info_Intro_L"
                // pauses and "info_L" does not.
                if (codeNameExploded.Length > 2)
                    OnSetGamePaused(true);
                
                currentActiveInfoWindow.transform.Find("OkButton").gameObject.SetActive(true);
                // A new lambda is added each time. OnOkButtonClicked removes every listener from
                // this button, so they do not pile up across stages.
                currentActiveInfoWindow.transform.Find("OkButton").GetComponent<Button>().onClick.AddListener(() => { OnOkButtonClicked(this); });
                
                StartCoroutine(OnAnimateInfoWindow(currentActiveInfoWindow, + 1.0f));
                
                break;
            
            // save
            // save
            // save_<next_stages_count>
            case "save":
                // "save_3_C" parses 3 and also saves three stages past the current one. A lone
                // "save", or "save_C", passes -1. The info window is left showing in both cases.
                if (codeNameExploded.Length > 2)
                    OnFinishCurrentTutorialStage(true, false, int.Parse(codeNameExploded[1]));
                else
                    OnFinishCurrentTutorialStage(true, false, -1);

                OnMoveToTheNextTutorialStage(0.05f);
                
                break;

            // stop
            // stop
            case "stop":
                // Registers nothing and queues nothing, so the sequence stays on this stage.
                break;

            // jump
            // jump_<stepsCount>
            case "jump":
                // The offset is relative. For example, at index 5, "jump_-2" starts stage 3 after
                // the usual short delay. There is no range check, so the result must be a valid
                // index.
                OnJumpToTutorialStage(int.Parse(codeNameExploded[1]));
                break;

            // hide
            // hide_<name_1>..._<name_n>
            case "hide":
                // Copies the parts between the action word and the last part. "hide_Shop_Map_C"
                // hides Shop and Map, and "C" is kept as the window letter.
                string[] objectsForHide = new string[codeNameExploded.Length - 2];
                System.Array.Copy(codeNameExploded, 1, objectsForHide, 0, codeNameExploded.Length - 2);

                HideOrShowSomeObjects(objectsForHide, false);
                OnMoveToTheNextTutorialStage(0.05f);

                break;

            // show
            // show_<name_1>..._<name_n>
            case "show":
                string[] objectsForShow = new string[codeNameExploded.Length - 2];
                System.Array.Copy(codeNameExploded, 1, objectsForShow, 0, codeNameExploded.Length - 2);

                HideOrShowSomeObjects(objectsForShow, true);
                OnMoveToTheNextTutorialStage(0.05f);

                break;

            // playanimation
            // playAnimation_objectName_animationName
            case "playanimation":
                // GameObject.Find returns only active objects, and a missing object is skipped
                // without error.
                PlayAnimationOnSomeObject(codeNameExploded[1], codeNameExploded[2]);
                OnMoveToTheNextTutorialStage(0.05f);

                break;

            // waitForButton
            // waitForButton_<name_1>..._<name_n>_tutorialName
            // jesli jest kilka przyciskow - to wyszarzamy pozostale
            case "waitforbutton":
                // Same slicing as hide: all other buttons become non-interactable, and the named
                // ones stay clickable and are watched for a click.
                string[] buttonNameArr = new string[codeNameExploded.Length - 2];
                System.Array.Copy(codeNameExploded, 1, buttonNameArr, 0, codeNameExploded.Length - 2);

                OnSetInteractableOnButtons(false, buttonNameArr);
                OnWaitForSomeButtons(buttonNameArr);

                tutorialPanel.SetActive(true);
				// Switched off again by OnSomeButtonClicked or OnSomeTriggerClicked once the
				// awaited input arrives.
				tutorialPanel.transform.Find ("BlockLevelRaycast").gameObject.SetActive (true);

                StartCoroutine(OnAnimateInfoWindow(currentActiveInfoWindow, 1.0f));

                break;

            // waitFortrigger
            // waitForTrigger_objectName_tutorialName
            case "waitforeventtrigger":
                // Passing null for the exclusions disables every button, because the awaited
                // target is an EventTrigger, not a Button.
                OnSetInteractableOnButtons(false, null);
                OnWaitForTriggerEvent(codeNameExploded[1]);

                tutorialPanel.SetActive(true);
				tutorialPanel.transform.Find ("BlockLevelRaycast").gameObject.SetActive (true);

                StartCoroutine(OnAnimateInfoWindow(currentActiveInfoWindow, 1.0f));

                OnSetGamePaused(true);

                break;

            // point
            // point_<name>_<tutorial_name>
            // pokazujemy strzałkę pokazującą na przycisk / element
            case "point":
                // Uses the arrow without the pulsing wobble. The OK button, not a click on the
                // target, ends this stage.
                tutorialPanel.transform.Find ("BlockRaycast").gameObject.SetActive (true);

                // pointer wskazujący gdzie należy kliknąć
                OnPointAtSomething(codeNameExploded[1]);

                currentActiveInfoWindow.transform.Find("OkButton").gameObject.SetActive(true);
                currentActiveInfoWindow.transform.Find("OkButton").GetComponent<Button>().onClick.AddListener(() => { OnOkButtonClicked(this); });

                tutorialPanel.SetActive(true);
                StartCoroutine(OnAnimateInfoWindow(currentActiveInfoWindow, 1.0f));

                OnSetGamePaused(true);

                break;
            
            // waitForGliderSlotSelect
            // waitForGliderSlotSelect_slot_<number>_text_<tutorial_name>
            // czyli wyszarzamy wszystko poza danym elementem który czeka na wybranie i na niego wskazujemy
            case "waitforgliderslotselect":
                // Disables every button. The second part is then looked up by exact name, both as
                // the slot to point at and as the name OnSlotSelected must receive.
                OnSetInteractableOnButtons(false);
                OnWaitForGliderSlotSelect(codeNameExploded[1]);

                tutorialPanel.SetActive(true);
                StartCoroutine(OnAnimateInfoWindow(currentActiveInfoWindow, 1.0f));

                break;

            // delay
            // delay_<time>
            case "delay":
                // No action of its own: it just queues the next stage after the parsed number of
                // seconds, measured in scaled time.
                OnMoveToTheNextTutorialStage(float.Parse(codeNameExploded[1]));
                break;

            // addpart
            // addpart_<partname>_<count>
            case "addpart":
                // Example: "addpart_Wing_2" passes "Wing" and 2 to the save controller.
                AddPart(codeNameExploded[1], int.Parse(codeNameExploded[2]));
                OnMoveToTheNextTutorialStage(0.05f);
                break;

            // addgold
            // addgold_<count>
            case "addgold":
                AddGold(int.Parse(codeNameExploded[1]));
                OnMoveToTheNextTutorialStage(0.05f);
                break;

            // sendevent
            // sendevent_<objectName>_<eventName>
            // lub sendevent_<objectName>_<eventName>_<param>
            case "sendevent":
                // With a fourth part, that part is sent as the message argument; otherwise an
                // empty string is sent.
                if (codeNameExploded.Length > 3)
                    SendEventToSomeObject(codeNameExploded[1], codeNameExploded[2], codeNameExploded[3]);
                else
                    SendEventToSomeObject(codeNameExploded[1], codeNameExploded[2]);
                OnMoveToTheNextTutorialStage(0.05f);
                break;

           // waitforglidercrash
            // waitforglidercrash_tuthorialName
            case "waitforglidercrash":
                // Does not advance by itself; OnGliderCrashed advances. If no GliderBaseController
                // exists, the tutorial stays here.
                OnWaitForGliderCrash();
                break;
            
            // switchlevel
            // switchlevel_<level_name>
            case "switchlevel":
                // In the MainMenu scene this only stores a PlayerPrefs string and loads nothing.
                // In any other scene it loads levelName, and the next stage is queued on this
                // object anyway.
                OnSwitchLevel(codeNameExploded[1]);
                OnMoveToTheNextTutorialStage(0.05f);
                break;

            // unparent
            // unparent_<objectScenePath>
            case "unparent":
                // The path uses '/' separators. It cannot contain underscores, because the code
                // name is already split on them.
                OnUnparentSomeObject(codeNameExploded[1]);
                OnMoveToTheNextTutorialStage(0.05f);
                break;

            // buttonclick
            // buttonclick_<button_name>
            // button_name nie może być ścieżką, bo taki przycisk już będzie zablokowany.
            case "buttonclick":
                // Invoking onClick runs the listeners even if the button is non-interactable, and
                // it moves on without waiting for any result.
                OnClickSomeButton(codeNameExploded[1]);
                OnMoveToTheNextTutorialStage(0.05f);
                break;
        }

        // pokazujemy info window
        if ((codeNameExploded[0].CompareTo("info") != 0) && (codeNameExploded[0].CompareTo("hide") != 0) && (codeNameExploded[0].CompareTo("show") != 0)
          && (codeNameExploded[0].CompareTo("stop") != 0) && (codeNameExploded[0].CompareTo("save") != 0) && (codeNameExploded[0].CompareTo("jump") != 0)
            && (codeNameExploded[0].CompareTo("playanimation") != 0) && (codeNameExploded[0].CompareTo("waitforbutton") != 0) && (codeNameExploded[0].CompareTo("waitforeventtrigger") != 0)
          && (codeNameExploded[0].CompareTo("point") != 0) && (codeNameExploded[0].CompareTo("waitforgliderslotselect") != 0) && (codeNameExploded[0].CompareTo("delay") != 0) 
            && (codeNameExploded[0].CompareTo("addpart") != 0) && (codeNameExploded[0].CompareTo("addgold") != 0) && (codeNameExploded[0].CompareTo("sendevent") != 0)
            && (codeNameExploded[0].CompareTo("waitforglidercrash") != 0) && (codeNameExploded[0].CompareTo("switchlevel") != 0) 
            && (codeNameExploded[0].CompareTo("unparent") != 0) && (codeNameExploded[0].CompareTo("buttonclick") != 0))
        {
            tutorialPanel.SetActive(true);

            pointer.gameObject.SetActive(true);

            if (currentActiveInfoWindow != null)
                currentActiveInfoWindow.transform.Find("OkButton").gameObject.SetActive(false);

            StartCoroutine(OnAnimateInfoWindow(currentActiveInfoWindow, 1.0f));
        }

        if (currentActiveInfoWindow != null)
        {
            Text hint = currentActiveInfoWindow.transform.Find ("TutorialText").GetComponent<Text> ();

            // hintText is a localisation key looked up in the current language. It is applied for
            // every stage that has a window, including automatic ones.
            hint.text = SmartLocalization.LanguageManager.Instance.GetTextValue (hintText);
        }
    }

	/// <summary>
	/// Unlike GameObject.Find, this walks every root and all descendants, so all objects with a
	/// matching name are toggled, inactive ones included.
	/// </summary>
	void HideOrShowSomeObjects(string[] objectNames, bool bShow)
    {
        GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

        for (int i = 0; i < rootObjects.Length; i++)
		{
			for (int j = 0; j < objectNames.Length; j++)
			{
				if (string.Compare (rootObjects[i].name, objectNames[j]) == 0)
				{
					rootObjects[i].SetActive (bShow);
				}
			}

			// Recursion continues into an object even after it has just been deactivated, so
			// nested matches are handled as well.
			if (rootObjects[i].transform.childCount > 0)
				ActivateTransformInChild (rootObjects[i].transform, objectNames, bShow);
		}
	}

	void HideSomeObject(string objectName)
	{
		HideOrShowSomeObjects (new string[]{ objectName }, false);
	}

	/// <summary>
	/// Depth-first over every child at every level. The name check is case-sensitive and compares
	/// the whole name.
	/// </summary>
	void ActivateTransformInChild(Transform rootTransform, string[] objectNames, bool bShow)
    {
		for (int i = 0; i < rootTransform.childCount; i++)
		{
			for (int j = 0; j < objectNames.Length; j++)
			{
				if (string.Compare (rootTransform.GetChild(i).name, objectNames[j]) == 0)
				{
					rootTransform.GetChild(i).gameObject.SetActive (bShow);
				}
			}

			if (rootTransform.GetChild(i).childCount > 0)
				ActivateTransformInChild (rootTransform.GetChild(i), objectNames, bShow);
		}
	}

    void PlayAnimationOnSomeObject(string objectName, string animName)
    {
        GameObject animatedObject = GameObject.Find(objectName);
        if (animatedObject != null)
            animatedObject.GetComponent<Animator>().Play(animName);
    }
    
    void SendEventToSomeObject(string objectName, string eventName, string param = "")
    {
        GameObject obj = GameObject.Find (objectName);

		if (obj != null)
			obj.SendMessage (eventName, param);
    }

	void AddPart(string partName, int count)
	{
		SaveGameController.instance.AddPartToEquipment (partName, count);
	}

	void AddGold(int count)
	{
		// Reads, adds and stores the total; a negative count lowers the gold.
		SaveGameController.instance.SaveGoldValue(SaveGameController.instance.GetGoldValue() + count);
	}

	/// <summary>
	/// Example: "UI/Panel/Item" finds the root named UI, then looks up "Panel/Item" under it and
	/// detaches that object to the scene root.
	/// </summary>
	void OnUnparentSomeObject(string pathToTheObject)
    {
		GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

        for (int i = 0; i < rootObjects.Length; i++)
		{
			string[] pathParts = pathToTheObject.Split ('/');

			if (string.Compare (rootObjects[i].gameObject.name, pathParts[0]) == 0)
			{
				rootObjects[i].transform.Find (pathToTheObject.Replace (pathParts[0] + "/", string.Empty)).SetParent (null);
			}
		}
	}

	/// <summary>
	/// An exception during the loop is swallowed, leaving the rest of the buttons and the snapshot
	/// unchanged.
	/// </summary>
	void OnSetInteractableOnButtons(bool isInteractable, string[] buttonsForExclusion = null)
	{
		if (currentBlockedButtonList == null)
			currentBlockedButtonList = FindObjectsOfType<Button>();

		try
		{
			for (int i = 0; i < currentBlockedButtonList.Length; i++)
			{
				if (buttonsForExclusion != null)
				{
					bool bExclude = false;

					for (int j = 0; j < buttonsForExclusion.Length; j++)
						if (string.Compare(currentBlockedButtonList [i].gameObject.name, buttonsForExclusion [j]) == 0)
						{
							bExclude = true;
							break;
						}

					if (!bExclude)
						currentBlockedButtonList[i].interactable = isInteractable;
				}
				else 
					currentBlockedButtonList[i].interactable = isInteractable;
			}

			// Clearing on restore makes the next blocking phase take a fresh snapshot.
			if (isInteractable)
				currentBlockedButtonList = null;
		} 
		catch (System.Exception) 
		{
		}
	}

	/// <summary>
	/// With one name, the first match gets the listener and a pulsing pointer, and the search
	/// stops. With several names, every matching button is hooked, but no pointer is shown.
	/// </summary>
	void OnWaitForSomeButtons(string[] buttonNames)
	{
		waitForButtonList.Clear();

		Button[] allButtonObjects = FindObjectsOfType<Button>();
		for (int i = 0; i < allButtonObjects.Length; i++)
		{
			for (int j = 0; j < buttonNames.Length; j++)
			{
				if (string.Compare(allButtonObjects[i].gameObject.name, buttonNames[j]) == 0)
				{
					allButtonObjects [i].onClick.AddListener (OnSomeButtonClicked);
					waitForButtonList.Add (allButtonObjects [i]);

                    if (buttonNames.Length == 1)
                    {
						StartCoroutine (OnAnimatePointer (allButtonObjects [i].gameObject, pointer, true));
						return;
                    }

					// Stops checking names for this button, so it is added once even if its name
					// is listed twice.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only the first EventTrigger with that name is used. Every PointerDown entry on it gets the
	/// listener and its own pointer coroutine, but only the last entry is recorded for removal.
	/// </summary>
	void OnWaitForTriggerEvent(string triggerName)
	{
		EventTrigger[] triggersArray = FindObjectsOfType<EventTrigger>();
		for (int i = 0; i < triggersArray.Length; i++)
		{
			if (string.Compare (triggersArray [i].gameObject.name, triggerName) == 0)
			{
                for (int j = 0; j < triggersArray[i].triggers.Count; j++)
                {
                    EventTrigger.Entry entry = triggersArray[i].triggers[j];
                    if (entry.eventID == EventTriggerType.PointerDown)
                    {
                        currentWaitForTriggerEntry = entry;
                        entry.callback.AddListener(OnSomeTriggerClicked);
						StartCoroutine (OnAnimatePointer (triggersArray [i].gameObject, pointer, true));
                    }

                }
                break;
			}
		}
	}

	void OnPointAtSomething(string elementName)
	{
        GameObject objToPoint = GameObject.Find(elementName);

        if(objToPoint != null)
        {
            Debug.Log ("OnPointAtSomething: object found");
            StartCoroutine (OnAnimatePointer (objToPoint, arrow, false));
		}
	}

	void OnWaitForGliderCrash()
	{
        GliderBaseController gliderController = FindObjectOfType<GliderBaseController>();
        // The handler removes itself on the first real crash, so repeated stages do not stack
        // subscriptions.
        if(gliderController != null)
			gliderController.OnGliderCrashed += OnGliderCrashed;
	}

    void OnWaitForGliderSlotSelect(string slotName)
    {
        currentWaitingForSlotSelect = slotName;
        if (mainMenuController != null)
            mainMenuController.OnSlotSelected += OnSlotSelected;

        GameObject slotObj = GameObject.Find(slotName);
        if(slotObj != null)
			StartCoroutine (OnAnimatePointer(slotObj, pointer));
	}

	void OnSwitchLevel(string levelName)
	{
		if (string.Compare(SceneManager.GetActiveScene().name, "MainMenu") == 0)
		{
			PlayerPrefs.SetString ("ProjectV.GameLevel", "00Tutorial");
		}
		else
			SceneManager.LoadScene(levelName);
	}

	IEnumerator OnAnimatePointer(GameObject pointerTarget, Transform currentPointer, bool pulsingAnimation = true)
	{
        // Defers setting the flag by one frame, after OnPrepareTutorialStage has already cleared
        // it for the new stage.
        yield return null;

        isPointerAnimating = true;

		currentPointer.gameObject.SetActive (true);

        RectTransform pointerRect = currentPointer.GetComponent<RectTransform>();
		pointerRect.anchoredPosition = Vector2.zero;

        RectTransform tutorialCanvasRect = tutorialPanel.transform.parent.GetComponent<RectTransform>();

        MeshRenderer pointerTargetMesh = pointerTarget.GetComponent<MeshRenderer>();
        if(pointerTargetMesh == null)
            pointerTargetMesh = pointerTarget.GetComponentInChildren<MeshRenderer>();

        RectTransform targetRect = pointerTarget.GetComponent<RectTransform>();

        Camera canvasCamera = tutorialCanvasRect.GetComponent<Canvas>().worldCamera;

        // UI targets with a RectTransform use their screen point divided by the canvas size. Other
        // targets use the viewport point of the mesh bounds centre, or of the transform when there
        // is no mesh.
        Vector2 initScreenPosition = targetRect != null ? canvasCamera.WorldToScreenPoint(targetRect.position) : Vector2.one;
        Vector2 initViewportPosition = targetRect != null ?
          new Vector2(initScreenPosition.x / tutorialCanvasRect.sizeDelta.x, initScreenPosition.y / tutorialCanvasRect.sizeDelta.y) : 
          canvasCamera.WorldToViewportPoint(pointerTargetMesh != null ? pointerTargetMesh.bounds.center : pointerTarget.transform.position );

        // Picks the pointer rotation by screen quadrant. At viewport (0.3, 0.2) the angle becomes
        // -60 - 120 = -180; at (0.7, 0.8) it is 0; at (0.3, 0.8) it is 60; at (0.7, 0.2) it is
        // -120.
        float initAngle = initViewportPosition.x < 0.5f ? 60.0f : 0.0f;
        if(initViewportPosition.y < 0.5f)
            initAngle = -initAngle - 120.0f;

        pointerRect.localEulerAngles = new Vector3(0.0f, 0.0f, initAngle);

        // The signs make the wobble move the pointer back and forth relative to the target. With
        // pulsing off, both factors are 0 and sin(0) removes the wobble.
        float xFactor = initViewportPosition.x < 0.5f ? 7.0f : -7.0f;
        float yFactor = initViewportPosition.y < 0.5f ? 7.0f : -7.0f;

        if(pulsingAnimation == false)
			yFactor = xFactor = 0.0f;

		while (isPointerAnimating)
		{
			// The pointer is hidden while its target is inactive and reappears when the target
			// does.
			currentPointer.gameObject.SetActive (pointerTarget.gameObject.activeInHierarchy);

            if (targetRect != null)
            {
                pointerRect.position = targetRect.position;
                // Realtime is used so the wobble keeps moving while Time.timeScale is 0. The
                // offset is at most 4 units on each axis.
                pointerRect.anchoredPosition -= new Vector2(Mathf.Sin(Time.realtimeSinceStartup * xFactor), Mathf.Sin(Time.realtimeSinceStartup * yFactor)) * 4.0f;
            }
            else
            {
				Vector2 percentPosition = canvasCamera.WorldToViewportPoint(pointerTargetMesh != null ? pointerTargetMesh.bounds.center : pointerTarget.transform.position );

                // Converts viewport 0..1 into coordinates measured from the canvas centre. On a
                // 1920x1080 canvas, viewport (0.25, 0.5) gives (-480, 0) before the wobble.
                pointerRect.anchoredPosition = new Vector2(percentPosition.x * tutorialCanvasRect.sizeDelta.x - tutorialCanvasRect.sizeDelta.x * 0.5f,
					percentPosition.y * tutorialCanvasRect.sizeDelta.y - tutorialCanvasRect.sizeDelta.y * 0.5f) - 
					new Vector2(Mathf.Sin(Time.realtimeSinceStartup * xFactor), Mathf.Sin(Time.realtimeSinceStartup * yFactor)) * 4.0f;
            }


			yield return null;
		}

        // Parked far to the left instead of deactivated, so the next stage's reset or animation
        // can reuse it.
        pointerRect.anchoredPosition = new Vector2(-1000.0f, 0.0f);
	}

	void OnClickSomeButton(string buttonName)
	{
		// jesli przycisk ma byc wyklikany pojedynczo bez komunikatów tutoriala to lepiej tego
		// nie blokowac zatem przycisk powinien sam wywolyac OnMoveToTheNextTutorialStage po swoim wykonaniu
		Button[] allButtonObjects = FindObjectsOfType<Button>();
		for (int i = 0; i < allButtonObjects.Length; i++)
		{
			if (string.Compare(allButtonObjects[i].name, buttonName) == 0)
			{
				allButtonObjects[i].onClick.Invoke ();

				return;
			}
		}
	}

    /// <summary>
    /// Takes 0.25 s in unscaled time, so it still runs during pause. Squaring the progress eases
    /// the fade; when fading in, halfway through (0.125 s) the alpha is 0.25.
    /// </summary>
    IEnumerator OnAnimateInfoWindow(RectTransform windowToAnimate, float direction)
    {
        windowToAnimate.gameObject.SetActive(true);

        CanvasGroup activeWindowCanvasGroup = windowToAnimate.GetComponent<CanvasGroup>();
        
        float currentTime = 0.0f;
        float animTime = 0.25f;

        float startAlpha = direction > 0.0f ? 0.0f : 1.0f;
        float endAlpha = direction > 0.0f ? 1.0f : 0.0f;

        // A do-while so at least one alpha step is applied even if the first frame's delta already
        // exceeds animTime.
        do
        {
            currentTime += Time.unscaledDeltaTime;
            float percent = Mathf.Clamp01(currentTime / animTime);

            activeWindowCanvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, percent * percent);

            yield return null;

        } while (currentTime < animTime);

        if (direction < 0.0f)
            windowToAnimate.gameObject.SetActive(false);
    }

	void OnJumpToTutorialStage(int tutorialSteps)
	{
		currentTutorialIndex += tutorialSteps;

		StartCoroutine(OnStartTutorialStageDelayed(0.05f, tutorialStages[currentTutorialIndex]));
    }

	void OnMoveToTheNextTutorialStage(float delay = 0.5f)
    {
		// At the last stage neither branch runs, so the tutorial simply ends without further
		// calls.
		if (currentTutorialIndex < 0)
		{
			if (OnFindCurrentTutorialIndex ()) 
			{
				StartCoroutine(OnStartTutorialStageDelayed(delay, tutorialStages[currentTutorialIndex]));
			}
		}
		else if (currentTutorialIndex < tutorialStages.Length - 1)
        {
            currentTutorialIndex++;
            StartCoroutine(OnStartTutorialStageDelayed(delay, tutorialStages[currentTutorialIndex]));
        }
    }

    // przycisk Ok info windows
	void OnOkButtonClicked(MenuTutorialController controllerReference)
	{
		// blokujemy okno z poziomu menadzera tylko
		if (controllerReference != this)
			return;

		// Removes every listener on the OK button, including the lambda added by info or point, so
		// the next stage starts with none.
		currentActiveInfoWindow.transform.Find ("OkButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
		tutorialPanel.transform.Find ("BlockRaycast").gameObject.SetActive (false);

		OnSetGamePaused (false);
		// Fades out the window without saving; progress is written only by save stages.
		OnFinishCurrentTutorialStage (false);

		OnMoveToTheNextTutorialStage(0.05f);

		SoundManager.instance.PlayClick0 ();
	}

	void OnSetGamePaused(bool bPaused)
	{
		// A scale of 0 freezes scaled-time code. The tutorial's own animations use realtime or
		// unscaled time, so they keep running.
		if (bPaused)
			Time.timeScale = 0.0f;
		else
			Time.timeScale = 1.0f;
	}

    // glider crashed event
    void OnGliderCrashed(GliderBaseController glider, bool onlySendAchievements)
    {
		// Crash notifications that only send achievements are ignored, and the subscription stays
		// in place for the real crash.
		if (!onlySendAchievements)
		{
			glider.OnGliderCrashed -= OnGliderCrashed;

			OnMoveToTheNextTutorialStage (0.05f);
		}
    }

	// ktory przycisk zostal klikniety - normalny
	void OnSomeButtonClicked()
	{
		// The listener is removed from every awaited button, so a later click on another of them
		// cannot advance the tutorial a second time.
		for (int i = 0; i < waitForButtonList.Count; i++)
		{
			waitForButtonList[i].onClick.RemoveListener (OnSomeButtonClicked);
		}

        waitForButtonList.Clear();

        tutorialPanel.transform.Find("BlockLevelRaycast").gameObject.SetActive(false);

        // Restores the snapshot taken when the stage began and clears it.
        OnSetInteractableOnButtons(true, null);
		OnFinishCurrentTutorialStage (false);

		OnMoveToTheNextTutorialStage (0.05f);
	}

	// ktory przycisk zostal klikniety - event trigger
    void OnSomeTriggerClicked(BaseEventData data)
    {
        // Removed first so this stage's trigger can fire only once.
        currentWaitForTriggerEntry.callback.RemoveListener(OnSomeTriggerClicked);

        tutorialPanel.transform.Find("BlockLevelRaycast").gameObject.SetActive(false);

		OnSetGamePaused (false);

        OnSetInteractableOnButtons(true, null);
		OnFinishCurrentTutorialStage (false);

		OnMoveToTheNextTutorialStage (0.05f);
    }

    // ktory wózek wybrano
    void OnSlotSelected(string slotName)
    {
        // Selections of other slots are ignored and the handler stays subscribed; only the
        // expected slot unsubscribes it and advances.
        if (string.Compare(slotName, currentWaitingForSlotSelect) == 0)
        {
            if (mainMenuController != null)
                mainMenuController.OnSlotSelected -= OnSlotSelected;

            currentWaitingForSlotSelect = string.Empty;

            OnSetInteractableOnButtons(true, null);
			OnFinishCurrentTutorialStage (false);

			OnMoveToTheNextTutorialStage (0.05f);
		}
    }
}
