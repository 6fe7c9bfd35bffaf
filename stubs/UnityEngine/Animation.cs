// Stand-in for the Unity engine's legacy Animation: named clips with lengths (the host adds them with AddClip)
// and their position curves,
// played in scaled time at their speed; a clip that is not looping stops and rewinds past its end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		AnimationClip m_Clip;
		[NonSerialized] Dictionary<string, AnimationState> m_States;

		static Animation() { EngineHooks.frameStep += StepAll; }

		static void StepAll(float dt)
		{
			foreach (Animation animation in FindObjectsOfType<Animation>())
				if (animation.isActiveAndEnabled) animation.Step(dt);
		}

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		// For the host: registers a clip; the first one added becomes the default clip.
		public AnimationClip AddClip(string name, float length, bool loop = false)
		{
			AnimationClip c = new AnimationClip();
			c.name = name;
			c.length = length;
			c.isLooping = loop;
			m_Clips.Add(c);
			if (m_Clip == null) m_Clip = c;
			return c;
		}

		Dictionary<string, AnimationState> States()
		{
			if (m_States == null) m_States = new Dictionary<string, AnimationState>();
			foreach (AnimationClip c in m_Clips)
				if (!m_States.ContainsKey(c.name)) m_States[c.name] = new AnimationState { m_Clip = c };
			return m_States;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				States().TryGetValue(name, out state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States().Values)
					if (s.enabled) return true;
				return false;
			}
		}

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }

		// Stops (and rewinds) the other clips; the played one goes on from its current time.
		public bool Play(string animation)
		{
			AnimationState played = this[animation];
			if (played == null) return false;
			foreach (AnimationState s in States().Values)
			{
				if (s == played || !s.enabled) continue;
				s.enabled = false;
				s.time = 0f;
			}
			played.enabled = true;
			played.weight = 1f;
			return true;
		}

		// The fade is not blended: the clip takes over at once.
		public void CrossFade(string animation) { Play(animation); }

		// Applies the pose of every enabled clip at its current time.
		public void Sample()
		{
			foreach (AnimationState s in States().Values)
				if (s.enabled) s.m_Clip.Apply(transform, s.normalizedTime);
		}

		void Step(float dt)
		{
			foreach (AnimationState s in States().Values)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				s.m_Clip.Apply(transform, s.normalizedTime);
				if (s.m_Clip.isLooping) continue;
				if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f))
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}
	}
}
