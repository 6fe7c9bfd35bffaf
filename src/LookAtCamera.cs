/*
 * Turns the object each frame to face the main camera, easing toward the target rotation. It keeps
 * the z roll the object had at Awake, and when rotateAroundYOnly is set it turns only around the
 * vertical axis.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private Quaternion initZRotation;
    public bool rotateAroundYOnly = true;

    void Awake()
    {
        initZRotation = Quaternion.Euler(0.0f, 0.0f, transform.localEulerAngles.z);
    }

    void Update()
    {
        var targetPos = Camera.main.transform.position;
        if (rotateAroundYOnly)
            targetPos.y = transform.position.y;
        var rotation = Quaternion.LookRotation(targetPos - this.transform.position, Vector3.up);
        // Multiplying by initZRotation reapplies the starting roll on top of the facing rotation.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation * initZRotation, 3 * Time.deltaTime);
    }
}
