// Stand-in for the Unity engine's Camera: perspective or orthographic projection from its transform onto the
// screen (Screen.width x Screen.height); renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float[] layerCullDistances = new float[32];
		public bool orthographic;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		/// <summary>
		/// Always taken from the screen size here, where in Unity the aspect can also be set and
		/// the camera then keeps the set value.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// half the view's height and width at distance 1 (perspective) or in world units (orthographic)
		void HalfExtents(out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfWidth, halfHeight;
			HalfExtents(out halfWidth, out halfHeight);
			float depth = orthographic ? 1f : local.z;
			return new Vector3(0.5f + 0.5f * local.x / (depth * halfWidth), 0.5f + 0.5f * local.y / (depth * halfHeight), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfWidth, halfHeight;
			HalfExtents(out halfWidth, out halfHeight);
			float depth = orthographic ? 1f : position.z;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth * depth, (position.y / Screen.height * 2f - 1f) * halfHeight * depth, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(start, orthographic ? transform.forward : start - transform.position);
		}
	}
}
