/*
 * A level switch fed by an electric boost: while a boost's field feeds it, the objects linked to it
 * are powered (active), and they fall back when the feed stops.
 */
using UnityEngine;

public class EnvironmentElectricTrigger : MonoBehaviour
{
    public GameObject[] poweredObjects;

    public void ElectricInBoost(float boostPower)
    {
        SetPowered(true);
    }

    public void ElectricOutOfBoost()
    {
        SetPowered(false);
    }

    private void SetPowered(bool powered)
    {
        foreach (GameObject poweredObject in poweredObjects)
            poweredObject.SetActive(powered);
    }
}
