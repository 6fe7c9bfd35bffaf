using UnityEngine;

/*
 *  Выключает физику объекта при запуске уровня
 */
public class RigidbodySleepOnAwake : MonoBehaviour {

	void Awake () {
        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().Sleep();
        }
	}
}
