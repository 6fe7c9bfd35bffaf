// Stand-in for the Unity engine's yield instructions and Coroutine handle, and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>
	/// This derives straight from YieldInstruction here, unlike Unity, where WaitForSecondsRealtime
	/// is a CustomYieldInstruction.
	/// </summary>
	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSecondsRealtime(float time) { m_Seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Scaled, Realtime, EndOfFrame, Async, Routine }

		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Wait m_Wait;
		internal int m_YieldFrame;
		internal bool m_YieldedAtEndOfFrame;
		internal double m_Until;
		internal AsyncOperation m_Operation;
		internal Coroutine m_Routine;
		internal bool m_Done;

		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int m_SceneIndex = -1;
		internal bool m_IsDone;
		internal float m_Progress;
		bool m_AllowSceneActivation = true;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
	}
}
