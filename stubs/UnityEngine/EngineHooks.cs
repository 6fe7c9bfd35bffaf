// Part of the engine stand-in's player loop: the per-step callbacks engine subsystems (physics, animation) join.
using System;

namespace UnityEngine
{
	public static class EngineHooks
	{
		public static event Action<float> fixedStep;
		public static event Action<float> frameStep;

		internal static void RaiseFixedStep(float dt) { Raise(fixedStep, dt); }
		internal static void RaiseFrameStep(float dt) { Raise(frameStep, dt); }

		static void Raise(Action<float> handlers, float dt)
		{
			if (handlers == null) return;
			foreach (Action<float> h in handlers.GetInvocationList())
			{
				try { h(dt); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
