/*
 * Implements the fire area boost, where only damageable objects of type Fire react. Entering the
 * field turns their state on with boostPower, and leaving or stopping the boost turns it off with
 * power 0. A list tracks which objects are switched on.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireBoost : BoostImpulsableController
{
    private List<EnvironmentDamageble> fires = new List<EnvironmentDamageble>();

    public override void OnTriggerObjectInFieldEnter(Collider other)
    {
        EnvironmentDamageble fire = other.GetComponent<EnvironmentDamageble>();

        // Other damageable types, such as Water, are ignored.
        if (fire != null && fire.type == EnvironmentDamagebleType.Fire)
        {
            fire.OnChangeState(true, boostPower);
            fires.Add(fire);
        }
    }

    public override void OnTriggerObjectInFieldExit(Collider other)
    {
        EnvironmentDamageble fire = other.GetComponent<EnvironmentDamageble>();

        if (fire != null && fire.type == EnvironmentDamagebleType.Fire)
        {
            fire.OnChangeState(false, 0f);
            fires.Remove(fire);
        }
    }

    public override void OnStopBoost()
    {
        base.OnStopBoost();

        // Every tracked fire is switched off before the list is emptied.
        foreach (EnvironmentDamageble fire in fires)
        {
            fire.OnChangeState(false, 0f);
        }

        fires.Clear();
    }
}
