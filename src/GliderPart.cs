/*
 * Holds one glider part's stats and health. These are upgrade-scaled lift, steering, resistance
 * and wear, together with health changes that raise OnHealthChanged and the switch to a loose
 * physics body when health runs out. OnInitPart must be called before damage or wear arrive,
 * because it stores the glider used for particles and destruction and sets the starting health.
 * Fusion and evolution levels come from SaveGameController, looked up by the object's name with
 * "(Clone)" removed. Each level adds 6% (fusion) or 14% (evolution) to lift and steering and takes
 * the same shares off resistance and wear, while durability uses 4% and 10%. The Simulation
 * getters apply these formulas to levels passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class GliderPart : MonoBehaviour
{ 
    [Header("Aero dynamic params for each glider part")]
    public float resistanceBaseFactor;
    public float liftBaseFactor;
    public float thrustFactor;
    public float steeringFactor;
    public float tippingForceFactor;
    public float maxHealth;
    public float wearFactor;

    /// <summary>
    /// Overwritten in OnInitPart when a save entry exists; otherwise it keeps its current value.
    /// </summary>
    [HideInInspector]
    public int fusionLevel = 0;
    [HideInInspector]
    public int evolutionLevel = 0;

    private float airResistanceFactor; //Resistance factor after fusion and evolution
    private float currentLiftFactor; //Lift factor after creating
    private float currentSteeringFactor;
    private float currentHealth; //Durability objects
    private float currentWearFactor;
    private bool isDestroyed;
    private string slot;
    [HideInInspector]
    public string occupiedSlotName;

    private GliderBaseController glider;

    public delegate void OnHealthChangedDelegate(GliderPart part);
    public event OnHealthChangedDelegate OnHealthChanged;

    /// <summary>
    /// Divides by the base maxHealth and clamps to 0..1, so upgraded health above the base still
    /// reads 1. With maxHealth 100 and one evolution level, health starts at 114 and reads 1 until
    /// it drops below 100. After destruction it returns -1, which the cockpit and the health panel
    /// both test.
    /// </summary>
    public float HealthPercent
    {
        get
        {
            if(!isDestroyed)
            {
                return Mathf.Clamp01(currentHealth/ maxHealth);
            }
            else
            {
                return -1f;
            }
        }
    }

    // Health after fusion and evolution: what OnInitPart starts with, and the most healing gives back.
    private float UpgradedMaxHealth
    {
        get
        {
            // maxHealth 100 with fusion 2 and evolution 1 gives 100 + 12 + 14 = 126.
            return maxHealth + (maxHealth * 0.06f * fusionLevel) + (maxHealth * 0.14f * evolutionLevel);
        }
    }

    public float Aerodynamics
    {
        get
        {
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            if (part != null)
            {
                // The reciprocal of the reduced resistance: base 2 with one fusion and one
                // evolution level gives 2 - 0.12 - 0.28 = 1.6, so Aerodynamics is 0.625.
                return ((1f / (resistanceBaseFactor - (resistanceBaseFactor * 0.06f * part.PartFusionLevel) - (resistanceBaseFactor * 0.14f * part.PartEvolutionLevel))));
            }
            else
            {
                return (1f / resistanceBaseFactor);
            }
        }
    }

    public float Lift
    {
        get
        {
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            GliderCockpit cockpit = GetComponentInParent<GliderCockpit>();
            // Lift counts only when the part's right axis is within about 26 degrees of the
            // cockpit's right (dot > 0.9); otherwise it is zero. With no cockpit parent, world
            // right is used instead.
            float upFactor = Vector3.Dot(transform.right, cockpit != null ? cockpit.gameObject.transform.right : Vector3.right);
            float orientationFactor = upFactor > 0.9f ? 1f : 0f;
            if (part != null)
            {
                return orientationFactor * ((liftBaseFactor + (liftBaseFactor * 0.06f * part.PartFusionLevel) + (liftBaseFactor * 0.14f * part.PartEvolutionLevel)));
            }
            else
            {
                return orientationFactor * (liftBaseFactor);
            }
        }
    }

    public float Durability
    {
        get
        {
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            // The base is maxHealth / wearFactor, so 100 / 4 = 25. One fusion level makes it 26,
            // and one evolution level on top makes it 28.5.
            float baseDurability = (maxHealth / wearFactor);
            if (part != null)
            {
                return baseDurability + (baseDurability * 0.04f * part.PartFusionLevel) + (baseDurability * 0.1f * part.PartEvolutionLevel);
            }
            else
            {
                return baseDurability;
            }
        }
    }

    public float Steering
    {
        get
        {
            EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
            GliderCockpit cockpit = GetComponentInParent<GliderCockpit>();
            float upFactor = Vector3.Dot(transform.right, cockpit != null ? cockpit.gameObject.transform.right : Vector3.right);
            // Steering counts when the axes line up (dot > 0.9) and also when dot < 0.1, which
            // covers perpendicular and reversed mounts; only a dot between 0.1 and 0.9 zeroes it.
            float orientationFactor = upFactor > 0.9f || upFactor < 0.1f ? 1f : 0f;
            if (part != null)
            {
                return orientationFactor * ((steeringFactor + (steeringFactor * 0.06f * part.PartFusionLevel) + (steeringFactor * 0.14f * part.PartEvolutionLevel)));
            }
            else
            {
                return orientationFactor * (steeringFactor);
            }
        }
    }

    private void Awake()
    {
        
    }

    //Call from glider controller
    public void OnInitPart(GliderBaseController baseController, string slotToOccupy, Transform newParent = null)
    {
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
        {
            fusionLevel = part.PartFusionLevel;
            evolutionLevel = part.PartEvolutionLevel;
        }

        if(newParent != null)
        {
            transform.parent = newParent;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        glider = baseController;

        isDestroyed = false;

        // Lift and Steering are sampled after any reparenting, so the orientation test sees the
        // final mount; they are not recomputed later.
        currentLiftFactor = Lift;
        currentSteeringFactor = Steering;

        airResistanceFactor = resistanceBaseFactor - (resistanceBaseFactor * 0.06f * fusionLevel)
            - (resistanceBaseFactor * 0.14f * evolutionLevel);
        // Health starts at the upgraded maximum, and listeners that are already subscribed are
        // notified.
        OnChangeHealth(UpgradedMaxHealth);

        // Wear drops by the same shares: wearFactor 10 with one fusion level gives 9.4.
        currentWearFactor = wearFactor - (wearFactor * 0.06f * fusionLevel) - (wearFactor * 0.14f * evolutionLevel);

        // "Right" is checked first, so a name containing both words counts as right and keeps its
        // tipping force. Each call for a "Left" slot negates the stored tipping force again. A
        // null slot leaves occupiedSlotName unchanged.
        if (slotToOccupy != null)
        {
            if (slotToOccupy.Contains("Right"))
            {
                // Mirrors the part away from its parent's side: a parent at positive x gives scale
                // x -1, and one at negative x gives +1. Mathf.Sign(0) is 1, so x 0 also gives -1.
                // This line needs a parent.
                transform.localScale = new Vector3(-1 * Mathf.Sign(transform.parent.localPosition.x), 1, 1);
            }
            else if (slotToOccupy.Contains("Left"))
            {
                tippingForceFactor = tippingForceFactor * -1;
            }
            else
            {
                tippingForceFactor = 0f;
            }
            occupiedSlotName = slotToOccupy;
        }


        // Evolved parts get an overlay made from a copy of this object that keeps only its mesh,
        // with every material slot set to the evolution material. The copy is stretched 1.1 in Y
        // so that it sits just outside the original.
        if (part != null && part.PartEvolutionLevel > 0)
        {
            Material material = Resources.Load("GliderFX/GliderEvoMat1", typeof(Material)) as Material;
            if (material)
            {
                GameObject evolutionMeshObject = Instantiate(gameObject, transform, false);
                DestroyImmediate(evolutionMeshObject.GetComponent<Collider>());
                // The copied collider and GliderPart are removed at once, so the overlay has no
                // collisions and no part logic of its own.
                DestroyImmediate(evolutionMeshObject.GetComponent<GliderPart>());
                // Deleting from the last child down keeps the remaining indices valid while
                // children are removed.
                for (int i = evolutionMeshObject.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(evolutionMeshObject.transform.GetChild(i).gameObject);
                }

                Material[] materials = new Material[evolutionMeshObject.GetComponent<MeshRenderer>().materials.Length];
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = material;
                }
                evolutionMeshObject.GetComponent<MeshRenderer>().materials = materials;
                evolutionMeshObject.transform.localScale = new Vector3(1f, 1.1f, 1f);
            }
        }
    }

    //Event when part was collide 
    public void OnPartCollided(float collisionForce, Vector3 collisionNormal, CollisionType collisionType = CollisionType.Simple)
    {
        // Only a live part takes damage. Health can go below zero here, and destruction is checked
        // after the particles are shown.
        if (!isDestroyed)
        {
            //Vector for launch particles - if the part is flying, then the glider
            Vector3 particlesOffsetVector = Vector3.zero;

            //Durability objects
            OnChangeHealth(currentHealth - collisionForce);



            if (collisionType == CollisionType.Simple)
            {
                glider.GetParticlePool().ShowParticles(ParticlesType.Hit, transform, Vector3.zero, 0f);
            }
            else if (collisionType == CollisionType.Fire)
            {
                // Parts that give lift shift the fire and smoke 1.5 units along -X; the smoke call
                // passes 0.5 where the fire call passes 0.
                if (Lift > 0)
                {
                    particlesOffsetVector = new Vector3(-1.5f, 0, 0);
                }
                glider.GetParticlePool().ShowParticles(ParticlesType.Fire, transform, particlesOffsetVector, 0f);
                glider.GetParticlePool().ShowParticles(ParticlesType.Smoke, transform, particlesOffsetVector, 0.5f);
            }
            else if (collisionType == CollisionType.Water)
            {
                if (Lift > 0)
                {
                    particlesOffsetVector = new Vector3(-1.5f, 0, 0);
                }
                glider.GetParticlePool().ShowParticles(ParticlesType.Wet, transform, Vector3.zero, 0f);
            }

            if (currentHealth <= 0)
            {
                OnPartDestroyed(collisionForce, collisionNormal);
            }
        }

    }

    //Called from parent object when gliger speed set
    public void OnUpdateGliderParams(float currentGliderSpeed)
    {
        if(!isDestroyed)
        {
            // Wear per call is currentWearFactor*0.05*deltaTime; at 9.4 that comes to about 0.47
            // health per second when called every frame.
            OnChangeHealth(currentHealth - (currentWearFactor * 0.05f * Time.deltaTime));
            if (currentHealth <= 0)
            {
                // Wear destruction pushes the part outward from the glider's centre with a force
                // of speed*0.05 and plays a sound, which the collision path does not do.
                OnPartDestroyed(currentGliderSpeed * 0.05f, transform.position - glider.transform.position);
                SoundManager.instance.PlayPartDestroyed(transform.position);
            }
        }
    }

    /// <summary>
    /// Every health change goes through here so that listeners such as the health panel see it; no
    /// clamping is done.
    /// </summary>
    private void OnChangeHealth(float newHealth)
    {
        currentHealth = newHealth;
        if(OnHealthChanged != null)
        {
            OnHealthChanged(this);
        }
    }

    public void AddMoreHealth(float value)
    {
        // Healing is clamped to 0..UpgradedMaxHealth, so a negative value can lower health but
        // never triggers destruction.
        OnChangeHealth(Mathf.Clamp(currentHealth + value, 0f, UpgradedMaxHealth));
    }

    /// <summary>
    /// Turns the part into free debris: it is unparented, given a gravity Rigidbody with drag 0.2
    /// and thrown along the collision normal. Health is then set to -1 and the glider is told.
    /// </summary>
    public void OnPartDestroyed(float collisionForce, Vector3 collisionNormal)
    {
        isDestroyed = true;

        // The hit particles are placed at the parent before the part is detached, so they appear
        // at the mount point.
        glider.GetParticlePool().ShowParticles(ParticlesType.Hit, transform.parent, Vector3.zero, 0f);
        transform.parent = null;


        Rigidbody r = gameObject.AddComponent<Rigidbody>();
        r.useGravity = true;
        r.drag = 0.2f;
        gameObject.layer = 1;
        // With force 10 the impulse is 4 along the normal and the torque 11.
        r.AddForce(collisionNormal * collisionForce * 0.4f, ForceMode.Impulse);
        r.AddTorque(collisionNormal * collisionForce * 1.1f, ForceMode.Impulse);



        OnChangeHealth(-1f);
        glider.OnPartDestroyed(this, collisionForce, collisionNormal);
    }

    public float GetCurrentAirResistanceFactor()
    {
        return airResistanceFactor; 
    }
    public float GetCurrentLiftFactor()
    {
        return currentLiftFactor;
    }

    public float GetCurrentThrustFactor()
    {
        return thrustFactor;
    }

    public float GetSteeringBaseFactor()
    {
        return steeringFactor;
    }

    public float GetCurrentSteeringFactor()
    {
        return currentSteeringFactor;
    }

    public float GetCurrentTippingForceFactor()
    {
        return tippingForceFactor;
    }

    public bool GetIsDestroyed()
    {
        return isDestroyed; 
    }

    public float GetResistanceBaseFactor()
    {
        return resistanceBaseFactor;
    }

    public float GetAerodynamicsBaseFactor()
    {
        return (1f / resistanceBaseFactor);
    }

    public float GetLiftBaseFactor()
    {
        return liftBaseFactor;
    }

    public float GetDurabilityBaseFactor()
    {
        return (maxHealth / wearFactor);
    }

    public string GetSlot()
    {
        return occupiedSlotName;
    }

    /// <summary>
    /// The levels come in as arguments for previews. The save entry only decides whether upgrades
    /// apply at all; without it the base value is returned whatever levels are passed.
    /// </summary>
    public float GetSimulationAerodynamics(int fusionLevel, int evolution)
    {
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
        {
            return ((1f / (resistanceBaseFactor - (resistanceBaseFactor * 0.06f * fusionLevel) - (resistanceBaseFactor * 0.14f * evolution))));
        }
        else
        {
            return (1f / resistanceBaseFactor);
        }
    }

    public float GetSimulationLiftForce(int fusionLevel, int evolution)
    {
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
        {
            return ((liftBaseFactor + (liftBaseFactor * 0.06f * fusionLevel) + (liftBaseFactor * 0.14f * evolution)));
        }
        else
        {
            return (liftBaseFactor);
        }
    }

    public float GetSimulationDurability(int fusionLevel, int evolution)
    {
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        float baseDurability = (maxHealth / wearFactor);
        if (part != null)
        {
            return baseDurability + (baseDurability * 0.04f * fusionLevel) + (baseDurability * 0.1f * evolution);
        }
        else
        {
            return baseDurability;
        }
    }

    public float GetSimulationSteering(int fusionLevel, int evolution)
    {
        EquipmentPart part = SaveGameController.instance.GetEquipmentPart(name.Replace("(Clone)", string.Empty));
        if (part != null)
        {
            return ((steeringFactor + (steeringFactor * 0.06f * fusionLevel) + (steeringFactor * 0.14f * evolution)));
        }
        else
        {
            return (steeringFactor);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        ContactPoint contact = collision.contacts[0];
        float offsetX = Vector3.Dot(transform.forward, contact.normal);
        // Impact is the speed of this object's own Rigidbody, which OnPartDestroyed adds, weighted
        // by how squarely the first contact normal meets the part's forward axis.
        float impactForce = Mathf.Abs(offsetX) * GetComponent<Rigidbody>().velocity.magnitude; //Force when parts hit the ground
        if(impactForce > 2)
        {
            // Volume maps impact from -3..45 onto 0..1, so the threshold impact of 2 plays at
            // about 0.1 and anything from 45 up plays at full volume.
            SoundManager.instance.PlayCrash(contact.thisCollider.transform.position, Mathf.InverseLerp(-3, 45, (impactForce)));
        }
    }
}
