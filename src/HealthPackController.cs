/*
 * Health pack pickup that runs the shared pickup setup and collection behaviour unchanged.
 */
using UnityEngine;

public class HealthPackController : PickupObjectController
{
    void Awake()
    {
        Init();
    }

    override public void OnPickup(GliderBaseController gliderController)
    {
        base.OnPickup(gliderController);
    }
}
