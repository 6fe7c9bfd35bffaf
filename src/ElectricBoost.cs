/*
 * Implements the electric area boost. Environment triggers that enter the field are switched on
 * with the raw boostPower and tracked. Those that leave are switched off and dropped, and stopping
 * the boost switches off every trigger still tracked before clearing the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElectricBoost : BoostImpulsableController
{
    /// <summary>
    /// Triggers currently powered by this boost.
    /// </summary>
    private List<EnvironmentElectricTrigger> electricTriggers = new List<EnvironmentElectricTrigger>();

    public override void OnTriggerObjectInFieldEnter(Collider other)
    {
        EnvironmentElectricTrigger electricTrigger = other.GetComponent<EnvironmentElectricTrigger>();
        if (electricTrigger != null)
        {
            electricTrigger.ElectricInBoost(boostPower);
            electricTriggers.Add(electricTrigger);
        }
    }

    public override void OnTriggerObjectInFieldExit(Collider other)
    {
        EnvironmentElectricTrigger electricTrigger = other.GetComponent<EnvironmentElectricTrigger>();
        if (electricTrigger != null)
        {
            electricTrigger.ElectricOutOfBoost();
            // Remove drops only the first matching entry.
            electricTriggers.Remove(electricTrigger);
        }
    }

    public override void OnStopBoost()
    {
        base.OnStopBoost();
        foreach (EnvironmentElectricTrigger electricTrigger in electricTriggers)
        {
            // Unity's null check also skips triggers destroyed while inside the field.
            if (electricTrigger != null)
            {
                electricTrigger.ElectricOutOfBoost();
            }
        }
        electricTriggers.Clear();
    }
}
