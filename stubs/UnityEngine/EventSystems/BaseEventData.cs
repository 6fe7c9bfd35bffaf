// Stand-in for the Unity engine's BaseEventData and PointerEventData: what UI event handlers receive.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		protected EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}
}
