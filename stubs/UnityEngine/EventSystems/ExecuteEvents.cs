// Stand-in for the Unity engine's ExecuteEvents: sends a UI event to the handlers on a GameObject's
// active and enabled components (Button, Toggle, EventTrigger, ...).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler
		{
			get { return (handler, eventData) => handler.OnPointerDown((PointerEventData)eventData); }
		}

		public static EventFunction<IPointerUpHandler> pointerUpHandler
		{
			get { return (handler, eventData) => handler.OnPointerUp((PointerEventData)eventData); }
		}

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return (handler, eventData) => handler.OnPointerClick((PointerEventData)eventData); }
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			List<T> handlers = new List<T>();
			foreach (Component component in target.GetComponents<Component>())
			{
				if (!(component is T))
					continue;
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
					continue;
				handlers.Add((T)(object)component);
			}
			// A handler that throws stops the remaining handlers here and the exception reaches
			// the caller, whereas Unity's ExecuteEvents catches and logs each handler's exception
			// and goes on.
			foreach (T handler in handlers)
				functor(handler, eventData);
			return handlers.Count > 0;
		}
	}
}
