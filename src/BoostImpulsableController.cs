/*
 * Adds an area effect to a booster. Start creates a separate ImpulseField object whose trigger
 * sphere follows the booster and forwards enter and exit events to the virtual hooks, which
 * subclasses override. The field is switched on and off together with the boost.
 */
using UnityEngine;

public class BoostImpulsableController : BoostBaseController
{
    protected GameObject impulseField;

    public float boostRadius;

    public float Radius
    {
        get
        {
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            if (part != null)
                return boostRadius + boostRadius * 0.04f * part.PartFusionLevel + boostRadius * 0.10f * part.PartEvolutionLevel;
            return boostRadius;
        }
    }

    public override void Start()
    {
        base.Start();

        // Must run before OnStartBoost or OnStopBoost, which both dereference impulseField.
        Init();
    }

    private void Init()
    {
        impulseField = new GameObject("ImpulseField");
        BoostImpulseField field = impulseField.AddComponent<BoostImpulseField>();
        // Radius is read once here, so upgrade levels changed later do not resize the field.
        field.Init(this, Radius);
        // Kept inactive until OnStartBoost, so no trigger callbacks fire while the boost is idle.
        impulseField.SetActive(false);
    }

    /// <summary>
    /// Does nothing by default; subclasses react to objects entering the sphere.
    /// </summary>
    public virtual void OnTriggerObjectInFieldEnter(Collider other)
    {
        
    }

    public virtual void OnTriggerObjectInFieldExit(Collider other)
    {

    }

    public override void OnStartBoost()
    {
        base.OnStartBoost();

        impulseField.SetActive(true);
    }

    public override void OnStopBoost()
    {
        base.OnStopBoost();

        impulseField.SetActive(false);
    }

    public void RemoveImpulseField()
    {
        // The field is created at the scene root, not under the booster, so it outlives the
        // booster unless it is destroyed here.
        if (impulseField != null)
            Destroy(impulseField);
    }

    public float GetFieldRadius()
    {
        return boostRadius;
    }

    public float GetSimulatedRadius(int fusion, int evolution)
    {
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
            return boostRadius + boostRadius * 0.04f * fusion + boostRadius * 0.10f * evolution;

        return boostRadius;
    }
}
