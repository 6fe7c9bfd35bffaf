// Stand-in for the Unity engine's ParticleSystem: keeps its play state (emitting from Play, after the start delay,
// for its duration unless it loops, in scaled time); draws nothing. Defaults as Unity's: duration 5, looping.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
			public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
		}

		float m_Duration = 5f;
		bool m_Loop = true;
		float m_StartDelay;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_PlayedAt;

		public MainModule main { get { return new MainModule(this); } }

		[Obsolete("startDelay property is deprecated. Use main.startDelay or main.startDelayMultiplier instead.")]
		public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }

		public bool isEmitting { get { return m_Playing && (m_Loop || Time.time < m_PlayedAt + m_StartDelay + m_Duration); } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Affected(withChildren))
			{
				p.m_Playing = true;
				p.m_PlayedAt = Time.time;
			}
		}

		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem p in Affected(withChildren)) p.m_Playing = false;
		}

		ParticleSystem[] Affected(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
