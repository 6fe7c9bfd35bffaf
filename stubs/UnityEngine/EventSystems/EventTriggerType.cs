// Stand-in for the Unity engine's EventTriggerType: the UI events an EventTrigger entry answers.
namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerDown,
		PointerUp,
		PointerClick
	}
}
