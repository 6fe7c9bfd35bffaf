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
	private void Awake()
	{
		Camera main = Camera.main;
		Camera[] allCameras = Camera.allCameras;
		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			if (camera.gameObject.GetComponentInParent<Canvas>() != null)
			{
				main = camera;
			}
		}
		if (main.orthographic)
		{
			Transform transform = base.transform.Find("ChestParticles");
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 100f);
			transform.localScale = Vector3.one * main.orthographicSize * 2f;
			Transform transform2 = base.transform.Find("BackParticles");
			transform2.localPosition = new Vector3(transform2.localPosition.x, 330f, 100f);
			transform2.localRotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
			transform2.localScale = new Vector3(main.orthographicSize * 2f, main.orthographicSize * 3f, main.orthographicSize * 2f);
		}
		base.GetComponent<Canvas>().worldCamera = main;
		Transform transform3 = this.starBoxContainer.Find("StarBox");
		Renderer component = transform3.GetComponent<Renderer>();
		component.sortingLayerName = "Default";
		component.sortingOrder = 280;
		this.slot1 = base.transform.Find("Reward1");
		this.slot2 = base.transform.Find("Reward2");
		this.slot3 = base.transform.Find("Reward3");
		this.slot4 = base.transform.Find("Reward4");
		this.slot5 = base.transform.Find("Reward5");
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
		TouchInput component = Camera.main.GetComponent<TouchInput>();
		component.OnTapEndEvent += new TouchInput.OnTapDelegate(this.OnTapEnd);
	}
	public void OnAnimationReady()
	{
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
		TouchInput component = Camera.main.GetComponent<TouchInput>();
		component.OnTapEndEvent -= new TouchInput.OnTapDelegate(this.OnTapEnd);
		this.isAnimationReady = true;
		Animator animator = base.GetComponent<Animator>();
		animator.PlayInFixedTime("ChestOpen", 0, 3f);
	}
	public void DisplayAndSaveRewards(Reward[] rewardsAvailable, int rewardsToGive = -1)
	{
		SetDataAndShow(rewardsAvailable, rewardsToGive, true);
	}
	public void DisplayRewards(Reward[] rewardsAvailable, int rewardsToGive = -1)
	{
		SetDataAndShow(rewardsAvailable, rewardsToGive, false);
	}
	private void SetDataAndShow(Reward[] rewardsAvailable, int rewardsToGive = -1, bool saveRewards = true)
	{
		if (rewardsAvailable == null)
		{
			return;
		}
		List<Reward> list = new List<Reward>();
		if (rewardsToGive != -1)
		{
			for (int i = 0; i < rewardsToGive; i++)
			{
				list.Add(rewardsAvailable[i]);
			}
		}
		else
		{
			list.Add(rewardsAvailable[0]);
		}
		List<Reward> list2 = new List<Reward>();
		for (int j = 0; j < list.Count; j++)
		{
			bool flag = true;
			if (list2.Count > 0)
			{
				for (int k = 0; k < list2.Count; k++)
				{
					if (list[j].item.name.Equals(list2[k].item.name))
					{
						Reward reward = list2[k];
						reward.value += list[j].value;
						flag = false;
					}
				}
			}
			if (flag)
			{
				Reward reward = new Reward();
				reward.item = rewardsAvailable[j].item;
				reward.value = rewardsAvailable[j].value;
				list2.Add(reward);
			}
		}
		for (int j = 0; j < list2.Count; j++)
		{
			Reward reward = list2[j];
			Transform slot = this.GetSlot(j, list2.Count);
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.rewardTemplate, slot, false);
			gameObject.transform.Find("PartNameText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(reward.item.GetComponent<ItemControllerComponent>().item.type.ToString() + "." + reward.item.name);
			gameObject.transform.Find("Count/CountText").GetComponent<Text>().text = reward.value.ToString();
			SwapFonts.SwapFontsOnSpecificComponent(gameObject.transform.Find("PartNameText").gameObject, 0.8f, string.Empty);
			SwapFonts.SwapFontsOnSpecificComponent(gameObject.transform.Find("Count/CountText").gameObject, 0.8f, string.Empty);
			gameObject.GetComponent<Button>().enabled = false;
			GameObject gameObject2 = UIHelper.SwapSymbol(gameObject.transform, "Symbol", reward.item);
			ItemControllerComponent component = gameObject2.GetComponent<ItemControllerComponent>();
			if (saveRewards)
			{
				GachaSaver.SaveGachaRewards(component, reward);
			}
			if (component.item.type == ItemType.PART)
			{
				UIHelper.SetEvolutionUILook(gameObject, reward.item.name);
			}
			else
			{
				UIHelper.HideStars(gameObject);
			}
			if (component.item.type == ItemType.GLIDER || component.item.type == ItemType.BLUEPRINT)
			{
				gameObject.transform.Find("Count").gameObject.SetActive(false);
			}
		}
		SaveGameController.instance.SaveGameData(false);
	}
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
		IEnumerator enumerator = elementsContainer.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)enumerator.Current;
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}
	private void Update()
	{
		this.starBoxContainer.transform.Rotate(0f, 0f, -16f * Time.deltaTime);
	}
	private void GiveTestReward()
	{
		Reward[] array = new Reward[3];
		Reward reward = new Reward();
		reward.item = (Resources.Load("OtherImages/gold") as GameObject);
		reward.value = 1;
		Reward reward2 = new Reward();
		reward2.item = (Resources.Load("OtherImages/energy") as GameObject);
		reward2.value = 1;
		Reward reward3 = new Reward();
		reward3.item = (Resources.Load("OtherImages/scrap") as GameObject);
		reward3.value = 1;
		array[0] = reward;
		array[1] = reward2;
		array[2] = reward3;
		this.DisplayRewards(array, 3);
	}
}
