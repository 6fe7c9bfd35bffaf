// Stand-in for the Unity engine's Animator: plays the states of the AnimatorController it is given (events,
// transitions, next states, StateMachineBehaviours), each frame and on Update; without a controller nothing moves.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const int maxStateChangesPerUpdate = 16;

		public float speed = 1f;
		RuntimeAnimatorController m_Controller;

		[NonSerialized] bool m_Started;
		[NonSerialized] AnimatorController.State m_State;
		[NonSerialized] float m_Time;
		[NonSerialized] AnimatorController.State m_Pending;
		[NonSerialized] float m_PendingTime;
		[NonSerialized] Dictionary<string, int> m_Parameters;

		static Animator() { EngineHooks.frameStep += StepAll; }

		static void StepAll(float dt)
		{
			foreach (Animator animator in FindObjectsOfType<Animator>())
				if (animator.isActiveAndEnabled) animator.Step(dt * animator.speed);
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_Started = false;
				m_State = m_Pending = null;
			}
		}

		AnimatorController Controller { get { return m_Controller as AnimatorController; } }

		/// <summary>
		/// The layer argument is ignored in this stub, which has one layer. A state name the
		/// controller lacks, or a missing controller, is dropped silently here, where Unity logs a
		/// warning.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			AnimatorController.State s = Controller != null ? Controller.Find(stateName) : null;
			if (s == null) return;
			if (float.IsNegativeInfinity(normalizedTime))
			{
				// an unspecified time keeps a state that is already playing where it is
				if (m_Pending == null && m_State == s) return;
				normalizedTime = 0f;
			}
			SetPending(s, normalizedTime * s.length);
		}

		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			AnimatorController.State s = Controller != null ? Controller.Find(stateName) : null;
			if (s == null) return;
			if (float.IsNegativeInfinity(fixedTime))
			{
				if (m_Pending == null && m_State == s) return;
				fixedTime = 0f;
			}
			SetPending(s, fixedTime);
		}

		// Cross-fades switch at once (no blending here).
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			AnimatorController.State s = Controller != null ? Controller.Find(stateName) : null;
			if (s == null) return;
			SetPending(s, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset * s.length);
		}

		/// <summary>
		/// The transition duration is ignored and the switch comes at once, unlike Unity, which
		/// blends over that time.
		/// </summary>
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
		{
			AnimatorController.State s = Controller != null ? Controller.Find(stateName) : null;
			if (s == null) return;
			SetPending(s, fixedTimeOffset);
		}

		void SetPending(AnimatorController.State s, float time)
		{
			m_Pending = s;
			m_PendingTime = time;
		}

		/// <summary>
		/// Any name is stored here with no check, where Unity warns when the controller has no
		/// parameter of that name and type.
		/// </summary>
		public void SetBool(string name, bool value) { Parameters()[name] = value ? 1 : 0; }
		public void SetInteger(string name, int value) { Parameters()[name] = value; }

		Dictionary<string, int> Parameters()
		{
			if (m_Parameters == null) m_Parameters = new Dictionary<string, int>();
			return m_Parameters;
		}

		/// <summary>
		/// The layer index is ignored here, so any index reads the one layer, where Unity logs an
		/// error for an index the controller has no layer for.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return m_State != null ? Info(m_State, m_Time) : new AnimatorStateInfo();
		}

		public void Update(float deltaTime) { Step(deltaTime * speed); }

		static AnimatorStateInfo Info(AnimatorController.State s, float time)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = s.name;
			info.m_NormalizedTime = s.length > 0f ? time / s.length : 1f;
			return info;
		}

		void Step(float dt)
		{
			AnimatorController c = Controller;
			if (c == null || c.states.Count == 0) return;
			if (!m_Started)
			{
				m_Started = true;
				AwakeBehaviours(c);
				if (m_Pending == null) Enter(c.states[0], 0f);
			}
			if (m_Pending != null)
			{
				AnimatorController.State s = m_Pending;
				m_Pending = null;
				Enter(s, m_PendingTime);
			}
			int changes = 0;
			TakeTransitions(c, ref changes);
			while (dt > 0f && changes < maxStateChangesPerUpdate)
			{
				AnimatorController.State s = m_State;
				float from = m_Time, to = m_Time + dt;
				dt = 0f;
				m_Time = to;
				if (s.loop && s.length > 0f)
				{
					for (float start = Mathf.Floor(from / s.length) * s.length; start < to; start += s.length)
						SendEvents(s, from - start, to - start, false);
				}
				else if (s.next != null && to >= s.length)
				{
					SendEvents(s, from, s.length, true);
					AnimatorController.State next = c.Find(s.next);
					if (next == null) continue;
					Enter(next, 0f);
					changes++;
					dt = to - s.length;
					TakeTransitions(c, ref changes);
				}
				else
					SendEvents(s, from, to, false);
			}
		}

		void TakeTransitions(AnimatorController c, ref int changes)
		{
			while (changes < maxStateChangesPerUpdate)
			{
				AnimatorController.State target = null;
				foreach (AnimatorController.Transition t in m_State.transitions)
				{
					int value;
					Parameters().TryGetValue(t.parameter, out value);
					if (value != t.value || t.to == m_State.name) continue;
					target = c.Find(t.to);
					if (target != null) break;
				}
				if (target == null) return;
				Enter(target, 0f);
				changes++;
			}
		}

		void SendEvents(AnimatorController.State s, float from, float to, bool includeEnd)
		{
			foreach (AnimatorController.Event e in s.events)
			{
				if (e.time < from || e.time > to || (e.time == to && !includeEnd)) continue;
				if (e.argument != null) gameObject.SendMessage(e.functionName, e.argument, SendMessageOptions.DontRequireReceiver);
				else gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			}
		}

		void Enter(AnimatorController.State s, float time)
		{
			AnimatorController.State old = m_State;
			float oldTime = m_Time;
			m_State = s;
			m_Time = time;
			if (old != null)
				foreach (StateMachineBehaviour b in old.behaviours) b.OnStateExit(this, Info(old, oldTime), 0);
			foreach (StateMachineBehaviour b in s.behaviours) b.OnStateEnter(this, Info(s, time), 0);
		}

		static void AwakeBehaviours(AnimatorController c)
		{
			foreach (AnimatorController.State s in c.states)
				foreach (StateMachineBehaviour b in s.behaviours)
				{
					if (b.m_Awoken) continue;
					b.m_Awoken = true;
					for (Type t = b.GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
					{
						MethodInfo awake = t.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
						if (awake == null) continue;
						awake.Invoke(b, null);
						break;
					}
				}
		}
	}
}
