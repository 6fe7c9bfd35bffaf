/*
 * Shows the visual radius effect for the area boosters. SetGliderPositionAndRotation snaps the
 * position and stores a target rotation that Update eases toward. EnableBoostEffect activates a
 * type's effect and grows it from zero to the radius; DisableBoostEffect shrinks it and
 * deactivates it at the end. Each effect keeps its own coroutine handle, so a new fade stops the
 * previous one for that effect instead of both writing the scale.
 */
using UnityEngine;
using System.Collections;

public class BoostRadiusFXController : MonoBehaviour 
{
    public GameObject effectFire;
    public GameObject effectMagnet;
    public GameObject effectWind;
    public GameObject effectElectric;
    public GameObject effectWater;

    /// <summary>
    /// One handle per effect, holding whichever fade last started for it.
    /// </summary>
    IEnumerator magnetCoroutine;
    IEnumerator fireCoroutine;
    IEnumerator windCoroutine;
    IEnumerator electricCoroutine;
    IEnumerator waterCoroutine;

    Quaternion gliderRotation;

    void Start() 
    {

	}

    void Update()
    {
        // Moves a small fraction of the remaining angle each frame (0.5 × deltaTime, about 0.8% at
        // 60 fps), so the effect lags behind the glider's rotation.
        transform.rotation = Quaternion.Slerp(transform.rotation, gliderRotation, 0.5f * Time.deltaTime);
    }

    public void SetGliderPositionAndRotation(Transform gliderTransform)
    {
        gliderRotation = gliderTransform.rotation;
        // Position is copied only at call time, so it follows the glider only as often as this
        // method is called.
        transform.position = gliderTransform.position;
    }

    /// <summary>
    /// Types with no effect here, such as SpeedBoost, only log a message.
    /// </summary>
    public void EnableBoostEffect(BoostType type, float radius)
    {
        if (type == BoostType.FireBoost)
        {
            effectFire.SetActive(true);
            // Stopping the running fade keeps an earlier fade-out from deactivating the effect
            // after it has been re-enabled.
            if (fireCoroutine != null)
                StopCoroutine(fireCoroutine);
            fireCoroutine = FadeIn(effectFire, radius);
            StartCoroutine(fireCoroutine);
        }
        else if (type == BoostType.MagnetBoost)
        {
            effectMagnet.SetActive(true);
            if (magnetCoroutine != null)
                StopCoroutine(magnetCoroutine);
            magnetCoroutine = FadeIn(effectMagnet, radius);
            StartCoroutine(magnetCoroutine);
        }
        else if (type == BoostType.WindBoost)
        {
            effectWind.SetActive(true);
            if (windCoroutine != null)
                StopCoroutine(windCoroutine);
            windCoroutine = FadeIn(effectWind, radius);
            StartCoroutine(windCoroutine);
        }
        else if (type == BoostType.ElectricBoost)
        {
            effectElectric.SetActive(true);
            if (electricCoroutine != null)
                StopCoroutine(electricCoroutine);
            electricCoroutine = FadeIn(effectElectric, radius);
            StartCoroutine(electricCoroutine);
        }
        else if (type == BoostType.WaterBoost)
        {
            effectWater.SetActive(true);
            if (waterCoroutine != null)
                StopCoroutine(waterCoroutine);
            waterCoroutine = FadeIn(effectWater, radius);
            StartCoroutine(waterCoroutine);
        }
        else {
            Debug.Log("no effect");
        }
    }

    public void DisableBoostEffect(BoostType type)
    {
        if (type == BoostType.FireBoost)
        {
            if (fireCoroutine != null)
                StopCoroutine(fireCoroutine);
            // The object stays active during the shrink; FadeOut deactivates it when done.
            fireCoroutine = FadeOut(effectFire);
            StartCoroutine(fireCoroutine);

        }
        else if (type == BoostType.MagnetBoost)
        {
            if (magnetCoroutine != null)
                StopCoroutine(magnetCoroutine);
            magnetCoroutine = FadeOut(effectMagnet);
            StartCoroutine(magnetCoroutine);
        }
        else if (type == BoostType.WindBoost)
        {
            if (windCoroutine != null)
                StopCoroutine(windCoroutine);
            windCoroutine = FadeOut(effectWind);
            StartCoroutine(windCoroutine);
        }
        else if (type == BoostType.ElectricBoost)
        {
            if (electricCoroutine != null)
                StopCoroutine(electricCoroutine);
            electricCoroutine = FadeOut(effectElectric);
            StartCoroutine(electricCoroutine);
        }
        else if (type == BoostType.WaterBoost)
        {
            if (waterCoroutine != null)
                StopCoroutine(waterCoroutine);
            waterCoroutine = FadeOut(effectWater);
            StartCoroutine(waterCoroutine);
        }
        else {
            Debug.Log("no effect");
        }
    }

    IEnumerator FadeIn(GameObject effect, float radiusDest)
    {
        float currentTime = 0f;
        float animationTime = 1.5f;

        // Always starts from zero, even if the effect is already partly shown.
        Vector3 startScale = new Vector3(0, 0, 0);
        Vector3 destScale = new Vector3(radiusDest, radiusDest, radiusDest);

        while (currentTime < animationTime)
        {
            currentTime += Time.deltaTime;
            // Over the 1.5 s run, a radius of 4 gives scale 2 after 0.75 s; the last frame's ratio
            // may pass 1, and Vector3.Lerp clamps it, so the scale ends exactly at the radius.
            Vector3 calcScale = Vector3.Lerp(startScale, destScale, currentTime / animationTime);
            effect.transform.localScale = calcScale;
            yield return null;
        }

    }

    IEnumerator FadeOut(GameObject effect)
    {
        float currentTime = 0f;
        float animationTime = 0.3f;
        
        // Starts from the current x scale, so a fade-out that interrupts a grow shrinks from
        // wherever the grow reached.
        float currentRadius = effect.transform.localScale.x;

        while (currentTime < animationTime)
        {
            currentTime += Time.deltaTime;
            // Each frame lerps from the already reduced value, so the shrink is faster than
            // linear; once the ratio reaches 1 the result is exactly 0.
            currentRadius = Mathf.Lerp(currentRadius, 0f, currentTime / animationTime );
            effect.transform.localScale = new Vector3(currentRadius, currentRadius, currentRadius);
            yield return null;
        }

        // Only reached if a newer fade has not stopped this coroutine.
        effect.SetActive(false);
    }
}
