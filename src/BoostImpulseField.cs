/*
 * Provides the trigger sphere for a booster's area effect. Init adds a trigger SphereCollider and
 * a kinematic Rigidbody. Update keeps the object on the booster's position, and trigger enter and
 * exit events are passed to the owning booster.
 */
using UnityEngine;

public class BoostImpulseField : MonoBehaviour
{
    private SphereCollider sphereColliderField;

    private BoostImpulsableController boost;

    private void Awake()
    {
    }

    public void Init(BoostImpulsableController boost, float radius)
    {
        sphereColliderField = gameObject.AddComponent<SphereCollider>();
        sphereColliderField.isTrigger = true;
        // Unity sends trigger messages only when one of the two colliders has a Rigidbody; making
        // it kinematic keeps physics from moving the field.
        gameObject.AddComponent<Rigidbody>().isKinematic = true;
        this.boost = boost;
        sphereColliderField.radius = radius;
    }

    private void Update()
    {
        // Relies on Init having set boost before the first Update.
        transform.position = boost.transform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        boost.OnTriggerObjectInFieldEnter(other);
    }

    private void OnTriggerExit(Collider other)
    {
        boost.OnTriggerObjectInFieldExit(other);
    }
}
