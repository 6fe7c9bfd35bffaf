/*
 * Detects the glider crossing the finish line. On the first entry it plays a child particle
 * effect. It then hands the finish camera anchor, delay and animation time to the
 * GameplayController, which handles the finish sequence. A level restart clears the flag so the
 * gate can fire again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 *  Объект-механика, контролирующий пересечение финиша
 */
public class FinishGateController : MonoBehaviour
{
    public Transform finishCameraPosition;

    public float delayTime = 4.0f;
    public float finishAnimationTime = 3.0f;

    private GameplayController gameplayController;

    private bool isChecked;

    void Awake()
    {
        isChecked = false;
        gameplayController = GameObject.FindWithTag("GameplayController").GetComponent<GameplayController>();
        // Without this subscription the gate would stay checked after a restart and never report a
        // second finish.
        gameplayController.OnLevelRestarted += OnRestart;
    }

    void OnTriggerEnter(Collider other)
    {
        // Guards against several glider colliders, or repeated entries, each reporting a finish.
        if (isChecked)
        {
            return;
        }
        if (other.GetComponentInParent<GliderBaseController>())
        {
            OnChecked();
        }
    }

    void OnChecked()
    {
        isChecked = true;

        ParticleSystem particlesToSpawn = transform.GetComponentInChildren<ParticleSystem>();
        if (particlesToSpawn != null)
        {
            particlesToSpawn.Play();
        }
        // Only the values are passed on here; the timing and the camera move are carried out by
        // GameplayController.
        gameplayController.OnFinishGateChecked(finishCameraPosition, delayTime, finishAnimationTime);
    }

    void OnRestart()
    {
        isChecked = false;
    }
}
