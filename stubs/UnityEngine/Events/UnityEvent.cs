// Stand-in for the Unity engine's UnityEvent and UnityEvent<T0>: persistent listeners first, then the
// listeners added at run time (not carried by clones).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized]
		List<UnityAction> calls;

		public void AddListener(UnityAction call)
		{
			if (calls == null)
				calls = new List<UnityAction>();
			calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			// Only the first matching entry is removed here, whereas Unity's RemoveListener drops
			// every runtime entry for that target and method.
			if (calls != null)
				calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			calls = null;
		}

		public void Invoke()
		{
			InvokePersistentCalls(new object[0]);
			if (calls == null)
				return;
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized]
		List<UnityAction<T0>> calls;

		public void AddListener(UnityAction<T0> call)
		{
			if (calls == null)
				calls = new List<UnityAction<T0>>();
			calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			if (calls != null)
				calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			calls = null;
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistentCalls(new object[] { arg0 });
			if (calls == null)
				return;
			foreach (UnityAction<T0> call in calls.ToArray())
				call(arg0);
		}
	}
}
