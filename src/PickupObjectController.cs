/*
 * Base behaviour for collectible pickups. Init finds the GameplayController and subscribes to its
 * level restart. It also builds a persistent id for scrap pickups and hides pickups the save data
 * already holds. A glider entering the trigger calls OnPickup. OnPickup plays particles, spins and
 * shrinks the visible container away, records coins and scraps as collected, and tells the glider
 * what it got. OnRestart restores the container, then hides coins and scraps that are saved as
 * collected. Update eases the object's rotation back to its starting pose while it is outside a
 * magnet field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PickupObjectController : MonoBehaviour
{
    public EPickupType pickupType;
    public GameObject containerToHide;
    public float value = 1.0f;

    protected GameplayController gameplayController;
    protected string id = string.Empty;

    /// <summary>
    /// The rotation ease in Update lasts 10 seconds; the hide animation lasts rotationTime, 1
    /// second.
    /// </summary>
    private float animTime = 10.0f;
    private AnimationDriver animationDriver;
    private bool isInMagnetField;
    private Quaternion initRotation;
    private float currentTime;
    private float currentAnimationHidePickupTime;
    float tempRotation;
    Vector3 tempScale;
    private float rotationTime = 1; 

    private bool isPickedUp;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Runs only on restart. A coin is shown or hidden by its saved state, while a scrap is only
    /// ever hidden here.
    /// </summary>
    void CheckPickupIsCollected()
    {
        if (pickupType == EPickupType.Coin)
        {
            // Coins are keyed by object name alone, while scraps below use the scene name plus
            // object name.
            if (SaveGameController.instance.IsCoinPickupCollected(name))
            {
                gameObject.SetActive(false);
            }
            else {
                
                gameObject.SetActive(true);
            }
        }
        else if (pickupType == EPickupType.Scrap)
        {
            if (SaveGameController.instance.IsScrapPickupCollected(id))
            {
                gameObject.SetActive(false);
            }
        }
    }

    protected void Init()
    {
        animationDriver = transform.GetComponentInChildren<AnimationDriver>();
        gameplayController = GameObject.FindWithTag("GameplayController").GetComponent<GameplayController>();
        gameplayController.OnLevelRestarted += OnRestart;
        initRotation = transform.localRotation;
        if (pickupType == EPickupType.Scrap) {
             
            // Prefixing the scene name keeps scraps with the same object name in different levels
            // apart.
            id = SceneManager.GetActiveScene().name + this.gameObject.name;

            if (SaveGameController.instance.IsScrapPickupCollected(id)) {
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isPickedUp)
        {
            return;
        }
        GliderBaseController controller = other.GetComponentInParent<GliderBaseController>();
        if (controller != null)
        {
            OnPickup(controller);
        }
    }

    public virtual void OnPickup(GliderBaseController gliderController)
    {
        isPickedUp = true;

        ParticleSystem particlesToSpawn = transform.GetComponentInChildren<ParticleSystem>();
        if (particlesToSpawn != null)
        {
            particlesToSpawn.Play();
        }
        if (containerToHide != null)
        {
            
            // Scale and z angle are stored before the animation, so OnRestart can restore the
            // scale and the spin starts from the current angle.
            tempScale = containerToHide.transform.localScale;
            tempRotation = containerToHide.transform.eulerAngles.z;
            if (animationDriver)
            {
                animationDriver.OnStopAnimator();
            }
            // Started by name so that OnRestart can stop it with StopCoroutine using the same
            // string.
            StartCoroutine("OnAnimation");     
        }

        // Only coins and scraps are saved here; other types are left to subclasses.
        if (pickupType == EPickupType.Coin)
        {
            SaveGameController.instance.SetCoinPickupCollected(name);
        }
        else if (pickupType == EPickupType.Scrap)
        {
            SaveGameController.instance.SetScrapPickupCollected(id);
        }

        gliderController.OnPickupPicked(pickupType, value, transform.position);
    }

    public virtual void OnRestart()
    {
        // Only a picked-up pickup needs its container and animation restored; an untouched one
        // skips straight to the saved-state check.
        if (isPickedUp)
        {
            StopCoroutine("OnAnimation");
            if (containerToHide != null)
            {
                containerToHide.gameObject.SetActive(true);  
                containerToHide.transform.localScale = tempScale;
            }           
            if (animationDriver != null)
            {
                animationDriver.Reset();
            }
        }
        // Cleared before CheckPickupIsCollected, so a coin or scrap that is still shown can be
        // collected again after the restart.
        isPickedUp = false;

        CheckPickupIsCollected();
    }

    public bool IsPickedUp()
    {
        return isPickedUp;
    }

    public void SetIsInMagnetField(bool value)
    {
        isInMagnetField = value;
        // Leaving a magnet field restarts the 10-second ease back to the initial rotation from
        // zero.
        if (!isInMagnetField)
        {
            currentTime = 0f;
        }
    }
    IEnumerator OnAnimation()
    {
        currentAnimationHidePickupTime = 0f;
        while (currentAnimationHidePickupTime < rotationTime)
        {
            currentAnimationHidePickupTime += Time.deltaTime;

            var t = currentAnimationHidePickupTime / rotationTime;
            // The sine ease starts fast and slows near the end; halfway in time, at 0.5 s, t is
            // about 0.707.
            t = Mathf.Sin(t * Mathf.PI * 0.5f);

            // The container turns two full turns backward; at t 0.707 it has turned about 509
            // degrees and its scale is about 29% of the original.
            var newRotation = Mathf.Lerp(tempRotation, tempRotation - 720.0f, t);
            containerToHide.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, newRotation);

            var newScale = Vector3.Lerp(tempScale, Vector3.zero, t);
            containerToHide.transform.localScale = newScale;

            yield return null;
        }
        // The container is hidden at the end so the shrunken object does not remain in the scene.
        containerToHide.gameObject.SetActive(false);
    }
    void Update()
    {
        if (!isInMagnetField && currentTime < animTime)
        {
            // The Slerp factor grows from 0 to 1 over animTime, so the return speeds up; at 5 s
            // the object moves halfway to the start pose each frame.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, initRotation, currentTime /animTime);
            currentTime +=   Time.deltaTime;
        }
    }
}
