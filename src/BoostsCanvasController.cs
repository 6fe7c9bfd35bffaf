/*
 * Binds the on-screen boost buttons to the glider's boosters. Awake registers with the parent
 * GameplayMainCanvas. OnInitBoostCanvas shows one button per boost type, places it in the next
 * free slot and subscribes to fuel events. Presses, releases and keys 1 to 6 are converted from
 * names to BoostType values and forwarded to GameplayMainCanvas to start or stop the boost. Fuel
 * changes update the button's fill image, an empty tank forwards a stop, and OnRestart hides all
 * children and forgets the indicators.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BoostsCanvasController : MonoBehaviour
{
    /// <summary>
    /// One fill Image per boost type whose button is shown; the count also gives the next free slot
    /// index.
    /// </summary>
    private Dictionary<BoostType, Image> boostFuelIndicators;

    private GameplayMainCanvas gameplayMainCanvas;

    private List<BoostBaseController> boostControllers;

    private void Awake()
    {
        // The parent object must carry GameplayMainCanvas, or Awake throws.
        gameplayMainCanvas = transform.parent.GetComponent<GameplayMainCanvas>();
        gameplayMainCanvas.OnSetBoostCanvasControllerReference(this);

        boostFuelIndicators = new Dictionary<BoostType, Image>();
    }

    public void OnBoostPointerDown(GameObject boostButton)
    {
        // The button is matched by its GameObject name, which must equal a BoostType name such as
        // "WaterBoost".
        OnBoostPointerDown(boostButton.name);
    }

    private void OnBoostPointerDown(string boostType) //Called when boost button is clicked
    {
        // Names that match none of the listed types are ignored.
        if (boostType.Equals(BoostType.SpeedBoost.ToString()))
        {
            OnStartBoost(BoostType.SpeedBoost);
        }
        else if (boostType.Equals(BoostType.MagnetBoost.ToString()))
        {
            OnStartBoost(BoostType.MagnetBoost);
        }
        else if (boostType.Equals(BoostType.WindBoost.ToString()))
        {
            OnStartBoost(BoostType.WindBoost);
        }
        else if (boostType.Equals(BoostType.FireBoost.ToString()))
        {
            OnStartBoost(BoostType.FireBoost);
        }
        else if (boostType.Equals(BoostType.ElectricBoost.ToString()))
        {
            OnStartBoost(BoostType.ElectricBoost);
        }
        else if (boostType.Equals(BoostType.WaterBoost.ToString()))
        {
            OnStartBoost(BoostType.WaterBoost);
        }
    }

    public void OnBoostPointerUp(GameObject boostButton)
    {
        OnBoostPointerUp(boostButton.name);
    }

    private void OnBoostPointerUp(string boostType)
    {
        if (boostType.Equals(BoostType.SpeedBoost.ToString()))
        {
            OnStopBoost(BoostType.SpeedBoost);
        }
        else if (boostType.Equals(BoostType.MagnetBoost.ToString()))
        {
            OnStopBoost(BoostType.MagnetBoost);
        }
        else if (boostType.Equals(BoostType.WindBoost.ToString()))
        {
            OnStopBoost(BoostType.WindBoost);
        }
        else if (boostType.Equals(BoostType.FireBoost.ToString()))
        {
            OnStopBoost(BoostType.FireBoost);
        }
        else if (boostType.Equals(BoostType.ElectricBoost.ToString()))
        {
            OnStopBoost(BoostType.ElectricBoost);
        }
        else if (boostType.Equals(BoostType.WaterBoost.ToString()))
        {
            OnStopBoost(BoostType.WaterBoost);
        }
    }

    private void OnStartBoost(BoostType boost)
    {
        gameplayMainCanvas.OnStartBooster(boost);
    }

    private void OnStopBoost(BoostType boost) //Called when boost button is released 
    {
        gameplayMainCanvas.OnStopBooster(boost);
    }

    private void OnBoostChange(BoostBaseController boostController) //Called when the fuel amount is changed
    {
        // The fill runs from 1 at starting fuel down to 0 when empty; for example, 2.5 of 10 shows
        // a quarter.
        boostFuelIndicators[boostController.boostType].fillAmount = boostController.GetBoostFuelNormalized();
    }

    private void OnBoostFuelEmpty(BoostBaseController boostController) //Called when the fuel amount reach 0
    {
        // Stops through the gameplay canvas, the same path as releasing the button.
        OnStopBoost(boostController.boostType);
    }

    private void Update()
    {
        // Keys 1 to 6 drive the same press and release paths as the six buttons.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            OnBoostPointerDown(BoostType.SpeedBoost.ToString());
        }
        else if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            OnBoostPointerUp(BoostType.SpeedBoost.ToString());
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            OnBoostPointerDown(BoostType.MagnetBoost.ToString());
        }
        else if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            OnBoostPointerUp(BoostType.MagnetBoost.ToString());
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            OnBoostPointerDown(BoostType.WindBoost.ToString());
        }
        else if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            OnBoostPointerUp(BoostType.WindBoost.ToString());
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            OnBoostPointerDown(BoostType.FireBoost.ToString());
        }
        else if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            OnBoostPointerUp(BoostType.FireBoost.ToString());
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            OnBoostPointerDown(BoostType.ElectricBoost.ToString());
        }
        else if (Input.GetKeyUp(KeyCode.Alpha5))
        {
            OnBoostPointerUp(BoostType.ElectricBoost.ToString());
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            OnBoostPointerDown(BoostType.WaterBoost.ToString());
        }
        else if (Input.GetKeyUp(KeyCode.Alpha6))
        {
            OnBoostPointerUp(BoostType.WaterBoost.ToString());
        }
    }

    public void OnInitBoostCanvas(List<BoostBaseController> gliderBoostParts)
    {
        for (int i = 0; i < gliderBoostParts.Count; i++)
        {
            // Buttons are direct children named after each BoostType; children named "Slot0",
            // "Slot1" and so on mark their positions.
            Transform boostButton = transform.Find(gliderBoostParts[i].boostType.ToString());

            // A second part of a type already shown gets no button and no gauge subscription.
            if (boostButton != null && !boostFuelIndicators.ContainsKey(gliderBoostParts[i].boostType))
            {
                boostButton.gameObject.SetActive(true);
                // Slots fill in order: the first shown type goes to "Slot0", the second to
                // "Slot1".
                boostButton.position = transform.Find("Slot" + boostFuelIndicators.Count).position;
                // The fill image is taken from the button's first child.
                boostFuelIndicators.Add(gliderBoostParts[i].boostType, boostButton.GetChild(0).GetComponent<Image>());

                gliderBoostParts[i].OnBoostChanged += OnBoostChange;
            }

            // Every part gets the empty handler, including repeats of a type.
            gliderBoostParts[i].OnBoostFuelEmpty += OnBoostFuelEmpty;
        }
    }

    public void ShowAnimationRefillFuel(BoostType boost){
        
        // Finds the animator on the indicator itself or on an ancestor such as its button.
        boostFuelIndicators[boost].gameObject.GetComponentInParent<UIScaleAnimator>().StartAnimation();
    }

    public void OnRestart()
    {
        // Hides every direct child, slot markers included. Clearing the dictionary makes the next
        // OnInitBoostCanvas start again at Slot0.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        boostFuelIndicators.Clear();
    }
}
