/*
 * Fills a reward popup's header, icon, localized item name and count, using one of four OnInit
 * overloads chosen by what the caller has to show, and removes the popup once isAnimationFinished
 * is set. The icon is replaced through UIHelper.SwapSymbol on the child named "Symbol", and every
 * text that gets set is then passed to SwapFonts with the same argument. Each overload first
 * clears isAnimationFinished, so a popup that is set up again after finishing is not destroyed on
 * the next frame.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class SecretRewardPopupController : MonoBehaviour {
	
	public RectTransform		 			rewardContainer;
	public Text                       		rewardName;
	public Text                       		countValue;
	public Text								header;

	/// <summary>
	/// Set to true from outside; Update then destroys the popup on the following frame.
	/// </summary>
	[HideInInspector]
	public bool isAnimationFinished;

	public void OnInit(Torroto.Reward[] rewards, string headerText)
	{
		isAnimationFinished = false;
	
		header.text = headerText;
		SwapFonts.SwapFontsOnSpecificComponent(header.gameObject, 1);

		// Only the first reward is shown, and an empty array destroys the popup rather than
		// showing an empty one.
		if (rewards.Length > 0) 
		{
			Torroto.Reward currentReward = rewards[0];

			UIHelper.SwapSymbol(rewardContainer.transform, "Symbol", currentReward.item);
			// The localization key joins the item's type and its object name with a dot, so type
			// "Gem" and name "Ruby" give the key "Gem.Ruby".
			rewardName.text = LanguageManager.Instance.GetTextValue(currentReward.item.GetComponent<ItemControllerComponent>().item.type + "." + currentReward.item.name);
			countValue.text = currentReward.value.ToString();

			SwapFonts.SwapFontsOnSpecificComponent(rewardName.gameObject, 1);
			SwapFonts.SwapFontsOnSpecificComponent(countValue.gameObject, 1);
		} 
		else
		{
			Destroy(gameObject);
		}
	}

	public void OnInit(Torroto.Reward reward, string headerText)
	{
		isAnimationFinished = false;
		
		header.text = headerText;
		SwapFonts.SwapFontsOnSpecificComponent(header.gameObject, 1);

		UIHelper.SwapSymbol(rewardContainer.transform, "Symbol", reward.item);
		rewardName.text = LanguageManager.Instance.GetTextValue(reward.item.GetComponent<ItemControllerComponent>().item.type + "." + reward.item.name);
		countValue.text = reward.value.ToString();

		SwapFonts.SwapFontsOnSpecificComponent(rewardName.gameObject, 1);
		SwapFonts.SwapFontsOnSpecificComponent(countValue.gameObject, 1);
	}

	public void OnInit(string textMessage)
	{
		isAnimationFinished = false;

		// Text-only variant: the whole reward area is hidden and the message goes in the header.
		rewardContainer.gameObject.SetActive(false);
		header.text = textMessage;
		SwapFonts.SwapFontsOnSpecificComponent(header.gameObject, 1);
	}

	public void OnInit(string textMessage, GameObject icon)
	{
		isAnimationFinished = false;

		UIHelper.SwapSymbol(rewardContainer.transform, "Symbol", icon);

		// Icon-only variant: the swapped symbol stays visible while the plate, name and count
		// children are hidden, so those child names must exist under rewardContainer.
		rewardContainer.transform.Find("FrontPlate").gameObject.SetActive(false);			
		rewardContainer.transform.Find("SecretRewardName").gameObject.SetActive(false);
		rewardContainer.transform.Find("Count").gameObject.SetActive(false);

		header.text = textMessage;
		SwapFonts.SwapFontsOnSpecificComponent(header.gameObject, 1);
	}

	void Update () 
	{
		if (isAnimationFinished) 
		{
			Destroy(gameObject);
		}
	}
}
