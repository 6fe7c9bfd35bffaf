// Host side of the engine stand-in: what Unity's player does around the scripts (scenes, prefabs and assets on
// record, the player loop, device input). Only the host program and tests call this.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public static void Reset()
		{
			Runtime.Reset();
			Time.Reset();
			Input.Reset();
			// The seed is fixed at 0, so every reset repeats the same random sequence, whereas
			// Unity seeds Random differently on each launch.
			Random.InitState(0);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Application.targetFrameRate = -1;
			PlayerPrefs.Load();
		}

		public static void SetPaths(string persistentDataPath, string streamingAssetsPath, string resourcesDirectory)
		{
			Directory.CreateDirectory(persistentDataPath);
			Application.s_PersistentDataPath = persistentDataPath;
			Application.s_StreamingAssetsPath = streamingAssetsPath;
			Runtime.s_ResourcesDirectory = resourcesDirectory;
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { Runtime.RegisterScene(name, build); }
		public static void DefinePrefab(string path, Func<GameObject> build) { Runtime.DefinePrefab(path, build); }
		public static void RegisterAsset(string path, Object asset) { Runtime.RegisterAsset(path, asset); }
		public static void Step(float dt) { Runtime.Step(dt); }
		public static List<GameObject> Roots() { return Runtime.LiveObjects().Where(go => go.transform.parent == null).ToList(); }

		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
		public static void SetAcceleration(Vector3 acceleration) { Input.s_Acceleration = acceleration; }
		public static void SetAxis(string axisName, float value) { Input.s_Axes[axisName] = value; }
		public static void SetApplicationFocus(bool focus) { Runtime.ApplicationFocus(focus); }
	}
}
