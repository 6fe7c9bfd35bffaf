/*
 * Manages one glider booster's fuel and activity. OnStartBoost sets a working flag, and
 * OnStopBoost clears it and stops sound and particles. While the flag is set, Update drains fuel
 * and raises OnBoostChanged each frame, plus OnBoostFuelEmpty at zero. The fuel captured in Start
 * is the cap for AddBoostFuel and the divisor for GetBoostFuelNormalized, so both depend on Start
 * having run. Power, Fuel and the simulated getters scale the inspector values by fusion and
 * evolution levels.
 */
using UnityEngine;

public class BoostBaseController : MonoBehaviour
{
    public delegate void OnBoostChangedDelegate(BoostBaseController part);
    public event OnBoostChangedDelegate OnBoostChanged;

    public delegate void OnBoostFuelEmptyDelegate(BoostBaseController part);
    public event OnBoostFuelEmptyDelegate OnBoostFuelEmpty;

    [Header("Booster Params")]
    public BoostType boostType;
    public float boostPower;
    public float boostFuel;
    public float boostFuelUsage;

    public float Power
    {
        get
        {
            // Instantiated objects get a "(Clone)" suffix, which is stripped so the saved part is
            // found by prefab name. With boostPower 10, fusion 2 and evolution 1 the result is 10
            // + 0.8 + 1 = 11.8; with no saved part the raw value is returned.
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            if (part != null)
                return boostPower + boostPower * 0.04f * part.PartFusionLevel + boostPower * 0.10f * part.PartEvolutionLevel;
            return boostPower;
        }
    }

    public float Fuel
    {
        get
        {
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            if (part != null)
                return boostFuel + boostFuel * 0.04f * part.PartFusionLevel + boostFuel * 0.10f * part.PartEvolutionLevel;
            return boostFuel;
        }
    }

    /// <summary>
    /// Fuel as it was at Start; the upper bound for refills and the 100% point of the normalized
    /// gauge.
    /// </summary>
    private float initBoostFuel;

    protected bool isBoostWorking;
    private ParticleSystem particles;

    public virtual void Start()
    {
        // Only listeners attached before Start receive this initial notification.
        if (OnBoostChanged != null)
            OnBoostChanged(this);

        particles = GetComponentInChildren<ParticleSystem>();

        initBoostFuel = boostFuel;
    }

    private void Update()
    {
        if (isBoostWorking)
        {
            // boostFuelUsage is fuel per second, so a usage of 5 empties 10 fuel in 2 seconds.
            boostFuel -= Time.deltaTime * boostFuelUsage;

            if (boostFuel <= 0)
            {
                boostFuel = 0;

                // Raised on every frame the boost is still working at zero fuel, until something
                // calls OnStopBoost.
                if (OnBoostFuelEmpty != null)
                    OnBoostFuelEmpty(this);
            }

            if (OnBoostChanged != null)
                OnBoostChanged(this);
        }
    }

    public virtual void OnStartBoost()
    {
        // With an empty tank nothing starts; only the empty event is raised.
        if (boostFuel > 0)
        {
            SoundManager.instance.PlayBoostStart();
            SoundManager.instance.PlayBoostLoopEffect((int)boostType, transform);

            isBoostWorking = true;

            if (particles != null)
                particles.Play(true);
        }
        else
        {
            if (OnBoostFuelEmpty != null)
                OnBoostFuelEmpty(this);
        }
    }

    public virtual void OnStopBoost()
    {
        // The end sound and loop stop are played only for a boost that actually ran.
        if (isBoostWorking)
        {
            SoundManager.instance.PlayBoostEnd();
            SoundManager.instance.StopBoostLoopEffect((int)boostType);
        }
        
        isBoostWorking = false;

        // Rounds to two decimals: 3.14159 becomes 314.159, rounds to 314, then 3.14.
        boostFuel = Mathf.Round(boostFuel * 100f) / 100f;

        if (particles != null)
            particles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    private void OnChangeBoost(float value)
    {
        OnBoostChanged(this);
    }

    public void AddBoostFuel(float value)
    {
        // Clamped to the range 0 to initBoostFuel, so a negative value drains fuel and a refill
        // never exceeds the starting amount.
        boostFuel = Mathf.Clamp(boostFuel + value, 0, initBoostFuel);

        if (OnBoostChanged != null)
            OnBoostChanged(this);
    }

    public float GetBoostFuel()
    {
        return boostFuel;
    }

    public float GetBoostFuelNormalized()
    {
        // Ratio from 0 to 1 used for the gauge fill; initBoostFuel is zero until Start runs.
        return boostFuel / initBoostFuel;
    }


    public float GetSimulatedFuel(int fusion, int evolution)
    {
        // Same formula as the Fuel getter but with the given levels; the saved part only decides
        // whether any scaling applies.
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
            return boostFuel + boostFuel * 0.04f * fusion + boostFuel * 0.10f * evolution;
        return boostFuel;
    }

    public float GetBoostPower()
    {
        return boostPower;
    }

    public float GetSimulatedPower(int fusion, int evolution)
    {

        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
            return boostPower + boostPower * 0.04f * fusion + boostPower * 0.10f * evolution;

        return boostPower;
    }
}
