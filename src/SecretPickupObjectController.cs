/*
 * Pickup for secret items and blueprints, built on the base pickup. Awake skips setup and hides
 * the object when save data shows it was already collected. On pickup, secrets grant every reward
 * part, save the game, show a reward popup and add score. Blueprints show a popup for their single
 * reward and add score. On restart, the base restore runs and then the object is hidden again if
 * saved as collected. Other types fall back to plain base setup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Torroto;
using SmartLocalization;

/*
 *  Объект-контроллер секретных предметов (запчасти и призы)
 */
public class SecretPickupObjectController : PickupObjectController
{
    public Reward[] rewards;
    
    void Awake()
    {
        if (pickupType == EPickupType.Secret)
        {
            id = SceneManager.GetActiveScene().name + this.gameObject.name;

            // A secret already collected is hidden without Init, so it never subscribes to level
            // restarts.
            if (SaveGameController.instance.IsSecretPickupCollected(id)) {
                gameObject.SetActive(false);
            }
            else { 
                Init(); 
            }
        }
        else if (pickupType == EPickupType.Blueprint)
        {
            // A blueprint's id is the name of its first reward's item, so rewards must hold at
            // least one entry.
            id = rewards[0].item.name;

            if (SaveGameController.instance.IsBlueprintCollected(id))
            {
                gameObject.SetActive(false);
            }
            else
            {
                Init();
            }
        }
        else
        {
            Init();
        }
    }

    override public void OnPickup(GliderBaseController gliderController)
    {
        // The base call plays the effects and starts the hide animation; it saves nothing for
        // these types, so saving happens below.
        base.OnPickup(gliderController);

        SoundManager.instance.PlaySecretPickup();

        if (pickupType == EPickupType.Secret)
        {
            foreach (Reward reward in rewards)
            {
                SaveGameController.instance.AddPartToEquipment(reward.item.name, reward.value);
            }

            SaveGameController.instance.SetSecretPickupCollected(id);
            // The game is saved at once, so the granted parts and the collected flag persist.
            SaveGameController.instance.SaveGameData(false);

            var secretRewardPopup = Instantiate(Resources.Load("SecretRewardPopup") as GameObject);
            secretRewardPopup.GetComponent<SecretRewardPopupController>().OnInit(rewards, LanguageManager.Instance.GetTextValue("Game.SecretReward").ToUpper());
            var score = XMLGameConfigReader.GetScore(XMLGameConfigReader.SCORE_FOR_SECRET);
            SaveGameController.instance.AddScore(score);
            gliderController.OnCollectSecretReward(rewards);
        }
        else if (pickupType == EPickupType.Blueprint)
        {
            var secretRewardPopup = Instantiate(Resources.Load("SecretRewardPopup") as GameObject);
            // The popup title is the localized text for the key made from the item's type and name
            // joined by a dot; type X and name Y give "X.Y".
            secretRewardPopup.GetComponent<SecretRewardPopupController>().OnInit(rewards[0], LanguageManager.Instance.GetTextValue(rewards[0].item.GetComponent<ItemControllerComponent>().item.type.ToString() + "." + rewards[0].item.name));
            gliderController.OnCollectSecretReward(rewards[0]);
            var score = XMLGameConfigReader.GetScore(XMLGameConfigReader.SCORE_FOR_BLUEPRINT);
            SaveGameController.instance.AddScore(score);
        }

        SoundManager.instance.PlayShowReward();
    }

    override public void OnRestart()
    {
        // Base restart restores the visuals first; the checks below then hide the object again if
        // it was saved as collected during the run.
        base.OnRestart();

        if (pickupType == EPickupType.Secret)
        {
            if (SaveGameController.instance.IsSecretPickupCollected(id))
            {
                gameObject.SetActive(false);
            }
        }
        else if (pickupType == EPickupType.Blueprint)
        {
            if (SaveGameController.instance.IsBlueprintCollected(id)) {
                gameObject.SetActive(false);
            }
        }
    }
}
