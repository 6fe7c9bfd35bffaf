// Stand-in for the Unity engine's Physics: gravity, raycasts against collider bounds, and the fixed step that moves
// rigidbodies, pushes them out of solid colliders and sends OnTriggerEnter/Exit and OnCollisionEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Models each enabled collider as the axis-aligned box or sphere from Collider.WorldShape, so
	/// raycasts and contacts follow those shapes rather than real collider geometry. Each fixed
	/// step integrates rigidbodies and pushes penetrating pairs apart by their depth. It records
	/// touching pairs in s_Touching so that enter and exit messages fire once, and queues every
	/// message until all pairs are resolved.
	/// </summary>
	public static class Physics
	{
		// how far apart two touching colliders may drift before their contact ends
		const float contactSkin = 0.01f;
		const int ignoreRaycastLayer = 2;

		static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		static Dictionary<Pair, bool> s_Touching = new Dictionary<Pair, bool>();

		static Physics() { EngineHooks.fixedStep += Step; }

		internal static void Hook() { }

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		/// <summary>
		/// A mesh collider is hit at the box of its mesh bounds, as MeshCollider.WorldShape gives
		/// it, not at its triangles.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || c.gameObject.layer == ignoreRaycastLayer) continue;
				bool sphere;
				float radius;
				Bounds box = c.WorldShape(out sphere, out radius);
				float distance;
				if (!(sphere ? RaySphere(ray, box.center, radius, out distance) : RayBox(ray, box, out distance))) continue;
				if (distance > nearest) continue;
				nearest = distance;
				found = true;
				hitInfo.m_Collider = c;
				hitInfo.m_Distance = distance;
				hitInfo.m_Point = ray.GetPoint(distance);
			}
			return found;
		}

		static bool RayBox(Ray ray, Bounds box, out float distance)
		{
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			distance = tMin;
			// a ray starting inside a collider does not hit it
			return tMax >= tMin && tMin >= 0f;
		}

		static bool RaySphere(Ray ray, Vector3 center, float radius, out float distance)
		{
			Vector3 oc = ray.origin - center;
			float b = Vector3.Dot(oc, ray.direction);
			float c = oc.sqrMagnitude - radius * radius;
			float disc = b * b - c;
			distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			return disc >= 0f && c > 0f && distance >= 0f;
		}

		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;

			public Pair(Collider x, Collider y)
			{
				bool swap = x.GetInstanceID() > y.GetInstanceID();
				a = swap ? y : x;
				b = swap ? x : y;
			}

			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return a.GetInstanceID() * 397 ^ b.GetInstanceID(); }
		}

		struct Shape
		{
			public Collider collider;
			public Rigidbody body;
			public Bounds box;
			public bool sphere;
			public float radius;
		}

		/// <summary>
		/// Layers are not consulted when pairing colliders, while Unity filters pairs through its
		/// layer collision matrix. No Stay messages are sent for any pair.
		/// </summary>
		static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Integrate(dt);

			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled) continue;
				Shape s = new Shape();
				s.collider = c;
				s.body = c.attachedRigidbody;
				s.box = c.WorldShape(out s.sphere, out s.radius);
				shapes.Add(s);
			}

			Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape p = shapes[i];
				if (p.body == null) continue;
				for (int j = 0; j < shapes.Count; j++)
				{
					Shape q = shapes[j];
					if (j == i || ReferenceEquals(q.body, p.body) || (q.body != null && j < i)) continue;
					bool trigger = p.collider.isTrigger || q.collider.isTrigger;
					if (!trigger && p.body.isKinematic && (q.body == null || q.body.isKinematic)) continue;
					float depth;
					Vector3 normal, point;
					Overlap(p, q, out depth, out normal, out point);
					Pair key = new Pair(p.collider, q.collider);
					bool was = s_Touching.ContainsKey(key);
					if (depth <= -contactSkin || (depth <= 0f && !was)) continue;
					if (!trigger)
					{
						bool pMoving = p.body.Moving, qMoving = q.body != null && q.body.Moving;
						if (pMoving && q.body != null && !q.body.isKinematic) q.body.WakeUp();
						if (qMoving && !p.body.isKinematic) p.body.WakeUp();
						pMoving = p.body.Moving;
						qMoving = q.body != null && q.body.Moving;
						if (!pMoving && !qMoving)
						{
							if (was) touching[key] = false;
							continue;
						}
						if (depth > 0f)
						{
							float share = pMoving && qMoving ? 0.5f : 1f;
							if (pMoving) p.body.Push(normal * depth * share, normal);
							if (qMoving) q.body.Push(-normal * depth * share, -normal);
						}
					}
					touching[key] = trigger;
					if (!was) messages.Add(trigger ? TriggerMessage("OnTriggerEnter", p, q) : CollisionMessage(p, q, normal, point));
				}
			}

			HashSet<Collider> present = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
			foreach (Shape s in shapes) present.Add(s.collider);
			// Only trigger pairs, stored as true, get an exit message. A collision pair that
			// separates ends silently, where Unity would send OnCollisionExit.
			foreach (KeyValuePair<Pair, bool> old in s_Touching)
			{
				// a collider that was disabled, deactivated or destroyed leaves without a message, as in Unity
				if (!old.Value || touching.ContainsKey(old.Key) || !present.Contains(old.Key.a) || !present.Contains(old.Key.b)) continue;
				Shape p = new Shape(), q = new Shape();
				p.collider = old.Key.a;
				p.body = p.collider.attachedRigidbody;
				q.collider = old.Key.b;
				q.body = q.collider.attachedRigidbody;
				messages.Add(TriggerMessage("OnTriggerExit", p, q));
			}
			s_Touching = touching;

			foreach (Action send in messages) send();
		}

		// Unity sends trigger messages to each collider's object and to its rigidbody's object.
		static Action TriggerMessage(string message, Shape p, Shape q)
		{
			return () =>
			{
				Send(p.collider.gameObject, message, q.collider);
				if (p.body != null && p.body.gameObject != p.collider.gameObject) Send(p.body.gameObject, message, q.collider);
				Send(q.collider.gameObject, message, p.collider);
				if (q.body != null && q.body.gameObject != q.collider.gameObject) Send(q.body.gameObject, message, p.collider);
			};
		}

		// Collision messages go to the rigidbody's object (or the collider's own when it has none), with the
		// contact normal pointing toward the receiver.
		static Action CollisionMessage(Shape p, Shape q, Vector3 normal, Vector3 point)
		{
			return () =>
			{
				Send(p.body.gameObject, "OnCollisionEnter", NewCollision(p.collider, q.collider, normal, point));
				GameObject other = q.body != null ? q.body.gameObject : q.collider.gameObject;
				Send(other, "OnCollisionEnter", NewCollision(q.collider, p.collider, -normal, point));
			};
		}

		static Collision NewCollision(Collider self, Collider other, Vector3 normal, Vector3 point)
		{
			ContactPoint contact = new ContactPoint();
			contact.m_Point = point;
			contact.m_Normal = normal;
			contact.m_ThisCollider = self;
			contact.m_OtherCollider = other;
			Collision collision = new Collision();
			collision.m_Collider = other;
			collision.m_Contacts = new ContactPoint[] { contact };
			return collision;
		}

		static void Send(GameObject target, string message, object argument)
		{
			if (target != null) target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}

		// depth > 0 is penetration (< 0 separation); the normal points from q toward p
		static void Overlap(Shape p, Shape q, out float depth, out Vector3 normal, out Vector3 point)
		{
			if (p.sphere && q.sphere)
			{
				Vector3 d = p.box.center - q.box.center;
				float distance = d.magnitude;
				normal = distance > 0f ? d / distance : Vector3.up;
				depth = p.radius + q.radius - distance;
				point = q.box.center + normal * q.radius;
			}
			else if (p.sphere)
				SphereBox(p.box.center, p.radius, q.box, out depth, out normal, out point);
			else if (q.sphere)
			{
				SphereBox(q.box.center, q.radius, p.box, out depth, out normal, out point);
				normal = -normal;
			}
			else
			{
				Vector3 pMin = p.box.min, pMax = p.box.max, qMin = q.box.min, qMax = q.box.max;
				depth = float.PositiveInfinity;
				normal = Vector3.up;
				for (int i = 0; i < 3; i++)
				{
					float overlap = Mathf.Min(pMax[i], qMax[i]) - Mathf.Max(pMin[i], qMin[i]);
					if (overlap >= depth) continue;
					depth = overlap;
					normal = Vector3.zero;
					normal[i] = p.box.center[i] >= q.box.center[i] ? 1f : -1f;
				}
				point = (Vector3.Max(pMin, qMin) + Vector3.Min(pMax, qMax)) * 0.5f;
			}
		}

		// the normal points from the box toward the sphere's centre
		static void SphereBox(Vector3 center, float radius, Bounds box, out float depth, out Vector3 normal, out Vector3 point)
		{
			Vector3 closest = box.ClosestPoint(center);
			Vector3 d = center - closest;
			float distance = d.magnitude;
			if (distance > 0f)
			{
				normal = d / distance;
				depth = radius - distance;
				point = closest;
				return;
			}
			// the centre is inside the box: leave through the nearest face
			Vector3 min = box.min, max = box.max;
			float best = float.PositiveInfinity;
			normal = Vector3.up;
			point = center;
			for (int i = 0; i < 3; i++)
			{
				float toMin = center[i] - min[i], toMax = max[i] - center[i];
				if (toMin < best) { best = toMin; normal = Vector3.zero; normal[i] = -1f; point = center; point[i] = min[i]; }
				if (toMax < best) { best = toMax; normal = Vector3.zero; normal[i] = 1f; point = center; point[i] = max[i]; }
			}
			depth = radius + best;
		}
	}
}
