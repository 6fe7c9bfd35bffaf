/*
 * Panel that charges energy to resume a chapter. Init reads the checkpoint price for the country
 * and chapter, then labels the confirm button Continue or GoToShop depending on whether current
 * energy covers the price. Confirming with enough energy plays the energy animation and fly
 * particles and starts a coroutine that counts the shown energy down. The energy is deducted only
 * in OnAnimationEndDestory, which saves and then raises OnBuyResumingChapter at the end of the
 * frame. Without enough energy, confirming raises OnGoToShopClick and closes the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class BuyResumingChapterPanel : MonoBehaviour
{
    public Text tfPrice;
    public Text tfCurrentEnergy;
    public GameObject hint;
    public GameObject buttonConfirm;
    public GameObject checkIcon;
    public GameObject templateSymbol;

    public ParticleSystem particlesFly;
    public ParticleSystem particlesDestroy;

    public Animator energyAnimation;

    public delegate void BuyResumingChapterDelegate();
    public event BuyResumingChapterDelegate OnBuyResumingChapter;

    public delegate void OnGoToShopClickDelegate();
    public event OnGoToShopClickDelegate OnGoToShopClick;

    private string currentCountry;
    private int chapter;
    /// <summary>
    /// Length of the counter animation in seconds; OnConfirmClick replaces it with a value that
    /// grows with the price.
    /// </summary>
    private float timeInSeconds = 1.0f;
    private float currentAnimationTime;
    private int price;

    public void Init(string currentCountry, int chapter)
    {
        this.currentCountry = currentCountry;
        this.chapter = chapter;

        tfCurrentEnergy.text = SaveGameController.instance.GetEnergyValue() + "/" + SaveGameController.instance.GetMaxEnergyValue();
        UIHelper.SwapSymbol(templateSymbol.transform, "Symbol", "OtherImages/energy");
        price = XMLGameConfigReader.GetCheckpointPrice(this.currentCountry, chapter);
        // With a price of zero or less, the price label, button text, check icon and hint are all
        // left as they were.
        if (price > 0)
        {
            tfPrice.text = price.ToString();
            if ((SaveGameController.instance.GetEnergyValue() - price) >= 0)
            {
                buttonConfirm.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Button.Continue");
                checkIcon.SetActive(true);
                hint.SetActive(false);
            }
            else
            {
                buttonConfirm.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Button.GoToShop");
                checkIcon.SetActive(false);
                hint.SetActive(true);
            }
        }
    }

    public void OnConfirmClick()
    {
        SoundManager.instance.PlayClick2();
        // Repeats Init's test against the live energy value rather than relying on the button
        // label.
        if ((SaveGameController.instance.GetEnergyValue() - price) >= 0)
        {
            energyAnimation.Play("EnergyAnimation");
            particlesFly.Play();
            // Duration scales with price: a price of 5 gives 0.3 + 0.5 = 0.8 seconds.
            timeInSeconds = 0.3f + price * 0.1f;
            currentAnimationTime = 0;
            StartCoroutine(OnAnimationEnergyCounter(SaveGameController.instance.GetEnergyValue(), SaveGameController.instance.GetEnergyValue() - price));
        }
        else
        {
            if (OnGoToShopClick != null)
            {
                OnGoToShopClick();
            }
            gameObject.SetActive(false);
        }
    }

    public void OnAnimationStartDestoryEffect()
    {
        particlesDestroy.Play();
    }

    public void OnAnimationEndDestory()
    {
        // Energy is deducted here, after the confirm animation, not when the button is clicked.
        SaveGameController.instance.SaveEnergyValue(SaveGameController.instance.GetEnergyValue() - price);
        SaveGameController.instance.SaveGameData(false);
        StartCoroutine(CallOnBuyResumingChapter());
    }

    private IEnumerator CallOnBuyResumingChapter()
    {
        yield return new WaitForEndOfFrame();
        if (OnBuyResumingChapter != null)
        {
            OnBuyResumingChapter();
        }
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Interpolates the displayed energy from current to dest over timeInSeconds, truncating to
    /// int; for example, going from 10 to 5 over 0.8 s shows 7 at 0.4 s (7.5 truncated). Only the
    /// label changes, and the saved value is untouched.
    /// </summary>
    private IEnumerator OnAnimationEnergyCounter(long current, long dest)
    {
        while (currentAnimationTime < timeInSeconds)
        {
            currentAnimationTime += Time.deltaTime;
            if (currentAnimationTime >= 0)
            {
                int shownEnergy = (int)Mathf.Lerp(current, dest, currentAnimationTime / timeInSeconds);
                tfCurrentEnergy.text = shownEnergy + "/" + SaveGameController.instance.GetMaxEnergyValue();
            }
            yield return null;
        }
    }

}
