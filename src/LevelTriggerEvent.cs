/*
 * When a glider first enters this trigger, it finds a scene object by name and sends it a named
 * message with a string parameter.
 */
using UnityEngine;

public class LevelTriggerEvent : MonoBehaviour
{
    public string gameObjectName;
    public string eventName;
    public string eventParam;

    private bool isChecked;

    void OnTriggerEnter(Collider other)
    {
        if (isChecked)
        {
            return;
        }
        if (other.GetComponentInParent<GliderBaseController>())
        {
            GameObject targetGameObject = GameObject.Find(gameObjectName);
            if (targetGameObject != null)
            {
                // The flag is set only once the target is found, so if the named object is absent,
                // later entries try the lookup again.
                isChecked = true;
                // DontRequireReceiver means a target with no matching method is silently skipped
                // rather than logging an error.
                targetGameObject.SendMessage(eventName, eventParam, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
