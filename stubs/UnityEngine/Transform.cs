// Stand-in for the Unity engine's Transform: local/world position, rotation and scale in a parent hierarchy,
// children in sibling order, Find by path.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		internal virtual Vector3 LocalPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localPosition { get { return LocalPosition; } set { LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? LocalPosition : m_Parent.TransformPoint(LocalPosition); }
			set { LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion q = m_LocalRotation;
				for (Transform t = m_Parent; t != null; t = t.m_Parent) q = t.m_LocalRotation * q;
				return q;
			}
			set
			{
				m_LocalRotation = Quaternion.Normalize(m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value);
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				// Scales multiply axis by axis and ignore parent rotations, so a child turned 90
				// degrees about z under a parent scaled (2, 1, 1) reports (2, 1, 1) here, where
				// Unity, which reads the scale from the world matrix, reports about (1, 2, 1).
				for (Transform t = m_Parent; t != null; t = t.m_Parent) s = Vector3.Scale(t.m_LocalScale, s);
				return s;
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.LocalPosition;
			}
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Rotate(Vector3 eulers) { localRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_Children)
				{
					if (c.m_GameObject.m_Name == part)
					{
						found = c;
						break;
					}
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			GameObject go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool keep = root.m_GameObject.m_DontDestroy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			else go.m_DontDestroy = keep;
			if (worldPositionStays)
			{
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				position = wp;
			}
			bool nowActive = go.activeInHierarchy;
			if (wasActive == nowActive) return;
			if (nowActive) Runtime.ActivateTree(go);
			else Runtime.DeactivateTree(go);
		}

		List<Transform> Siblings()
		{
			return m_Parent != null ? m_Parent.m_Children : null;
		}

		public int GetSiblingIndex()
		{
			List<Transform> s = Siblings();
			if (s != null) return s.IndexOf(this);
			int i = 0;
			foreach (GameObject go in Runtime.LiveObjects())
			{
				if (go.m_Transform.m_Parent != null) continue;
				if (ReferenceEquals(go.m_Transform, this)) return i;
				i++;
			}
			return 0;
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> s = Siblings();
			// A root transform keeps its place here, while Unity's SetSiblingIndex on a root
			// object reorders it among the scene's root objects.
			if (s == null) return;
			s.Remove(this);
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
		}

		public IEnumerator GetEnumerator() { return new ChildEnumerator(this); }

		sealed class ChildEnumerator : IEnumerator
		{
			readonly Transform owner;
			int index = -1;

			public ChildEnumerator(Transform owner) { this.owner = owner; }
			public object Current { get { return owner.GetChild(index); } }
			public bool MoveNext() { return ++index < owner.childCount; }
			public void Reset() { index = -1; }
		}
	}
}
