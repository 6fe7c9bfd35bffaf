/*
 * Shows a popup with a message and up to three optional buttons. SetPopup shows each button whose
 * label is non-empty and hides the others. Each shown button gets a listener that passes its label
 * to the callback and then hides the popup. HidePopup clears the listeners and hides the
 * container.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour {
	
	public GameObject PopupContainer;
	public Button ButtonLeft;
	public Button ButtonCenter;
	public Button ButtonRight;
	public Text TextPopup;

	void Start()
	{
		
	}
	
	public void SetPopup(string textPopup, string textButtonLeft = "", string textButtonCenter = "", string textButtonRight = "", Action<string> func = null)
	{
		
		// Clearing first keeps listeners from earlier calls from firing again with stale labels or
		// callbacks.
		ButtonLeft.onClick.RemoveAllListeners();
		ButtonCenter.onClick.RemoveAllListeners();
		ButtonRight.onClick.RemoveAllListeners();

		PopupContainer.SetActive(true);

		TextPopup.text = textPopup;

		if(textButtonLeft.Length > 0)
		{
			ButtonLeft.gameObject.SetActive(true);
			ButtonLeft.GetComponentInChildren<Text>().text = textButtonLeft;
			ButtonLeft.onClick.AddListener(delegate
			{
				// The callback receives the button's label, so callers tell the buttons apart by
				// their text.
				if (func != null)
					func(textButtonLeft);
				PopupContainer.SetActive(false);
			});
		}
		else
		{
			ButtonLeft.gameObject.SetActive(false);
		}

		if(textButtonCenter.Length > 0)
		{
			ButtonCenter.gameObject.SetActive(true);
			ButtonCenter.GetComponentInChildren<Text>().text = textButtonCenter;
			ButtonCenter.onClick.AddListener(delegate
			{
				if (func != null)
					func(textButtonCenter);
				PopupContainer.SetActive(false);
			});
		}
		else
		{
			ButtonCenter.gameObject.SetActive(false);
		}

		if(textButtonRight.Length > 0)
		{
			ButtonRight.gameObject.SetActive(true);
			ButtonRight.GetComponentInChildren<Text>().text = textButtonRight;
			ButtonRight.onClick.AddListener(delegate
			{
				if (func != null)
					func(textButtonRight);
				PopupContainer.SetActive(false);
			});
		}
		else
		{
			ButtonRight.gameObject.SetActive(false);
		}
	}

	public void HidePopup()
	{
		ButtonLeft.onClick.RemoveAllListeners();
		ButtonCenter.onClick.RemoveAllListeners();
		ButtonRight.onClick.RemoveAllListeners();

		PopupContainer.SetActive(false);
	}
}
