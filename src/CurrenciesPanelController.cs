/*
 * Shows coins and energy as text, with energy as current/max. Energy is refreshed at start and
 * whenever TimeBonusController saves pending points, while coins change only through UpdateGold.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrenciesPanelController : MonoBehaviour 
{
	public Text coinsText;
	public Text energyText;
	public UIScaleAnimator coinsUIAnimator;

	private GameplayMainCanvas gameplayMainCanvas;

	private int distanceGold;
	private int coinGold;
	private int tempCoinGold;
	private int coinTargetGold;

	private Coroutine goldCounterCoroutine;
	private float goldCounterAnimationTime = 0f;
	private float animTime = 0.6f;

	void Awake()
	{
		gameplayMainCanvas = transform.parent.GetComponent<GameplayMainCanvas>();
		gameplayMainCanvas.OnSetCurrenciesPanelControllerReference(this);

		TimeBonusController.instance.OnAccumulatedEnergyValueChanged += UpdateEnergy;

		UpdateEnergy();
	}

	void OnDestroy()
	{
		// The timer object survives scene loads, so unsubscribing keeps it from calling into a
		// destroyed panel.
		TimeBonusController.instance.OnAccumulatedEnergyValueChanged -= UpdateEnergy;
	}

	public void UpdateEnergy()
	{
		// Runs first so the refill timer pauses at max energy or restarts below it.
		TimeBonusController.instance.CheckWorkingState();
		energyText.text = SaveGameController.instance.GetEnergyValue().ToString() + "/" + SaveGameController.instance.GetMaxEnergyValue().ToString();
	}

    public void UpdateGold(long value)
    {
        coinsText.text = value.ToString();
    }


	public void ShowAnimationCollectGold()
	{
		coinsUIAnimator.StartAnimation();
	}


}
