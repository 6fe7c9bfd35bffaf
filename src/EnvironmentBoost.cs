/*
 * A level wind source. While a wind boost drives it (OnChangeState), it pushes every glider whose
 * cockpit is inside its trigger along its forward direction with the boost's power.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentBoost : MonoBehaviour
{
    private bool isDriven;
    private float power;
    private List<Rigidbody> gliders = new List<Rigidbody>();

    public void OnChangeState(bool driven, float boostPower)
    {
        isDriven = driven;
        power = boostPower;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<GliderCockpit>() != null)
        {
            GliderBaseController glider = other.GetComponentInParent<GliderBaseController>();
            if (glider != null)
                gliders.Add(glider.GetComponent<Rigidbody>());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<GliderCockpit>() != null)
        {
            GliderBaseController glider = other.GetComponentInParent<GliderBaseController>();
            if (glider != null)
                gliders.Remove(glider.GetComponent<Rigidbody>());
        }
    }

    private void FixedUpdate()
    {
        if (!isDriven)
            return;

        foreach (Rigidbody glider in gliders)
        {
            if (glider != null)
                glider.AddForce(transform.forward * power);
        }
    }
}
