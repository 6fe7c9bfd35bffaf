// Stand-in for an Animator Controller asset, built in code by the host; the first state added is the entry state:
//   c.AddState("Down", 2f, false, "Bottom").AddEvent(1f, "OnHalfWay").AddTransition("CameraState", 0, "Up").AddBehaviour(b);
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A controller here holds a single layer, matched as Base Layer in state names, while a Unity
	/// controller can hold several layers, each with its own state machine.
	/// </summary>
	public class AnimatorController : RuntimeAnimatorController
	{
		public class State
		{
			public readonly string name;
			public readonly AnimationClip clip;
			public readonly bool loop;
			public readonly string next;
			internal readonly List<Event> events = new List<Event>();
			internal readonly List<Transition> transitions = new List<Transition>();
			internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

			internal State(string name, float length, bool loop, string next)
			{
				this.name = name;
				this.loop = loop;
				this.next = next;
				clip = new AnimationClip();
				clip.name = name;
				clip.length = length;
				clip.isLooping = loop;
			}

			public float length { get { return clip.length; } }

			public State AddEvent(float time, string functionName, object argument = null)
			{
				events.Add(new Event { time = time, functionName = functionName, argument = argument });
				return this;
			}

			public State AddTransition(string parameter, int value, string to)
			{
				transitions.Add(new Transition { parameter = parameter, value = value, to = to });
				return this;
			}

			public State AddTransition(string parameter, bool value, string to) { return AddTransition(parameter, value ? 1 : 0, to); }

			public State AddBehaviour(StateMachineBehaviour behaviour)
			{
				behaviours.Add(behaviour);
				return this;
			}
		}

		internal class Event
		{
			public float time;
			public string functionName;
			public object argument;
		}

		internal class Transition
		{
			public string parameter;
			public int value;
			public string to;
		}

		internal readonly List<State> states = new List<State>();

		public State AddState(string name, float length, bool loop = false, string next = null)
		{
			State state = new State(name, length, loop, next);
			states.Add(state);
			return state;
		}

		internal State Find(string name)
		{
			foreach (State s in states)
				if (s.name == name || "Base Layer." + s.name == name) return s;
			return null;
		}

		internal override AnimationClip[] Clips()
		{
			List<AnimationClip> clips = new List<AnimationClip>();
			foreach (State s in states) clips.Add(s.clip);
			return clips.ToArray();
		}
	}
}
