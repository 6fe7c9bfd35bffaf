// Stand-in for the Unity engine's RectTransform: a Transform placed by anchors, pivot, size and anchored position
// inside its parent's rectangle.
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_AnchoredPosition;
		internal float m_LocalZ;

		internal RectTransform() { }

		Vector2 ParentSize()
		{
			RectTransform p = m_Parent as RectTransform;
			return p == null ? Vector2.zero : p.rect.size;
		}

		Vector2 AnchorReference()
		{
			RectTransform p = m_Parent as RectTransform;
			if (p == null) return Vector2.zero;
			Rect r = p.rect;
			Vector2 a = new Vector2(m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x, m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
			return r.min + Vector2.Scale(r.size, a);
		}

		internal override Vector3 LocalPosition
		{
			get
			{
				Vector2 a = AnchorReference() + m_AnchoredPosition;
				return new Vector3(a.x, a.y, m_LocalZ);
			}
			set
			{
				m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
				m_LocalZ = value.z;
			}
		}

		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalZ); }
			set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalZ = value.z; }
		}

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize();
				float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x;
				float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}
	}
}
