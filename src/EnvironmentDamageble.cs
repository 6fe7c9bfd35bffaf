/*
 * A level hazard of fire or water. A glider part or cockpit that enters its trigger takes damage
 * of the hazard's kind, unless a fire or water boost of the same kind holds the hazard off with its
 * field (OnChangeState).
 */
using UnityEngine;

public class EnvironmentDamageble : MonoBehaviour
{
    public EnvironmentDamagebleType type;
    public float damage = 10f;

    private bool isHeldOff;

    public void OnChangeState(bool heldOff, float boostPower)
    {
        isHeldOff = heldOff;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isHeldOff)
            return;

        CollisionType collisionType = type == EnvironmentDamagebleType.Fire ? CollisionType.Fire : CollisionType.Water;
        Vector3 collisionNormal = (other.transform.position - transform.position).normalized;

        GliderPart part = other.GetComponent<GliderPart>();
        if (part != null)
        {
            part.OnPartCollided(damage, collisionNormal, collisionType);
            return;
        }

        if (other.GetComponent<GliderCockpit>() != null)
        {
            GliderBaseController glider = other.GetComponentInParent<GliderBaseController>();
            if (glider != null)
                glider.TakeDamage(damage, collisionNormal, collisionType);
        }
    }
}
