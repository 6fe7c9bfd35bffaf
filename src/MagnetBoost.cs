/*
 * Implements the magnet area boost. Pickups not yet collected that enter the field are flagged and
 * tracked. On each physics step while the boost works, they are pulled toward the booster and
 * turned to face along the line from it. Leaving the field or stopping the boost clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;


public class MagnetBoost : BoostImpulsableController
{
    private List<PickupObjectController> pickups = new List<PickupObjectController>();

    public override void OnTriggerObjectInFieldEnter(Collider other)
    {
        PickupObjectController po = other.GetComponent<PickupObjectController>();

        // Pickups that are already collected are not pulled.
        if (po != null && !po.IsPickedUp())
        {
            po.SetIsInMagnetField(true);
            pickups.Add(po);
        }
    }

    public override void OnTriggerObjectInFieldExit(Collider other)
    {
        PickupObjectController po = other.GetComponent<PickupObjectController>();

        // Clears the flag even for pickups that were never added.
        if (po != null)
        {
            po.SetIsInMagnetField(false);
            pickups.Remove(po);
        }
    }

    private void FixedUpdate()
    {
        if (isBoostWorking)
        {
            foreach (PickupObjectController po in pickups)
            {
                Transform tr = po.gameObject.transform;

                Vector3 dirVector = tr.position - transform.position;
                float dist = dirVector.magnitude;

                // Closer pickups move faster: with boostRadius 10, the factor is 1 at distance 5
                // and 0.5 at the edge, distance 10.
                float dropOffFactor = (boostRadius / dist) * 0.5f;

                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
                float step = dropOffFactor * boostPower * Time.deltaTime;

                // MoveTowards never overshoots the booster's position.
                tr.position = Vector3.MoveTowards(tr.position, transform.position, step);

                // LookRotation needs a non-zero direction, which a pickup exactly at the booster's
                // position would not give.
                if (dirVector.normalized != Vector3.zero)
                    tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(dirVector.normalized), (dropOffFactor * 2f) * Time.deltaTime);
            }
        }
        
    }

    public override void OnStopBoost()
    {
        base.OnStopBoost();

        foreach (PickupObjectController po in pickups)
        {
            if (po != null)
            {
                po.SetIsInMagnetField(false);
            }
        }
        pickups.Clear();
    }
}
