/*
 * Launches pooled copies of a prefab along the object's forward axis at a set rate. Each throw has
 * optional random spread, spin and timing. The pool is created once in Awake. Update reuses the
 * slots in turn, resetting each one's motion before it is thrown again. It also adds extra
 * downward force to every active copy. Editor gizmos show the throw direction.
 */
using UnityEngine;

public class ObjectThrower : MonoBehaviour {

    public GameObject ammoObject;
    public float scaleFactor = 1f;
    public float randomScaleFactor = 0f;
    public bool isActive = true;

    public float throwStrength = 100f;
    public float throwFrequency = 1f;
    public float throwAngularSpeed = 20.0f;
    public float randomFrequencyFactor = 0.0f;
    public float randomDirectionFactor = 0.0f;

    public float gravityFactor = 1f;

    public int poolSize = 6;

    private GameObject[] ammoPool;
    private float timeSinceLastThrow = 0.0f;
    private int lastThrowIndex = 0;

    private Color gizmosColor = Color.yellow;

    void Awake()
    {
        ammoPool = new GameObject[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            ammoPool[i] = Instantiate(ammoObject, transform, false);
            ammoPool[i].transform.position = transform.position;
            // Each copy is scaled once at creation by scaleFactor plus a random share of
            // randomScaleFactor; factors 1 and 0.5 give between 1x and 1.5x.
            ammoPool[i].transform.localScale *= scaleFactor + (Random.Range(0f, 1f)) * randomScaleFactor;

            ammoPool[i].SetActive(false);
        }
        // Starting the timer at a full interval makes the first throw happen on the first active
        // Update.
        timeSinceLastThrow = throwFrequency;
    }

    public void OnSetActive(bool bActive)
    {
        isActive = bActive;
    }

    void Update()
    {
        if (isActive)
        {
            timeSinceLastThrow += Time.deltaTime;
        
            if (timeSinceLastThrow >= throwFrequency)
            {
                // Subtracting rather than zeroing keeps any overshoot, so the average rate stays
                // steady when frames are uneven.
                timeSinceLastThrow -= throwFrequency;

                Rigidbody throwableRigidBody = ammoPool[lastThrowIndex].GetComponent<Rigidbody>();
                // Clearing the velocities first stops a reused copy from keeping motion from its
                // last flight.
                throwableRigidBody.angularVelocity = Vector3.zero;
                throwableRigidBody.velocity = Vector3.zero;
                ammoPool[lastThrowIndex].transform.position = transform.position;
                ammoPool[lastThrowIndex].SetActive(true);

                throwableRigidBody.AddForce(transform.forward * throwStrength +
                    Random.insideUnitSphere * randomDirectionFactor, ForceMode.Impulse);
                throwableRigidBody.AddTorque(Vector3.one * throwAngularSpeed, ForceMode.Impulse);

                // Adding a random amount to the elapsed time shortens the next wait. With
                // throwFrequency 1, randomFrequencyFactor 0.5 and a roll of 0.4, 0.2 s is added,
                // so the next throw comes about 0.8 s later.
                timeSinceLastThrow += throwFrequency * Random.Range(0f, 1f) * randomFrequencyFactor;

                lastThrowIndex = (lastThrowIndex + 1) % poolSize;

                // The next slot to be thrown is hidden at once, so at most poolSize - 1 copies fly
                // at a time; a pool of 6 shows up to 5.
                ammoPool[lastThrowIndex].SetActive(false);
            }
        }

        // Runs even when throwing is paused, so copies already in the air keep falling under the
        // extra gravity.
        for (int i = 0; i < ammoPool.Length; i++)
        {
            if (ammoPool[i].activeSelf)
            {
                ammoPool[i].GetComponent<Rigidbody>().AddForce(Vector3.down * gravityFactor);
            }
        }
    }

    protected void OnDrawGizmos()
    {
        if (isActive)
        {
            Gizmos.color = gizmosColor;
            Gizmos.DrawLine(transform.position, transform.position + transform.forward * 10.0f);
            Gizmos.DrawSphere(transform.position, 2.0f);
            // Resetting to yellow here means green from OnDrawGizmosSelected only lasts for the
            // next draw while the object stays selected.
            gizmosColor = Color.yellow;
        }
    }

    protected void OnDrawGizmosSelected()
    {
        gizmosColor = Color.green;
    }
}
