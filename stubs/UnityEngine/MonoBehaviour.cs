// Stand-in for the Unity engine's MonoBehaviour: base of game scripts, with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Passes coroutine and Invoke calls to Runtime with this behaviour as owner. Starting a
	/// coroutine by name calls the method through Runtime.CallByName; if that gives no IEnumerator,
	/// it logs an error and returns null.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_OnEnableCalled;
		[NonSerialized] internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Runtime.CallByName(this, methodName, value, value != null);
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Runtime.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, routine, null, null); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, null, null, methodName); }
		public void StopAllCoroutines() { Runtime.StopAllCoroutines(this); }

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Runtime.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Runtime.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Runtime.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
