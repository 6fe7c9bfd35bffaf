/*
 * Drives the camera used at the finish gate. Once a target is set, the camera snaps to face it and
 * then keeps easing its rotation toward it each frame. At the same time its local position drifts
 * on a random wobble around where it started. Before a target is set, Update does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishGateCamera : MonoBehaviour
{ 
    private Transform lookAtTransform;
    float radiusX = 0.5f;
    float radiusY = 0.5f;
    float radiusZ = 0.5f;
    float angleX;

    float angleY ;
    float angleZ ;
    new Camera camera;
    Vector3 startPositon;
    void Awake () {
        camera = gameObject.GetComponent<Camera>();
        // The wobble in Update is centred on this local position, so the camera must already be in
        // place when Awake runs.
        startPositon = transform.localPosition;
        Debug.Log("start :" +startPositon);
    }
    public void SetLookAtTransform(Transform transform) {
        lookAtTransform = transform;
        var targetPos = lookAtTransform.position;
        // The rotation is set directly here so there is no visible swing on the first frame;
        // Update then only corrects small changes.
        var rotation = Quaternion.LookRotation(targetPos - this.transform.position, Vector3.up);

          this.transform.rotation = rotation;

    }

    void Update()
    {
        if (lookAtTransform != null)
        {
            var targetPos = lookAtTransform.position;
            var rotation = Quaternion.LookRotation(targetPos - this.transform.position, Vector3.up);
            // The factor 3 * deltaTime closes part of the remaining angle each frame; at 60 fps
            // that is 0.05 of the gap.
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation, 3 * Time.deltaTime);
            // Each angle grows by a random 0.005 to 0.1 radians per frame rather than per second,
            // so the speed of the drift depends on frame rate.
            angleX += Random.Range(0.005f,0.1f);
            angleY += Random.Range(0.005f,0.1f);
            angleZ += Random.Range(0.005f,0.1f);
            // Each axis stays within 0.5 units of the start position, because sine and cosine stay
            // between -1 and 1.
            Vector3 newPosition = new Vector3(
                startPositon.x + radiusX * Mathf.Cos(angleX), 
                startPositon.y + radiusY * Mathf.Sin(angleY),
                startPositon.z + radiusZ * Mathf.Cos(angleZ)

            );
            transform.localPosition = newPosition;
        }
    }
    public Camera GetCamera() {
        return camera;
    } 
}
