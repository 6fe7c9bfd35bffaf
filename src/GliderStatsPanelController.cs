/*
 * Fills four stat charts for the selected glider: aerodynamics, lift, durability and steering. The
 * values are summed from the cockpit and every GliderPart beneath it and drawn against maxima from
 * the part-statistics config. RefreshStats delays the redraw by 0.02 s through a coroutine. The
 * panel is made fully transparent when there is no cockpit or the cockpit has no parts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GliderStatsPanelController : MonoBehaviour
{
    public RectTransform statsList;
    public MainMenuController mainMenuController;
    private ChartStatsController[] statCharts;

    private void Awake()
    {
        OnInitPanel();
    }

    private void OnInitPanel()
    {
        // Assumes the first four children of statsList each contain a ChartStatsController, in the
        // order aerodynamics, lift, durability, steering.
        statCharts = new ChartStatsController[4];
        for (int i = 0; i < statCharts.Length; i++)
        {
            statCharts[i] = statsList.GetChild(i).GetComponentInChildren<ChartStatsController>();
        }
        mainMenuController.OnSetGliderStatsPanelController(this);
    }

    public void RefreshStats(GameObject currentGliderCockpit)
    {
        if (currentGliderCockpit != null)
        {
            // Unity cannot start a coroutine on an inactive object, so the method returns early
            // and the charts keep their old values until the next call.
            if (!gameObject.activeInHierarchy) return;
            StartCoroutine(WaitForStatsRefresh(currentGliderCockpit));
        }else
        {
            GetComponent<CanvasGroup>().alpha = 0f;
        }
    }

    private IEnumerator WaitForStatsRefresh(GameObject currentGliderCockpit)
    {
        yield return new WaitForSeconds(0.02f);
        OnRefreshStats(currentGliderCockpit);
    }

    public void OnRefreshStats(GameObject currentGliderCockpit)
    {
        float totalResistance = 0f;
        float totalLift = 0f;
        float totalSteering = 0f;
        float totalDurability = 0f;

        GliderCockpit thisCockpit = currentGliderCockpit.GetComponent<GliderCockpit>();
        totalResistance += thisCockpit.resistanceFactor;
        totalLift += thisCockpit.liftFactor;

        GliderPart[] gliderParts = currentGliderCockpit.GetComponentsInChildren<GliderPart>();
        // A cockpit with no parts hides the whole panel, even though its own resistance and lift
        // were already added.
        if (gliderParts.Length == 0)
        {
            GetComponent<CanvasGroup>().alpha = 0;
            return;
        }
        else
        {
            GetComponent<CanvasGroup>().alpha = 1;
        }

        for (int i = 0; i < gliderParts.Length; i++)
        {
            totalResistance += gliderParts[i].GetCurrentAirResistanceFactor();

            totalLift += gliderParts[i].Lift;
            totalSteering += gliderParts[i].Steering;
            totalDurability += gliderParts[i].Durability;
        }

        // Aerodynamics is drawn as the config maximum minus the total resistance, so lower
        // resistance fills the chart further: a maximum of 10 with resistance 3 shows 7 out of 10.
        // The lift and durability maxima are scaled by 6 and steering by 4.
        statCharts[0].SetNormalDataAndAnimate(XMLGameConfigReader.GetPartStatistics()["aerodynamics"], XMLGameConfigReader.GetPartStatistics()["aerodynamics"] - totalResistance);
        statCharts[1].SetNormalDataAndAnimate(XMLGameConfigReader.GetPartStatistics()["liftForce"] * 6f, totalLift);
        statCharts[2].SetNormalDataAndAnimate(XMLGameConfigReader.GetPartStatistics()["durability"] * 6f, totalDurability);
        statCharts[3].SetNormalDataAndAnimate(XMLGameConfigReader.GetPartStatistics()["steering"] * 4f, totalSteering);
    }
}
