// Part of the engine stand-in: the live object registry, the lifecycle messages, coroutines, Invoke, deferred
// Destroy, scene loading and resources behind the public UnityEngine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<GameObject> s_Pending = new List<GameObject>();
		static int s_DeferDepth;
		static int s_AssetDepth;
		static int s_RuntimeID;
		static int s_SceneID;
		static bool s_BuildingScene;
		static bool s_InEndOfFrame;

		// ---------- ids and registration ----------

		internal static int NextInstanceID()
		{
			if (s_BuildingScene && s_AssetDepth == 0) return ++s_SceneID;
			return --s_RuntimeID;
		}

		internal static void RegisterGameObject(GameObject go)
		{
			if (s_AssetDepth > 0)
			{
				go.m_IsAsset = true;
				return;
			}
			s_Objects.Add(go);
			if (s_DeferDepth > 0)
			{
				go.m_Pending = true;
				s_Pending.Add(go);
			}
		}

		internal static void RegisterComponent(Component c)
		{
			if (c.m_GameObject.m_IsAsset) return;
			s_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) s_Behaviours.Add(mb);
		}

		internal static void AttachComponent(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			RegisterComponent(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || go.m_IsAsset || go.m_Pending || !go.activeInHierarchy) return;
			mb.m_Awoken = true;
			Call(mb, "Awake");
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && go.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static Transform MakeRectTransform(GameObject go, Type type)
		{
			Transform old = go.m_Transform;
			if (type == typeof(Transform) || old is RectTransform) return old;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = go;
			Vector3 lp = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
			{
				List<Transform> siblings = old.m_Parent.m_Children;
				siblings[siblings.IndexOf(old)] = rt;
			}
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = rt;
				rt.m_Children.Add(child);
			}
			old.m_Children.Clear();
			rt.LocalPosition = lp;
			go.m_Components[0] = rt;
			go.m_Transform = rt;
			old.m_Destroyed = true;
			RegisterComponent(rt);
			return rt;
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_Objects.Count; i++)
			{
				if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
			}
		}

		internal static IEnumerable<Object> FindActive(Type type)
		{
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in LiveObjects())
				{
					if (go.activeInHierarchy) yield return go;
				}
				yield break;
			}
			for (int i = 0; i < s_Components.Count; i++)
			{
				Component c = s_Components[i];
				if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) yield return c;
			}
		}

		static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Components.RemoveAll(c => c.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_Invokes.RemoveAll(i => i.cancelled);
		}

		// ---------- deferred Awake/OnEnable (scene builds, Instantiate) and asset builds ----------

		internal static void BeginDefer() { s_DeferDepth++; }

		internal static void EndDefer()
		{
			if (--s_DeferDepth > 0) return;
			GameObject[] list = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (GameObject go in list) go.m_Pending = false;
			foreach (GameObject go in list)
			{
				if (!go.m_Destroyed && go.activeInHierarchy) AwakeAndEnable(go);
			}
		}

		internal static bool BuildingAsset { get { return s_AssetDepth > 0; } }

		static GameObject BuildAsset(Func<GameObject> build)
		{
			s_AssetDepth++;
			try { return build(); }
			finally { s_AssetDepth--; }
		}

		// ---------- activation ----------

		static void AwakeAndEnable(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				if (!go.activeInHierarchy) return;
				if (!mb.m_Awoken)
				{
					mb.m_Awoken = true;
					Call(mb, "Awake");
				}
				if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && go.activeInHierarchy)
				{
					mb.m_OnEnableCalled = true;
					Call(mb, "OnEnable");
				}
			}
		}

		internal static void ActivateTree(GameObject go)
		{
			if (go.m_IsAsset || go.m_Pending || go.m_Destroyed || !go.activeInHierarchy) return;
			AwakeAndEnable(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
			}
		}

		internal static void DeactivateTree(GameObject go)
		{
			if (go.m_IsAsset || go.m_Pending || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				StopAllCoroutines(mb);
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Call(mb, "OnDisable");
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null) return;
			GameObject go = mb.m_GameObject;
			if (go.m_IsAsset || go.m_Pending || mb.m_Destroyed || !mb.m_Awoken || !go.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.m_Enabled && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		// ---------- destroy ----------

		struct PendingDestroy
		{
			public Object obj;
			public double time;
		}

		static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new PendingDestroy { obj = obj, time = Time.s_Time + t });
		}

		static void ProcessDestroyQueue()
		{
			for (int i = 0; i < s_DestroyQueue.Count;)
			{
				PendingDestroy d = s_DestroyQueue[i];
				if (d.time > Time.s_Time)
				{
					i++;
					continue;
				}
				s_DestroyQueue.RemoveAt(i);
				DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			Component asComponent = obj as Component;
			GameObject owner = (object)asComponent != null ? asComponent.m_GameObject : obj as GameObject;
			if ((object)owner != null && owner.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				if (!go.m_Pending && go.activeInHierarchy) DeactivateTree(go);
				if (go.m_Destroyed) return;
				Transform t = go.m_Transform;
				if (t.m_Parent != null)
				{
					t.m_Parent.m_Children.Remove(t);
					t.m_Parent = null;
				}
				DestroyTree(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = asComponent;
			if ((object)c == null)
			{
				obj.m_Destroyed = true;
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable");
			}
			if (c.m_Destroyed) return;
			FinishComponent(c);
			c.m_GameObject.m_Components.Remove(c);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!c.m_Destroyed) FinishComponent(c);
			}
			go.m_Destroyed = true;
		}

		static void FinishComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopAllCoroutines(mb);
				CancelInvoke(mb, null);
				if (mb.m_Awoken)
				{
					mb.m_Awoken = false;
					Call(mb, "OnDestroy");
				}
			}
			c.m_Destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		// ---------- messages ----------

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Methods[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			List<MethodInfo> bases = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					MethodInfo b = m.GetBaseDefinition();
					if (bases.Contains(b)) continue;
					bases.Add(b);
					list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static MethodInfo Method0(Type type, string name)
		{
			foreach (MethodInfo m in Methods(type, name))
			{
				if (m.GetParameters().Length == 0) return m;
			}
			return null;
		}

		static MethodInfo MethodFor(Type type, string name, object value, bool hasArg, out object[] args)
		{
			args = null;
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 && none == null) none = m;
				else if (ps.Length == 1 && one == null && hasArg)
				{
					Type pt = ps[0].ParameterType;
					if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) one = m;
				}
			}
			if (one != null)
			{
				args = new object[] { value };
				return one;
			}
			return none;
		}

		static object InvokeMethod(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			return result;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method0(mb.GetType(), name);
			if (m == null) return;
			IEnumerator routine = InvokeMethod(mb, m, null) as IEnumerator;
			// Any message here that returns an IEnumerator becomes a coroutine, Awake, OnEnable
			// and Update included; Unity runs only some messages, such as Start, as coroutines and
			// reports an error for Awake or Update declared that way.
			if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, routine, null);
		}

		internal static object CallByName(MonoBehaviour mb, string name, object value, bool hasArg)
		{
			object[] args;
			MethodInfo m = MethodFor(mb.GetType(), name, value, hasArg, out args);
			if (m == null) return null;
			return InvokeMethod(mb, m, args);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			if (!go.m_IsAsset && !go.m_Destroyed && go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_Destroyed) continue;
					object[] args;
					MethodInfo m = MethodFor(mb.GetType(), name, value, hasArg, out args);
					if (m == null) continue;
					received = true;
					IEnumerator routine = InvokeMethod(mb, m, args) as IEnumerator;
					if (routine != null && !mb.m_Destroyed && go.activeInHierarchy) StartCoroutine(mb, routine, null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// ---------- coroutines ----------

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: routine is null");
				return null;
			}
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = mb;
			co.m_MethodName = methodName;
			co.m_Root = routine;
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					return;
				}
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) co.m_Done = true;
					continue;
				}
				object y = top.Current;
				co.m_YieldFrame = Time.s_FrameCount;
				co.m_YieldedAtEndOfFrame = s_InEndOfFrame;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds)
				{
					co.m_Wait = Coroutine.Wait.Scaled;
					co.m_Until = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WaitForSecondsRealtime)
				{
					co.m_Wait = Coroutine.Wait.Realtime;
					co.m_Until = Time.s_Realtime + ((WaitForSecondsRealtime)y).m_Seconds;
				}
				else if (y is WaitForEndOfFrame) co.m_Wait = Coroutine.Wait.EndOfFrame;
				else if (y is AsyncOperation)
				{
					co.m_Wait = Coroutine.Wait.Async;
					co.m_Operation = (AsyncOperation)y;
				}
				else if (y is Coroutine)
				{
					co.m_Wait = Coroutine.Wait.Routine;
					co.m_Routine = (Coroutine)y;
				}
				else co.m_Wait = Coroutine.Wait.NextFrame;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (endOfFrame) return co.m_Wait == Coroutine.Wait.EndOfFrame && !(co.m_YieldedAtEndOfFrame && co.m_YieldFrame == Time.s_FrameCount);
			if (co.m_Wait == Coroutine.Wait.EndOfFrame || co.m_YieldFrame >= Time.s_FrameCount) return false;
			switch (co.m_Wait)
			{
				case Coroutine.Wait.Scaled: return Time.s_Time >= co.m_Until;
				case Coroutine.Wait.Realtime: return Time.s_Realtime >= co.m_Until;
				case Coroutine.Wait.Async: return co.m_Operation.m_IsDone;
				case Coroutine.Wait.Routine: return co.m_Routine.m_Done;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				MonoBehaviour mb = co.m_Owner;
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine, Coroutine coroutine, string methodName)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Done || !ReferenceEquals(co.m_Owner, mb)) continue;
				if (routine != null ? co.m_Root == routine : (object)coroutine != null ? ReferenceEquals(co, coroutine) : methodName != null && co.m_MethodName == methodName)
				{
					co.m_Done = true;
				}
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, mb)) co.m_Done = true;
			}
		}

		// ---------- Invoke ----------

		sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public double time;
			public float repeat;
			public bool cancelled;
		}

		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { owner = mb, name = name, time = Time.s_Time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (ReferenceEquals(e.owner, mb) && (name == null || e.name == name)) e.cancelled = true;
			}
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (!e.cancelled && ReferenceEquals(e.owner, mb) && (name == null || e.name == name)) return true;
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.cancelled) continue;
				if (e.owner.m_Destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (e.time > Time.s_Time) continue;
				if (e.repeat > 0f) e.time += e.repeat;
				else e.cancelled = true;
				if (!e.owner.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = Method0(e.owner.GetType(), e.name);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
					continue;
				}
				InvokeMethod(e.owner, m, null);
			}
		}

		// ---------- scenes ----------

		sealed class SceneEntry
		{
			public string name;
			public Action build;
		}

		static readonly List<SceneEntry> s_Scenes = new List<SceneEntry>();
		static readonly List<AsyncOperation> s_AsyncLoads = new List<AsyncOperation>();
		static int s_ActiveScene = -1;
		static int s_PendingLoad = -1;

		internal static void RegisterScene(string name, Action build)
		{
			int i = SceneIndex(name);
			if (i >= 0) s_Scenes[i].build = build;
			else s_Scenes.Add(new SceneEntry { name = name, build = build });
		}

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < s_Scenes.Count; i++)
			{
				if (s_Scenes[i].name == name) return i;
			}
			return -1;
		}

		internal static int SceneCount { get { return s_Scenes.Count; } }
		internal static int ActiveScene { get { return s_ActiveScene; } }
		internal static string SceneName(int index) { return index >= 0 && index < s_Scenes.Count ? s_Scenes[index].name : ""; }

		internal static void RequestLoad(int index) { s_PendingLoad = index; }

		internal static AsyncOperation RequestLoadAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_SceneIndex = index;
			s_AsyncLoads.Add(op);
			return op;
		}

		internal static GameObject[] SceneRoots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in LiveObjects())
			{
				if (go.m_Transform.m_Parent == null && !go.m_DontDestroy) roots.Add(go);
			}
			return roots.ToArray();
		}

		static void ProcessSceneLoads()
		{
			if (s_PendingLoad >= 0)
			{
				int index = s_PendingLoad;
				s_PendingLoad = -1;
				LoadSceneNow(index);
			}
			foreach (AsyncOperation op in s_AsyncLoads.ToArray())
			{
				if (!op.allowSceneActivation)
				{
					op.m_Progress = 0.9f;
					continue;
				}
				s_AsyncLoads.Remove(op);
				LoadSceneNow(op.m_SceneIndex);
				op.m_Progress = 1f;
				op.m_IsDone = true;
			}
		}

		static void LoadSceneNow(int index)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
			}
			Compact();
			s_ActiveScene = index;
			s_BuildingScene = true;
			BeginDefer();
			try
			{
				s_Scenes[index].build();
			}
			finally
			{
				s_BuildingScene = false;
				EndDefer();
			}
		}

		// ---------- resources ----------

		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, TextAsset> s_TextAssets = new Dictionary<string, TextAsset>();
		/// <summary>
		/// Only these four extensions are read as a TextAsset here; Unity also imports other text
		/// files, such as .csv, .html and .yaml, as TextAsset.
		/// </summary>
		static readonly string[] s_TextExtensions = { "txt", "xml", "json", "bytes" };
		internal static string s_ResourcesDirectory = "";

		static string LastSegment(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		internal static void DefinePrefab(string path, Func<GameObject> build)
		{
			s_PrefabBuilders[path] = build;
			s_Prefabs.Remove(path);
		}

		internal static void RegisterAsset(string path, Object asset)
		{
			if (string.IsNullOrEmpty(asset.m_Name)) asset.m_Name = LastSegment(path);
			s_Assets[path] = asset;
		}

		internal static Object Load(string path, Type type)
		{
			Func<GameObject> build;
			if (s_PrefabBuilders.TryGetValue(path, out build))
			{
				GameObject prefab;
				if (!s_Prefabs.TryGetValue(path, out prefab))
				{
					prefab = BuildAsset(build);
					prefab.m_Name = LastSegment(path);
					s_Prefabs[path] = prefab;
				}
				if (type == null || type.IsInstanceOfType(prefab)) return prefab;
			}
			Object asset;
			if (s_Assets.TryGetValue(path, out asset) && (type == null || type.IsInstanceOfType(asset))) return asset;
			if (type != null && !type.IsAssignableFrom(typeof(TextAsset))) return null;
			TextAsset text;
			if (s_TextAssets.TryGetValue(path, out text)) return text;
			foreach (string ext in s_TextExtensions)
			{
				string file = Path.Combine(s_ResourcesDirectory, path + "." + ext);
				if (!File.Exists(file)) continue;
				text = new TextAsset(File.ReadAllBytes(file));
				text.m_Name = LastSegment(path);
				s_TextAssets[path] = text;
				return text;
			}
			return null;
		}

		// ---------- player loop ----------

		static void StartPhase()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.m_Enabled || mb.m_GameObject.m_Pending || !mb.m_GameObject.activeInHierarchy) continue;
					mb.m_Started = true;
					any = true;
					Call(mb, "Start");
				}
			}
		}

		static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, name);
			}
		}

		internal static void Step(float dt)
		{
			Time.Advance(dt);
			StartPhase();
			while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				try
				{
					Broadcast("FixedUpdate");
					EngineHooks.RaiseFixedStep(Time.fixedDeltaTime);
				}
				finally
				{
					Time.s_InFixedStep = false;
				}
			}
			StartPhase();
			Broadcast("Update");
			RunCoroutines(false);
			EngineHooks.RaiseFrameStep(Time.deltaTime);
			Broadcast("LateUpdate");
			// OnGUI runs once per frame here; Unity calls it several times per frame, at least
			// once for the Layout event and once for Repaint.
			Broadcast("OnGUI");
			s_InEndOfFrame = true;
			RunCoroutines(true);
			s_InEndOfFrame = false;
			RunInvokes();
			ProcessSceneLoads();
			ProcessDestroyQueue();
			Compact();
			Input.EndFrame();
		}

		internal static void ApplicationFocus(bool focus)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Awoken && mb.isActiveAndEnabled) CallByName(mb, "OnApplicationFocus", focus, true);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_Objects) MarkDestroyed(go);
			foreach (GameObject go in s_Prefabs.Values) MarkDestroyed(go);
			s_Objects.Clear();
			s_Components.Clear();
			s_Behaviours.Clear();
			s_Pending.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_AsyncLoads.Clear();
			s_Prefabs.Clear();
			s_TextAssets.Clear();
			s_DeferDepth = 0;
			s_AssetDepth = 0;
			s_RuntimeID = 0;
			s_SceneID = 0;
			s_BuildingScene = false;
			s_InEndOfFrame = false;
			s_ActiveScene = -1;
			s_PendingLoad = -1;
		}
	}
}
