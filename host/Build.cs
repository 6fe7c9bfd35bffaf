// Building blocks for the host's scenes and prefabs: what the editor's hierarchy and inspector hold in a project.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static class Build
	{
		// A new object under parent (a scene root when parent is null); under a RectTransform it is a UI object.
		public static GameObject Go(string name, Transform parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null && parent is RectTransform) go.AddComponent<RectTransform>();
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static GameObject UI(string name, Transform parent = null, bool active = true)
		{
			GameObject go = Go(name, parent, active);
			if (!(go.transform is RectTransform)) go.AddComponent<RectTransform>();
			return go;
		}

		public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
		{
			return Go(name, parent, active).AddComponent<T>();
		}

		public static Text Text(string name, Transform parent, string text = "")
		{
			Text t = Add<Text>(name, parent);
			t.text = text;
			return t;
		}

		public static Image Image(string name, Transform parent, bool active = true)
		{
			return Add<Image>(name, parent, active);
		}

		// A button whose onClick calls target.method, as wired in the inspector.
		public static Button Button(string name, Transform parent, Object target, string method, object arg = null, bool active = true)
		{
			Button b = Add<Button>(name, parent, active);
			if (target != null) Wire(b.onClick, target, method, arg);
			return b;
		}

		public static void Wire(UnityEventBase e, Object target, string method, object arg = null)
		{
			if (arg == null) e.AddPersistentListener(target, method);
			else e.AddPersistentListener(target, method, arg);
		}

		public static EventTrigger Trigger(GameObject go, EventTriggerType type, Object target, string method, object arg = null)
		{
			EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = type;
			Wire(entry.callback, target, method, arg);
			trigger.triggers.Add(entry);
			return trigger;
		}

		// ScrollRect / Viewport / Content, returns the content.
		public static RectTransform Scroll(string name, Transform parent, bool active = true)
		{
			ScrollRect scroll = Add<ScrollRect>(name, parent, active);
			scroll.viewport = (RectTransform)UI("Viewport", scroll.transform).transform;
			scroll.content = (RectTransform)UI("Content", scroll.viewport).transform;
			return scroll.content;
		}

		public static AudioClip Clip(string name, float seconds = 1f)
		{
			return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		}

		public static AudioClip[] Clips(string name, int count)
		{
			return Enumerable.Range(0, count).Select(i => Clip(name + i)).ToArray();
		}

		public static T Named<T>(string name) where T : Object, new()
		{
			T o = new T();
			o.name = name;
			return o;
		}

		// What a designer leaves to the editor: every inspector reference of the game's scripts under root that
		// is still empty gets a plain object of its type (a child named after the field), as a project's
		// prefabs and scenes hold one. Fields hidden from the inspector stay empty.
		public static void Fill(GameObject root)
		{
			foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
				Fill(behaviour, 0);
		}

		static void Fill(MonoBehaviour behaviour, int depth)
		{
			Type gameType = behaviour.GetType();
			if (gameType.Assembly == typeof(GameObject).Assembly || depth > 2) return;
			for (Type t = gameType; t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(HideInInspector), false) || f.IsInitOnly) continue;
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || f.GetValue(behaviour) as Object != null) continue;
					Object value;
					if (f.FieldType == typeof(GameObject)) value = Go(f.Name, behaviour.transform);
					else if (typeof(Component).IsAssignableFrom(f.FieldType))
					{
						Component c = Go(f.Name, behaviour.transform).AddComponent(f.FieldType);
						if (c is MonoBehaviour) Fill((MonoBehaviour)c, depth + 1);
						value = c;
					}
					else if (f.FieldType.GetConstructor(Type.EmptyTypes) != null)
					{
						value = (Object)Activator.CreateInstance(f.FieldType);
						value.name = f.Name;
					}
					else continue;
					f.SetValue(behaviour, value);
				}
			}
		}
	}
}
