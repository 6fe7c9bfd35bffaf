/*
 * Base of the scene actors: the Unity messages as overridable hooks, DefaultProperties for the
 * values a reset restores, and ClearAllTimers to drop every pending Invoke of the object.
 */
using UnityEngine;

public class BaseMonoBehaviour : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void DefaultProperties()
    {
    }

    protected void ClearAllTimers()
    {
        CancelInvoke();
    }
}
