/*
 * Keeps two prebuilt instances of each effect type (fire, smoke, hit, water, wet) and replays
 * whichever one is idle, instead of creating new ones. ShowParticles asks SetupParticles for a
 * free instance, then either attaches it to a parent transform or moves it to a world position
 * before playing it. When both instances of a type are still emitting, the request is silently
 * dropped.
 */
using UnityEngine;

public class ParticlesPool : MonoBehaviour
{
    public ParticleSystem fireParticles;
    public ParticleSystem fireParticles2;
    public ParticleSystem smokeParticles;
    public ParticleSystem smokeParticles2;
    public ParticleSystem hitParticles;
    public ParticleSystem hitParticles2;
    public ParticleSystem waterParticles;
    public ParticleSystem waterParticles2;
    public ParticleSystem wetParticles;
    public ParticleSystem wetParticles2;

    ParticleSystem.MainModule particleMainModule;

    /// <summary>
    /// The instance is reparented, so it follows the parent afterwards; its local position becomes
    /// the offset and its local rotation is reset.
    /// </summary>
    public void ShowParticles(ParticlesType type, Transform parent, Vector3 positionOffset=default, float delay=0f)
    {
        ParticleSystem p = SetupParticles(type);
        if(p != null)
        {
            particleMainModule = p.main;
            // The delay is written on every call, because a reused instance still holds the delay
            // from its previous play.
            p.startDelay = delay;
            p.transform.parent = parent;
            p.transform.localPosition = Vector3.zero+ positionOffset;
            p.transform.localRotation = Quaternion.identity;
            p.Play();
        }
        
    }

    /// <summary>
    /// Only the world position changes here; the instance keeps whatever parent and rotation its
    /// last use left it with.
    /// </summary>
    public void ShowParticles(ParticlesType type, Vector3 position, float delay = 0f)
    {
        ParticleSystem p = SetupParticles(type);
        if (p != null)
        {
            particleMainModule = p.main;
            p.startDelay = delay;
            p.transform.position = position;
            p.Play();
        }
    }

    /// <summary>
    /// Returns the first instance of the type whose isEmitting is false, falling back to the second
    /// one. It returns null when both are busy or the type matches no branch, and callers then skip
    /// playing.
    /// </summary>
    ParticleSystem SetupParticles(ParticlesType type)
    {
        ParticleSystem particles = null;

        if (type == ParticlesType.Smoke)
        {
            Debug.Log("smoke particles");
            if (!smokeParticles.isEmitting)
            {
                particles = smokeParticles;
            }
            else if (!smokeParticles2.isEmitting)
            {
                particles = smokeParticles2;
            }
        }
        else if (type == ParticlesType.Hit)
        {
            if (!hitParticles.isEmitting)
            {
                particles = hitParticles;
            }
            else if (!hitParticles2.isEmitting)
            {
                particles = hitParticles2;
            }
        }
        else if (type == ParticlesType.Fire)
        {
            if (!fireParticles.isEmitting)
            {
                particles = fireParticles;
            }
            else if (!fireParticles2.isEmitting)
            {
                particles = fireParticles2;
            }
        }
        else if (type == ParticlesType.Water)
        {
            if (!waterParticles.isEmitting)
            {
                particles = waterParticles;
            }
            else if (!waterParticles2.isEmitting)
            {
                particles = waterParticles2;
            }
        }
        else if (type == ParticlesType.Wet)
        {
            if (!wetParticles.isEmitting)
            {
                particles = wetParticles;
            }
            else if (!wetParticles2.isEmitting)
            {
                particles = wetParticles2;
            }
        }

        return particles;
    }

    /// <summary>
    /// Destroys the listed ParticleSystem components themselves, not their GameObjects.
    /// </summary>
    public void Clean()
    {
        Destroy(fireParticles);
        Destroy(fireParticles2);
        Destroy(smokeParticles);
        Destroy(smokeParticles2);
        Destroy(hitParticles);
        Destroy(hitParticles2);
        Destroy(waterParticles);
        Destroy(waterParticles2);
        Destroy(wetParticles);
        Destroy(wetParticles2);
    }



}
