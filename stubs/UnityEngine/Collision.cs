// Stand-in for the Unity engine's Collision: what OnCollisionEnter receives (the other collider and the contacts).
namespace UnityEngine
{
	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}
}
