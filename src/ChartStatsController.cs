/*
 * One stat bar drawn by three filled Images, each value shown as its share of the chart's max:
 * baseFill the part's base value, currentFill its value with fusion and evolution, and
 * simulationFill the value an upgrade would give. ShowUpgradeAnimation grows the current bar to
 * the simulated one after the upgrade is bought.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChartStatsController : MonoBehaviour
{
    public Image baseFill;
    public Image currentFill;
    public Image simulationFill;
    public float animationTime = 0.5f;

    private Coroutine fillCoroutine;

    public void SetNormalDataAndAnimate(float maxValue, float value)
    {
        baseFill.fillAmount = 0f;
        simulationFill.fillAmount = 0f;
        currentFill.fillAmount = 0f;
        AnimateCurrentFill(value / maxValue);
    }

    public void SetData(float maxValue, float baseValue, float currentValue)
    {
        StopFillAnimation();
        baseFill.fillAmount = baseValue / maxValue;
        currentFill.fillAmount = currentValue / maxValue;
    }

    public void SetSimulation(float maxValue, float simulatedValue)
    {
        simulationFill.fillAmount = simulatedValue / maxValue;
    }

    public void CleanSimulation()
    {
        simulationFill.fillAmount = 0f;
    }

    public void ShowUpgradeAnimation()
    {
        AnimateCurrentFill(simulationFill.fillAmount);
    }

    private void AnimateCurrentFill(float target)
    {
        StopFillAnimation();
        fillCoroutine = StartCoroutine(OnFillAnimation(currentFill.fillAmount, target));
    }

    private void StopFillAnimation()
    {
        if (fillCoroutine != null)
        {
            StopCoroutine(fillCoroutine);
            fillCoroutine = null;
        }
    }

    private IEnumerator OnFillAnimation(float from, float to)
    {
        float time = 0f;
        while (time < animationTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Sin(Mathf.Clamp01(time / animationTime) * Mathf.PI * 0.5f);
            currentFill.fillAmount = Mathf.Lerp(from, to, t);
            yield return null;
        }
        currentFill.fillAmount = to;
        fillCoroutine = null;
    }
}
