// Part of the engine stand-in: Instantiate's deep copy of a GameObject hierarchy (or a single object) with the
// serialized fields copied and references into the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component) source = ((Component)original).m_GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if ((object)source == null)
			{
				Object copy = (Object)CreateInstance(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Runtime.BeginDefer();
			try
			{
				List<Component> pairs = new List<Component>();
				GameObject clone = CloneTree(source, map, pairs);
				for (int i = 0; i < pairs.Count; i += 2) CopyComponent(pairs[i], pairs[i + 1], map);
				clone.m_Name = source.m_Name + "(Clone)";
				Place(source.m_Transform, clone.m_Transform, parent, worldPositionStays, hasPose, position, rotation);
			}
			finally
			{
				Runtime.EndDefer();
			}
			return (Object)map[original];
		}

		static void Place(Transform src, Transform t, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (hasPose)
			{
				if (parent != null) t.SetParent(parent, false);
				t.position = position;
				t.rotation = rotation;
			}
			else if (parent != null)
			{
				if (worldPositionStays)
				{
					Vector3 wp = src.position;
					Quaternion wr = src.rotation;
					Vector3 ws = src.lossyScale;
					t.SetParent(parent, false);
					Vector3 ps = parent.lossyScale;
					t.m_LocalScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
					t.rotation = wr;
					t.position = wp;
				}
				else t.SetParent(parent, false);
			}
			else if (src.m_Parent != null)
			{
				Quaternion wr = src.rotation;
				Vector3 wp = src.position;
				t.rotation = wr;
				t.position = wp;
			}
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject dst = new GameObject(src.m_Name);
			dst.m_Tag = src.m_Tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			Transform st = src.m_Transform;
			Transform dt = st is RectTransform ? Runtime.MakeRectTransform(dst, typeof(RectTransform)) : dst.m_Transform;
			CopyTransform(st, dt);
			map[st] = dt;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component sc = src.m_Components[i];
				Component dc = (Component)CreateInstance(sc.GetType());
				Runtime.AttachComponent(dst, dc);
				map[sc] = dc;
				pairs.Add(sc);
				pairs.Add(dc);
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cc = CloneTree(child.m_GameObject, map, pairs);
				cc.m_Transform.m_Parent = dt;
				dt.m_Children.Add(cc.m_Transform);
			}
			return dst;
		}

		static void CopyTransform(Transform s, Transform d)
		{
			d.m_LocalRotation = s.m_LocalRotation;
			d.m_LocalScale = s.m_LocalScale;
			RectTransform rs = s as RectTransform;
			RectTransform rd = d as RectTransform;
			if (rs != null)
			{
				rd.m_AnchorMin = rs.m_AnchorMin;
				rd.m_AnchorMax = rs.m_AnchorMax;
				rd.m_Pivot = rs.m_Pivot;
				rd.m_SizeDelta = rs.m_SizeDelta;
				rd.m_AnchoredPosition = rs.m_AnchoredPosition;
				rd.m_LocalZ = rs.m_LocalZ;
			}
			else d.m_LocalPosition = s.m_LocalPosition;
		}

		static void CopyComponent(Component s, Component d, Dictionary<object, object> map)
		{
			Behaviour bs = s as Behaviour;
			if ((object)bs != null) ((Behaviour)d).m_Enabled = bs.m_Enabled;
			CopyFields(s, d, map, 0);
		}

		static bool IsCoreBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
		}

		static object CreateInstance(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
			return Activator.CreateInstance(t, true);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType) && !IsCoreBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == Runtime.EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType, true))) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
				}
			}
		}

		// As the engine's serializer leaves a new script component: the fields it saves are never null.
		internal static void FillSerializedDefaults(object o, int depth)
		{
			for (Type t = o.GetType(); t != null && t != typeof(object) && !IsCoreBase(t) && t.Assembly != Runtime.EngineAssembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(ft, true) || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
					object v = f.GetValue(o);
					if (v == null)
					{
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (depth < MaxDepth) v = CreateInstance(ft);
						f.SetValue(o, v);
					}
					if (v != null && !(v is string) && !ft.IsArray && !(v is IList) && depth < MaxDepth) FillSerializedDefaults(v, depth + 1);
				}
			}
		}

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
			if (t.Assembly == typeof(object).Assembly) return false;
			if (t.Assembly == Runtime.EngineAssembly) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType;
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			Object o = v as Object;
			if ((object)o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object item in l) r.Add(CloneValue(item, map, depth));
				return r;
			}
			if (t.Assembly == typeof(object).Assembly) return v;
			if (t.IsValueType)
			{
				if (t.Assembly == Runtime.EngineAssembly) return v;
				object r = CreateInstance(t);
				CopyFields(v, r, map, depth + 1);
				return r;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && depth < MaxDepth)
			{
				object r = CreateInstance(t);
				CopyFields(v, r, map, depth + 1);
				return r;
			}
			return v;
		}
	}
}
