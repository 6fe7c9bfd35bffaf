/*
 * Serializable settings naming a class, actor and bone to attach to, with a position offset and
 * rotation.
 */
using UnityEngine;

public class ActorAttach : MonoBehaviour {

	[System.Serializable]
	public class AttachTo {
		public string baseClassName;
		public string baseActorName;
		public string boneName;

		public Vector3 offset;
		public Quaternion rotation;
	}
	
    public AttachTo	attachTo;
	
}
