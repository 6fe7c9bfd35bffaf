// Stand-in for the Unity engine's Input: touches, keys, mouse, accelerometer and axes as the host feeds them
// through Engine (touches for one step; key and button presses seen as Down/Up on the next step).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] s_Touches = new Touch[0];
		internal static Vector3 s_MousePosition;
		internal static Vector3 s_Acceleration;
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static readonly HashSet<int> s_ButtonsHeld = new HashSet<int>();
		static readonly HashSet<int> s_ButtonsDown = new HashSet<int>();
		static readonly HashSet<int> s_ButtonsUp = new HashSet<int>();
		static bool s_MultiTouchEnabled = true;

		/// <summary>
		/// The flag is only stored: touchCount and GetTouch ignore it, whereas Unity reports at
		/// most one touch when it is false.
		/// </summary>
		public static bool multiTouchEnabled { get { return s_MultiTouchEnabled; } set { s_MultiTouchEnabled = value; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Vector3 acceleration { get { return s_Acceleration; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return s_ButtonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_ButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_ButtonsUp.Contains(button); }

		/// <summary>
		/// An axis the host never set reads as 0 here, whereas Unity throws an ArgumentException
		/// for an axis not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down && s_KeysHeld.Add(key)) s_KeysDown.Add(key);
			else if (!down && s_KeysHeld.Remove(key)) s_KeysUp.Add(key);
		}

		internal static void SetMouseButton(int button, bool down)
		{
			if (down && s_ButtonsHeld.Add(button)) s_ButtonsDown.Add(button);
			else if (!down && s_ButtonsHeld.Remove(button)) s_ButtonsUp.Add(button);
		}

		internal static void EndFrame()
		{
			s_Touches = new Touch[0];
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_ButtonsDown.Clear();
			s_ButtonsUp.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_KeysHeld.Clear();
			s_ButtonsHeld.Clear();
			s_Axes.Clear();
			s_MousePosition = Vector3.zero;
			s_Acceleration = Vector3.zero;
			s_MultiTouchEnabled = true;
		}
	}
}
