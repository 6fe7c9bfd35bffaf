// Stand-in for the Unity engine's ScrollRect: the normalized scroll positions, read from and written to
// the content's placement inside the view (the viewport, or this object when there is none), and the
// content's decelerating glide at velocity, held inside the view's bounds.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Normalized scroll positions are read and written by placing the content inside the view, and
	/// a glide slows the velocity by a fixed factor of 0.135 per second, which is Unity's default
	/// rate but can be changed in Unity. Unity's default elastic movement lets content overshoot
	/// and spring back, while this stub clamps the position at the bounds and stops the glide; it
	/// also has no dragging and no inertia switch.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public Vector2 velocity;

		const float decelerationRate = 0.135f;

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		RectTransform viewRect
		{
			get { return viewport != null ? viewport : (RectTransform)transform; }
		}

		static float Axis(Vector2 v, int axis)
		{
			return axis == 0 ? v.x : v.y;
		}

		static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : v.y;
		}

		// View extent along an axis, in the view's local space.
		void ViewBounds(int axis, out float min, out float size)
		{
			Rect r = viewRect.rect;
			min = axis == 0 ? r.x : r.y;
			size = axis == 0 ? r.width : r.height;
		}

		// Content extent along an axis, in the view's local space (the content is a child of the view).
		void ContentBounds(int axis, out float min, out float size)
		{
			float viewMin, viewSize;
			ViewBounds(axis, out viewMin, out viewSize);
			float anchorMin = Axis(content.anchorMin, axis);
			float anchorMax = Axis(content.anchorMax, axis);
			float pivot = Axis(content.pivot, axis);
			float scale = Axis(content.localScale, axis);
			float anchorRef = viewMin + viewSize * (anchorMin + (anchorMax - anchorMin) * pivot);
			float pivotPos = anchorRef + Axis(content.anchoredPosition, axis);
			float ownSize = Axis(content.sizeDelta, axis) + (anchorMax - anchorMin) * viewSize;
			size = ownSize * scale;
			min = pivotPos - pivot * size;
		}

		float GetNormalizedPosition(int axis)
		{
			float viewMin, viewSize, contentMin, contentSize;
			ViewBounds(axis, out viewMin, out viewSize);
			ContentBounds(axis, out contentMin, out contentSize);
			if (contentSize <= viewSize)
				return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		void SetNormalizedPosition(float value, int axis)
		{
			float viewMin, viewSize, contentMin, contentSize;
			ViewBounds(axis, out viewMin, out viewSize);
			ContentBounds(axis, out contentMin, out contentSize);
			float newMin = viewMin - value * (contentSize - viewSize);
			Vector2 position = content.anchoredPosition;
			if (axis == 0)
				position.x += newMin - contentMin;
			else
				position.y += newMin - contentMin;
			content.anchoredPosition = position;
		}

		void LateUpdate()
		{
			if (content == null || (velocity.x == 0f && velocity.y == 0f))
				return;
			float dt = Time.unscaledDeltaTime;
			for (int axis = 0; axis < 2; axis++)
			{
				float v = axis == 0 ? velocity.x : velocity.y;
				float viewMin, viewSize, contentMin, contentSize;
				ViewBounds(axis, out viewMin, out viewSize);
				ContentBounds(axis, out contentMin, out contentSize);
				if (!(axis == 0 ? horizontal : vertical) || contentSize <= viewSize)
					v = 0f;
				v *= (float)System.Math.Pow(decelerationRate, dt);
				if (Mathf.Abs(v) < 1f)
					v = 0f;
				if (v != 0f)
				{
					Vector2 position = content.anchoredPosition;
					if (axis == 0)
						position.x += v * dt;
					else
						position.y += v * dt;
					content.anchoredPosition = position;
					float normalized = GetNormalizedPosition(axis);
					if (normalized < 0f || normalized > 1f)
					{
						SetNormalizedPosition(Mathf.Clamp01(normalized), axis);
						v = 0f;
					}
				}
				if (axis == 0)
					velocity.x = v;
				else
					velocity.y = v;
			}
		}
	}
}
