/*
 * Enables the MenuTutorialController on the same object the first time a glider enters this
 * trigger. When checkRequirements is set, it does so only if a scene object named after the chosen
 * boost type exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 *  Компонент-триггер работы обучения перед уровнем
 */
public class TutorialTrigger : MonoBehaviour
{
    private bool isChecked;
    public bool checkRequirements;
    public BoostType checkBoostExistence;

    void OnTriggerEnter(Collider other)
    {
        if (isChecked)
        {
            return;
        }
        if (other.GetComponentInParent<GliderBaseController>())
        {
            MenuTutorialController tutorialController = GetComponent<MenuTutorialController>();
            if (tutorialController != null) {
                if (!checkRequirements)
                {
                    tutorialController.enabled = true;
                }
                else {
                    // The object lookup uses the enum value's name, so the boost object in the
                    // scene must be named exactly after it.
                    GameObject boostGameObject = GameObject.Find(checkBoostExistence.ToString());
                    if (boostGameObject != null)
                    {
                        tutorialController.enabled = true;
                    }
                }
            }
            // The flag is set even when the tutorial was not enabled, so the trigger makes one
            // attempt only.
            isChecked = true;
        }
    }
}
