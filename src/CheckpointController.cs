/*
 * Marks a checkpoint when a glider first enters its trigger. It plays a child particle effect and
 * reports the checkpoint type and chapter to the scene's GameplayController. The checked flag is
 * cleared again when that controller raises its level-restart event.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    public ECheckpointType checkpointType;
    public int chapterNumber;

    private GameplayController gameplayController;

    private bool isChecked;

    private void Awake()
    {
        isChecked = false;
        // Needs an object tagged "GameplayController" in the scene; the restart subscription is
        // what lets the checkpoint fire again after a restart.
        gameplayController = GameObject.FindWithTag("GameplayController").GetComponent<GameplayController>();
        gameplayController.OnLevelRestarted+=OnRestart;
    }

    void OnTriggerEnter(Collider other)
    {
        // Later trigger entries are ignored until a restart, so one checkpoint reports at most
        // once per run.
        if (isChecked)
        {
            return;
        }
        // Any collider whose object or parent carries a GliderBaseController counts, including
        // child colliders of the glider.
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
        gameplayController.OnCheckpointChecked(checkpointType, chapterNumber);
    }

    void OnRestart()
    {
        isChecked = false;
    }
}
