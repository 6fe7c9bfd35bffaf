// Stand-in for the Unity engine's EventSystem: the scene's UI input hub. Screen touches are not cast
// onto UI objects here (the UI is pressed by path through ExecuteEvents), so no pointer is over one.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		protected void OnEnable()
		{
			current = this;
		}

		protected void OnDisable()
		{
			if (current == this)
				current = null;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}
}
