/*
 * Implements the water area boost, where only damageable objects of type Water react. Entering the
 * field switches them on with boostPower, and leaving or stopping the boost switches them off with
 * 0. A list tracks the ones switched on.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterBoost : BoostImpulsableController
{
    private List<EnvironmentDamageble> waters = new List<EnvironmentDamageble>();

    public override void OnTriggerObjectInFieldEnter(Collider other)
    {
        EnvironmentDamageble water = other.GetComponent<EnvironmentDamageble>();

        // Fire and other damageable types are ignored.
        if (water != null && water.type == EnvironmentDamagebleType.Water)
        {
            water.OnChangeState(true, boostPower);
            waters.Add(water);
        }
    }

    public override void OnTriggerObjectInFieldExit(Collider other)
    {
        EnvironmentDamageble water = other.GetComponent<EnvironmentDamageble>();

        if (water != null && water.type == EnvironmentDamagebleType.Water)
        {
            water.OnChangeState(false, 0f);
            waters.Remove(water);
        }
    }

    public override void OnStopBoost()
    {
        base.OnStopBoost();

        // Switches off each tracked object before clearing, so none stays on after the boost is
        // released.
        foreach (EnvironmentDamageble water in waters)
        {
            water.OnChangeState(false, 0f);
        }

        waters.Clear();
    }
}
