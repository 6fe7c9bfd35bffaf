// The host's commands: runs frames and feeds the game the player's input, prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// A static driver over the engine and the running game. Start must come first, since it resets
	/// the engine and loads the first scene. Every command after it moves time on only through
	/// Engine.Step, one fixed frame at a time.
	/// </summary>
	public static class HostGame
	{
		/// <summary>
		/// Every engine step lasts this long, so a time in seconds becomes a whole number of
		/// frames: 1 second is 30 steps, and 0.1 seconds is 3.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		public static void Start(string dataPath, int seed)
		{
			// The paths are set before Reset, and the seed after it, so the random state starts
			// from the seed on every start.
			Engine.SetPaths(dataPath, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Path.Combine(AppContext.BaseDirectory, "Resources"));
			Engine.Reset();
			UnityEngine.Random.InitState(seed);
			Scenes.Register();
			SceneManager.LoadScene("Loading");
			// One frame runs after LoadScene so the Loading scene is already running when the
			// first command is read.
			Engine.Step(FrameTime);
		}

		public static void Run(float seconds)
		{
			// A zero or negative time runs no frame at all.
			for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
				Engine.Step(FrameTime);
		}

		public static void Execute(string line)
		{
			// Anything after '#' is a comment. Null separators split the rest on any whitespace,
			// and empty words are dropped, so a blank or comment-only line does nothing.
			int hash = line.IndexOf('#');
			string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			try
			{
				Command(w);
			}
			catch (Exception e)
			{
				// A missing argument, a number that won't parse or a path that finds nothing is
				// printed here, and the caller goes on to the next line.
				Console.WriteLine("error: " + e.Message);
			}
		}

		/// <summary>
		/// The invariant culture makes "0.5" parse the same under any machine locale.
		/// </summary>
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Command(string[] w)
		{
			switch (w[0])
			{
				case "run": Run(F(w[1])); break;
				// Each input command runs one frame afterwards, so its effect is visible to the
				// next command. For pointer events, that frame is also the one in which the event
				// is sent.
				case "click": Pointer(w[1], ExecuteEvents.pointerClickHandler); Run(FrameTime); break;
				case "press": Pointer(w[1], ExecuteEvents.pointerDownHandler); Run(FrameTime); break;
				case "release": Pointer(w[1], ExecuteEvents.pointerUpHandler); Run(FrameTime); break;
				// The value is set directly, the way a user drag would change it. For a toggle,
				// any word but "on" turns it off.
				case "slider": Require(w[1]).GetComponent<Slider>().value = F(w[2]); Run(FrameTime); break;
				case "toggle": Require(w[1]).GetComponent<Toggle>().isOn = w[2] == "on"; Run(FrameTime); break;
				// A tap is a zero-length drag over zero seconds, which Drag runs as a single Moved
				// frame with no movement.
				case "tap": Drag(F(w[1]), F(w[2]), F(w[1]), F(w[2]), 0); break;
				case "drag": Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]), F(w[5])); break;
				// Key names match KeyCode members with case ignored, and any word but "down"
				// releases the key.
				case "key": Engine.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down"); Run(FrameTime); break;
				// The acceleration stays set until the next tilt. No frame runs here.
				case "tilt": Engine.SetAcceleration(new Vector3(F(w[1]), F(w[2]), F(w[3]))); break;
				case "show": Console.Write(Show(w.Length > 1 ? w[1] : null)); break;
				case "save": Console.Write(SaveReport()); break;
				case "scene": Console.WriteLine("scene: " + SceneManager.GetActiveScene().name); break;
				case "load": SceneManager.LoadScene(w[1]); Run(FrameTime); break;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}

		// Sent during the next frame, as the engine's event system does from its Update: what a handler destroys is gone
		// before the frame after it runs.
		static void Pointer<T>(string path, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
		{
			// The path is resolved and checked for activity now, but the event goes to the same
			// object one frame later.
			GameObject go = Require(path);
			if (!go.activeInHierarchy) throw new InvalidOperationException(path + " is not active");
			Action<float> send = null;
			send = dt =>
			{
				// The handler unhooks itself before it executes, so it runs in one frame only.
				EngineHooks.frameStep -= send;
				// This is a fresh event with default position and button, so handlers that read
				// them get those defaults.
				ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), handler);
			};
			EngineHooks.frameStep += send;
		}

		// A finger (and the mouse) from one point to another over the given time, a frame a step.
		static void Drag(float x1, float y1, float x2, float y2, float seconds)
		{
			// There is always at least one move step: 0.5 seconds gives 15 moves, and a tap gives
			// 1. A whole drag runs frames + 2 steps.
			int frames = Math.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			Vector2 from = new Vector2(x1, y1), last = from;
			// Began is held for its own frame with the mouse button down, before any movement.
			Touch(TouchPhase.Began, from, Vector2.zero);
			Engine.SetMouseButton(0, true);
			Engine.Step(FrameTime);
			for (int i = 1; i <= frames; i++)
			{
				// Linear steps: with 15 frames, the i-th point is i/15 of the way. Each delta is
				// measured from the previous point, so the deltas add up to the whole move.
				Vector2 p = from + (new Vector2(x2, y2) - from) * (i / (float)frames);
				Touch(TouchPhase.Moved, p, p - last);
				last = p;
				Engine.Step(FrameTime);
			}
			// Ended is held for one frame at the last point. Then the touches are cleared so later
			// frames see no finger.
			Touch(TouchPhase.Ended, last, Vector2.zero);
			Engine.SetMouseButton(0, false);
			Engine.Step(FrameTime);
			Engine.SetTouches();
		}

		/// <summary>
		/// Mouse and touch are set together, so scripts that read either one see the same finger 0.
		/// </summary>
		static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			Engine.SetMousePosition(position);
			Engine.SetTouches(new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase });
		}

		public static GameObject Find(string path)
		{
			// Leading and trailing slashes are dropped. The first part names a root, and each
			// later part goes down one child.
			string[] parts = path.Trim('/').Split('/');
			// Several roots can share a name. Each is tried in turn, so a path missing under the
			// first can still match under a later one.
			foreach (GameObject root in Engine.Roots())
			{
				if (root.name != parts[0]) continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = Child(t, parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		// "Name[n]" is the n-th child of that name (from 0): list items cloned from one prefab share it.
		static Transform Child(Transform t, string name)
		{
			// Without a trailing bracket, Transform.Find takes the name as given. "Item[2]" counts
			// down once for each child named Item, so it returns the third one. An index past the
			// last match gives null.
			int open = name.LastIndexOf('[');
			if (open < 0 || !name.EndsWith("]")) return t.Find(name);
			int index = int.Parse(name.Substring(open + 1, name.Length - open - 2));
			string childName = name.Substring(0, open);
			for (int i = 0; i < t.childCount; i++)
				if (t.GetChild(i).name == childName && index-- == 0) return t.GetChild(i);
			return null;
		}

		static GameObject Require(string path)
		{
			GameObject go = Find(path);
			if (go == null) throw new ArgumentException("no object at " + path);
			return go;
		}

		public static string Show(string path)
		{
			StringBuilder sb = new StringBuilder();
			// With no path, only the roots and their direct children are listed. With a path, the
			// whole subtree is printed.
			if (path == null)
				foreach (GameObject root in Engine.Roots()) Show(root.transform, 0, 1, sb);
			else
				Show(Require(path).transform, 0, 99, sb);
			return sb.ToString();
		}

		static void Show(Transform t, int depth, int maxDepth, StringBuilder sb)
		{
			sb.Append(new string(' ', depth * 2)).Append(t.name);
			// "(off)" marks an object whose own active flag is false. Its children are not
			// printed.
			if (!t.gameObject.activeSelf) sb.Append(" (off)");
			Text text = t.GetComponent<Text>();
			// Newlines are escaped so each object stays on one line.
			if (text != null && text.text != "") sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			Image image = t.GetComponent<Image>();
			// Only values that differ from the default are shown: a fill below 1, a sprite, or a
			// non-white tint.
			if (image != null && image.fillAmount < 1) sb.Append(" fill=").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
			if (image != null && image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name == "" ? "(unnamed)" : image.sprite.name);
			if (image != null && image.color != Color.white) sb.Append(" color=").Append(image.color);
			Slider slider = t.GetComponent<Slider>();
			if (slider != null) sb.Append(" value=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
			Toggle toggle = t.GetComponent<Toggle>();
			if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
			Button button = t.GetComponent<Button>();
			// A button counts as disabled if it is not interactable or its component is disabled.
			if (button != null && (!button.interactable || !button.enabled)) sb.Append(" [disabled]");
			sb.AppendLine();
			if (depth < maxDepth && t.gameObject.activeSelf)
				for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, maxDepth, sb);
		}

		public static string SaveReport()
		{
			SaveGameController save = SaveGameController.instance;
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("gold " + save.GetGoldValue() + ", energy " + save.GetEnergyValue() + "/" + save.GetMaxEnergyValue() + ", scrap " + save.GetScrapValue() + ", score " + save.GetScore());
			sb.AppendLine("character " + save.GetSelectedGameCharacter() + ", main tutorial finished " + save.IsMainTutorialFinished() + ", last glider " + save.GetLastActiveGliderIndex() + ", distance flown " + save.GetTotalDistanceFlown());
			// Fusion and evolution levels are shown only when they are above 0.
			sb.AppendLine("equipment: " + string.Join(", ", save.GetEquipment().Select(e => e.Key + " x" + e.Value.Count + (e.Value.PartFusionLevel > 0 ? " fusion " + e.Value.PartFusionLevel : "") + (e.Value.PartEvolutionLevel > 0 ? " evolution " + e.Value.PartEvolutionLevel : ""))));
			for (int i = 0; i < save.GetGlidersCount(); i++)
			{
				string cockpit = save.GetGliderCockpit(i);
				sb.Append("glider " + i + " " + cockpit + (save.IsCockpitUnlocked(cockpit) ? "" : " (locked)") + ":");
				foreach (var group in save.GetGliderBuild(i))
					foreach (var slot in group.Value) sb.Append(" " + group.Key + "[" + slot.Key + "]=" + slot.Value);
				sb.AppendLine();
			}
			foreach (string country in XMLGameConfigReader.GetCountryList())
			{
				sb.Append("country " + country + (save.IsCountryCompleted(country) ? " completed" : "") + ": chapters");
				// Chapters 0 to 3 are checked whatever the country's chapter count, and only
				// completed ones are listed.
				for (int c = 0; c < 4; c++) if (save.GetChapterComplete(country, c)) sb.Append(" " + c);
				sb.AppendLine();
			}
			// The "u" format prints the start time the same way under any culture.
			sb.AppendLine("blueprints " + save.GetCountCollectedBlueprints() + ", gacha delivery " + (save.GetGachaRewardEnable() ? save.GetGachaRewardCountry() + " since " + save.GetGachaStartedTime().ToString("u") : "none"));
			return sb.ToString();
		}
	}
}
