/*
 * Shows one fill indicator per occupied glider slot and updates it from each part's
 * OnHealthChanged event. Awake registers with the GameplayMainCanvas on the parent and creates the
 * slot map. OnInitHealthPanel hides every slot icon under CockpitSymbol/Slots, then shows and
 * subscribes only the slots the given parts occupy. OnRestart empties the map so that the next
 * init can add the same slot names again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthPanelCanvasController : MonoBehaviour
{
    public Gradient healthGradient;

    public UIScaleAnimator cockpitScaleAnimator;

    private GameplayMainCanvas gameplayMainCanvas;
    private Dictionary<string, Image> partHealthIndicators;

    void Awake()
    {
        gameplayMainCanvas = transform.parent.GetComponent<GameplayMainCanvas>();
        gameplayMainCanvas.OnSetHealthPanelCanvasControllerReference(this);
        partHealthIndicators = new Dictionary<string, Image>();
    }

    void Update()
    {
       
    }

    private void OnGliderPartHealthChanged(GliderPart part)
    {
        if (part.HealthPercent > 0)
        {
            // The fill shows damage taken, so health 0.75 fills 0.25. A health of zero or -1
            // (destroyed) hides the indicator's parent instead.
            partHealthIndicators[part.occupiedSlotName].fillAmount = 1f - part.HealthPercent;
        }   
        else
        {
            partHealthIndicators[part.occupiedSlotName].transform.parent.gameObject.SetActive(false);
        }
    }

    public void OnInitHealthPanel(List<GliderPart> gliderInitParts)
    {
        Transform root = transform.Find("CockpitSymbol/Slots");

        //Set all gray part health panel
        for (int i = 0; i < root.childCount; i++)
        {
            root.GetChild(i).gameObject.SetActive(false);
        }

        //Set all gliders initial part health
        for(int i=0; i < gliderInitParts.Count; i++)
        {
            gliderInitParts[i].OnHealthChanged += OnGliderPartHealthChanged;
            // Add throws on a repeated slot name. Each slot needs a child named after
            // occupiedSlotName whose first child holds the Image.
            partHealthIndicators.Add(gliderInitParts[i].occupiedSlotName, root.transform.Find(gliderInitParts[i].occupiedSlotName).GetChild(0).GetComponent<Image>());
            partHealthIndicators[gliderInitParts[i].occupiedSlotName].transform.parent.gameObject.SetActive(true);
        }
    }


    public void ShowAnimationHealthCollected()
    {
        cockpitScaleAnimator.StartAnimation();
    }

    public void OnRestart()
    {
        // Only the map is cleared; handlers already added to parts stay subscribed.
        partHealthIndicators.Clear();
    }
}
