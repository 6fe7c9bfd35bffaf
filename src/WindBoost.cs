/*
 * Implements the wind area boost. Any EnvironmentBoost that enters the field is switched on with
 * boostPower and tracked. Leaving switches it off and drops it, and stopping the boost switches
 * off all tracked ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindBoost : BoostImpulsableController {

    private List<EnvironmentBoost> winds = new List<EnvironmentBoost>();

    public override void OnTriggerObjectInFieldEnter(Collider other)
    {
        EnvironmentBoost windBoost = other.GetComponent<EnvironmentBoost>();

        // Unlike the fire and water boosts, no type check is made here.
        if (windBoost != null)
        {
            windBoost.OnChangeState(true, boostPower);
            winds.Add(windBoost);
        }
	}

    public override void OnTriggerObjectInFieldExit(Collider other)
    {
        EnvironmentBoost windBoost = other.GetComponent<EnvironmentBoost>();

        if (windBoost != null)
        {
            windBoost.OnChangeState(false, 0f);
            winds.Remove(windBoost);
        }
    }

    public override void OnStopBoost()
    {
        base.OnStopBoost();

        // The list is cleared only after the loop, so it is not changed while being iterated.
        foreach (EnvironmentBoost wind in winds)
        {
            wind.OnChangeState(false, 0f);
        }

        winds.Clear();
    }

}
