/*
 * Fills a chest-opening reward canvas and can credit the shown rewards to the save data. Awake
 * binds the canvas to a camera, sizes the particle effects and caches five reward slots. A tap, or
 * the animation's own ready call, moves the chest animation on only once. DisplayRewards and
 * DisplayAndSaveRewards merge rewards that share an item name, place one instance of the template
 * per merged reward, and optionally hand each to GachaSaver. OnOkClick sends the stored message to
 * its receiver and destroys the canvas.
 */
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Torroto;

public class GachaCanvasController : MonoBehaviour
{
	public GameObject rewardTemplate;
	private Transform slot1;
	private Transform slot2;
	private Transform slot3;
	private Transform slot4;
	private Transform slot5;
	private Transform[] slots;
	private string message;
	private object messageParam;
	private GameObject messageReciever;
	public Transform starBoxContainer;
	private bool isAnimationReady;
	/// <summary>
	/// The last camera found under a Canvas wins, with the main camera as the fallback; an
	/// orthographic one then scales both particle systems by twice its orthographic size so they
	/// fill its view.
	/// </summary>
	private void Awake()
	{
		Camera canvasCamera = Camera.main;
		Camera[] allCameras = Camera.allCameras;
		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			if (camera.gameObject.GetComponentInParent<Canvas>() != null)
			{
				canvasCamera = camera;
			}
		}
		if (canvasCamera.orthographic)
		{
			Transform chestParticles = base.transform.Find("ChestParticles");
			chestParticles.localPosition = new Vector3(chestParticles.localPosition.x, chestParticles.localPosition.y, 100f);
			chestParticles.localScale = Vector3.one * canvasCamera.orthographicSize * 2f;
			Transform backParticles = base.transform.Find("BackParticles");
			backParticles.localPosition = new Vector3(backParticles.localPosition.x, 330f, 100f);
			backParticles.localRotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
			backParticles.localScale = new Vector3(canvasCamera.orthographicSize * 2f, canvasCamera.orthographicSize * 3f, canvasCamera.orthographicSize * 2f);
		}
		base.GetComponent<Canvas>().worldCamera = canvasCamera;
		// Puts the star box on the Default sorting layer at order 280 so it draws against the
		// canvas.
		Renderer starBoxRenderer = this.starBoxContainer.Find("StarBox").GetComponent<Renderer>();
		starBoxRenderer.sortingLayerName = "Default";
		starBoxRenderer.sortingOrder = 280;
		this.slot1 = base.transform.Find("Reward1");
		this.slot2 = base.transform.Find("Reward2");
		this.slot3 = base.transform.Find("Reward3");
		this.slot4 = base.transform.Find("Reward4");
		this.slot5 = base.transform.Find("Reward5");
		// GetSlot uses this array only when four slots don't cover the reward count.
		this.slots = new Transform[]
		{
			this.slot1,
			this.slot2,
			this.slot3,
			this.slot4,
			this.slot5
		};
	}
	private void Start()
	{
		// Unsubscribing later with a new delegate works because delegates compare equal by target
		// and method.
		Camera.main.GetComponent<TouchInput>().OnTapEndEvent += new TouchInput.OnTapDelegate(this.OnTapEnd);
	}
	public void OnAnimationReady()
	{
		// Both this and OnTapEnd set the ready flag and unsubscribe, so the chest animation can
		// only be advanced once.
		SoundManager.instance.PlaySecretPickup();
		Camera.main.GetComponent<TouchInput>().OnTapEndEvent -= new TouchInput.OnTapDelegate(this.OnTapEnd);
		this.isAnimationReady = true;
	}
	private void OnTapEnd(Vector2 position)
	{
		if (this.isAnimationReady)
		{
			return;
		}
		Camera.main.GetComponent<TouchInput>().OnTapEndEvent -= new TouchInput.OnTapDelegate(this.OnTapEnd);
		this.isAnimationReady = true;
		// Jumps the ChestOpen state to three seconds in, skipping the opening part of the
		// animation.
		base.GetComponent<Animator>().PlayInFixedTime("ChestOpen", 0, 3f);
	}
	public void DisplayAndSaveRewards(Reward[] rewardsAvailable, int rewardsToGive = -1)
	{
		SetDataAndShow(rewardsAvailable, rewardsToGive, true);
	}
	public void DisplayRewards(Reward[] rewardsAvailable, int rewardsToGive = -1)
	{
		SetDataAndShow(rewardsAvailable, rewardsToGive, false);
	}
	/// <summary>
	/// rewardsToGive of -1 gives only the first reward; otherwise the first rewardsToGive entries
	/// are taken, so it must not exceed the array length. Rewards are merged by item name. For
	/// example, [gold 5, gold 3, scrap 2] with 3 gives [gold 8, scrap 2], shown in slots Reward2
	/// and Reward3.
	/// </summary>
	private void SetDataAndShow(Reward[] rewardsAvailable, int rewardsToGive = -1, bool saveRewards = true)
	{
		if (rewardsAvailable == null)
		{
			return;
		}
		List<Reward> givenRewards = new List<Reward>();
		if (rewardsToGive != -1)
		{
			for (int i = 0; i < rewardsToGive; i++)
			{
				givenRewards.Add(rewardsAvailable[i]);
			}
		}
		else
		{
			givenRewards.Add(rewardsAvailable[0]);
		}
		List<Reward> mergedRewards = new List<Reward>();
		for (int j = 0; j < givenRewards.Count; j++)
		{
			bool isNewItem = true;
			if (mergedRewards.Count > 0)
			{
				for (int k = 0; k < mergedRewards.Count; k++)
				{
					if (givenRewards[j].item.name.Equals(mergedRewards[k].item.name))
					{
						// Only the merged copies are changed, because each merged entry is a new
						// Reward, so the caller's array keeps its values.
						mergedRewards[k].value += givenRewards[j].value;
						isNewItem = false;
					}
				}
			}
			if (isNewItem)
			{
				// Reading rewardsAvailable[j] matches givenRewards[j], since both lists start at
				// index 0 and follow the same order.
				Reward reward = new Reward();
				reward.item = rewardsAvailable[j].item;
				reward.value = rewardsAvailable[j].value;
				mergedRewards.Add(reward);
			}
		}
		for (int j = 0; j < mergedRewards.Count; j++)
		{
			Reward reward = mergedRewards[j];
			Transform slot = this.GetSlot(j, mergedRewards.Count);
			GameObject rewardObject = UnityEngine.Object.Instantiate<GameObject>(this.rewardTemplate, slot, false);
			// The localization key is the item's type name, a dot and the item's name.
			rewardObject.transform.Find("PartNameText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(reward.item.GetComponent<ItemControllerComponent>().item.type.ToString() + "." + reward.item.name);
			rewardObject.transform.Find("Count/CountText").GetComponent<Text>().text = reward.value.ToString();
			SwapFonts.SwapFontsOnSpecificComponent(rewardObject.transform.Find("PartNameText").gameObject, 0.8f, string.Empty);
			SwapFonts.SwapFontsOnSpecificComponent(rewardObject.transform.Find("Count/CountText").gameObject, 0.8f, string.Empty);
			rewardObject.GetComponent<Button>().enabled = false;
			GameObject symbol = UIHelper.SwapSymbol(rewardObject.transform, "Symbol", reward.item);
			ItemControllerComponent symbolItem = symbol.GetComponent<ItemControllerComponent>();
			if (saveRewards)
			{
				// Saving uses the type of the swapped-in symbol, not of the template.
				GachaSaver.SaveGachaRewards(symbolItem, reward);
			}
			if (symbolItem.item.type == ItemType.PART)
			{
				UIHelper.SetEvolutionUILook(rewardObject, reward.item.name);
			}
			else
			{
				UIHelper.HideStars(rewardObject);
			}
			if (symbolItem.item.type == ItemType.GLIDER || symbolItem.item.type == ItemType.BLUEPRINT)
			{
				rewardObject.transform.Find("Count").gameObject.SetActive(false);
			}
		}
		// Save data is written even when saveRewards is false.
		SaveGameController.instance.SaveGameData(false);
	}
	/// <summary>
	/// Centres small counts. One reward uses Reward1; two use Reward2 and Reward3; three use
	/// Reward1 to Reward3; four use Reward2 to Reward5. Any other count indexes the slots array
	/// directly.
	/// </summary>
	private Transform GetSlot(int index, int rewardsToGive)
	{
		if (rewardsToGive == 1)
		{
			return this.slot1;
		}
		if (rewardsToGive == 2)
		{
			if (index == 0)
			{
				return this.slot2;
			}
			return this.slot3;
		}
		else if (rewardsToGive == 3)
		{
			if (index == 0)
			{
				return this.slot1;
			}
			if (index == 1)
			{
				return this.slot2;
			}
			return this.slot3;
		}
		else
		{
			if (rewardsToGive != 4)
			{
				return this.slots[index];
			}
			if (index == 0)
			{
				return this.slot2;
			}
			if (index == 1)
			{
				return this.slot3;
			}
			if (index == 2)
			{
				return this.slot4;
			}
			return this.slot5;
		}
	}
	private Reward GetRandomReward(Reward[] rewards)
	{
		return rewards[UnityEngine.Random.Range(0, rewards.Length)];
	}
	/// <summary>
	/// The parameterised SendMessage is chosen only when a parameter was set. Both forms skip
	/// receivers without the method, and the canvas is destroyed either way.
	/// </summary>
	public void OnOkClick()
	{
		SoundManager.instance.PlayClick2();
		if (this.messageReciever != null && this.message != null && this.messageParam == null)
		{
			this.messageReciever.SendMessage(this.message, SendMessageOptions.DontRequireReceiver);
		}
		if (this.messageReciever != null && this.message != null && this.messageParam != null)
		{
			this.messageReciever.SendMessage(this.message, this.messageParam, SendMessageOptions.DontRequireReceiver);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
	public void SetMessageEvent(GameObject messageReciever, string message)
	{
		this.messageReciever = messageReciever;
		this.message = message;
	}
	public void SetMessageEventParam(object messageParam)
	{
		this.messageParam = messageParam;
	}
	public void RemoveAllRewards(Transform elementsContainer)
	{
		foreach (Transform element in elementsContainer)
		{
			UnityEngine.Object.Destroy(element.gameObject);
		}
	}
	private void Update()
	{
		// Spins the star box clockwise around z at 16 degrees per second, scaled by frame time.
		this.starBoxContainer.transform.Rotate(0f, 0f, -16f * Time.deltaTime);
	}
	private void GiveTestReward()
	{
		Reward[] testRewards = new Reward[3];
		Reward goldReward = new Reward();
		goldReward.item = (Resources.Load("OtherImages/gold") as GameObject);
		goldReward.value = 1;
		Reward energyReward = new Reward();
		energyReward.item = (Resources.Load("OtherImages/energy") as GameObject);
		energyReward.value = 1;
		Reward scrapReward = new Reward();
		scrapReward.item = (Resources.Load("OtherImages/scrap") as GameObject);
		scrapReward.value = 1;
		testRewards[0] = goldReward;
		testRewards[1] = energyReward;
		testRewards[2] = scrapReward;
		this.DisplayRewards(testRewards, 3);
	}
}
