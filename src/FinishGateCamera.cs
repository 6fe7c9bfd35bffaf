using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishGateCamera : MonoBehaviour
{ 
    private Transform lookAtTransform;
    float radiusX = 0.5f;
    float radiusY = 0.5f;
    float radiusZ = 0.5f;
    float degreeX;

    float degreeY ;
    float degreeZ ;
    new Camera camera;
    Vector3 startPositon;
    void Awake () {
        camera = gameObject.GetComponent<Camera>();
        startPositon = transform.localPosition;
        Debug.Log("start :" +startPositon);
    }
    public void SetLookAtTransform(Transform transform) {
        lookAtTransform = transform;
        var targetPos = lookAtTransform.position;
        var rotation = Quaternion.LookRotation(targetPos - this.transform.position, Vector3.up);

          this.transform.rotation = rotation;

    }

    void Update()
    {
        if (lookAtTransform != null)
        {
            var targetPos = lookAtTransform.position;
            var rotation = Quaternion.LookRotation(targetPos - this.transform.position, Vector3.up);
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation, 3 * Time.deltaTime);
            degreeX += Random.Range(0.005f,0.1f);
            degreeY += Random.Range(0.005f,0.1f);
            degreeZ += Random.Range(0.005f,0.1f);
            Vector3 newPosition = new Vector3(
                startPositon.x + radiusX * Mathf.Cos(degreeX), 
                startPositon.y + radiusY * Mathf.Sin(degreeY),
                startPositon.z + radiusZ * Mathf.Cos(degreeZ)

            );
            transform.localPosition = newPosition;
        }
    }
    public Camera GetCamera() {
        return camera;
    } 
}
