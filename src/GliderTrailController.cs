/*
 * Drives two wing trail renderers. It places them at mirrored X offsets, switches each on or off,
 * and fades their shared white gradient with speed. Awake builds the key arrays that UpdateTrail
 * edits in place, so Awake must run before UpdateTrail.
 */
using UnityEngine;

public class GliderTrailController : MonoBehaviour
{
    public TrailRenderer leftTrail;
    public TrailRenderer rightTrail;

    private Gradient gradient;
    GradientColorKey[] gck;
    GradientAlphaKey[] gak;

    private void Awake()
    {
        gradient = new Gradient();
        gck = new GradientColorKey[2];
        gck[0].color = Color.white;
        gck[0].time = 0.0f;
        gck[1].color = Color.white;

        gck[1].time = 1.0f;
        // Alpha is 0 at both ends of the trail, with a plateau between 0.2 and 0.8 of its length;
        // UpdateTrail rewrites the two plateau keys.
        gak = new GradientAlphaKey[4];
        gak[0].alpha = 0.0f;
        gak[0].time = 0.0f;
        gak[1].alpha = 0.5f;
        gak[1].time = 0.2f;
        gak[2].alpha = 0.5f;
        gak[2].time = 0.8f;
        gak[3].alpha = 0.0f;
        gak[3].time = 1.0f;
        gradient.SetKeys(gck, gak);
    }

    public void SetOffsetPositionXLeftTrail(float offset)
    {
        // The left trail gets -offset and the right one +offset, so a single positive value
        // spreads them evenly.
        leftTrail.transform.localPosition = new Vector3(-offset, leftTrail.transform.localPosition.y, leftTrail.transform.localPosition.z);
    }
    public void SetOffsetPositionXRightTrail(float offset)
    {
        rightTrail.transform.localPosition = new Vector3(offset, rightTrail.transform.localPosition.y, rightTrail.transform.localPosition.z);
    }

    public void TurnOffLeftTrail()
    {
        leftTrail.enabled = false;
    }

    public void TurnOffRightTrail()
    {
        rightTrail.enabled = false;
    }

    public void TurnOnLeftTrail()
    {
        leftTrail.enabled = true;
    }

    public void TurnOnRightTrail()
    {
        rightTrail.enabled = true;
    }

    public void UpdateTrail(float speed)
    {
        // Plateau alpha is speed*0.015, so speed 20 gives 0.3. The same gradient is then given to
        // both trails.
        gak[1].alpha = speed * 0.015f;
        gak[2].alpha = speed * 0.015f;
        gradient.SetKeys(gck, gak);
        leftTrail.colorGradient = gradient;
        rightTrail.colorGradient = gradient;
    }

}
