// Stand-in for the Unity engine's physics (UnityEngine.Rigidbody, SphereCollider, Physics, Ray,
// RaycastHit, Collision, BoxCollider): bodies move each frame by their velocity and forces, slowed by drag
// as Unity applies it; a sphere that touches another sphere or a box bounces off it and both get
// OnCollisionEnter; raycasts hit the spheres.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		Vector3 force;
		public void AddForce(Vector3 f) { force += f; }
		/// <summary>
		/// This stub has no sleeping bodies, so Unity's WakeUp has nothing to do here and its body
		/// is empty.
		/// </summary>
		public void WakeUp() { }
		/// <summary>
		/// No gravity is added here, so a body falls only under forces passed to AddForce, as if
		/// Unity's useGravity were off.
		/// </summary>
		internal void Step(float dt)
		{
			velocity += force / mass * dt;
			force = Vector3.zero;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Only the collider's own game object is searched. Unity also reports a Rigidbody found on
		/// a parent.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	// An unrotated box, the unit cube scaled by its transform.
	public class BoxCollider : Collider { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		const float RESTITUTION = 0.9f;

		static List<T> Colliders<T>() where T : Collider
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Loop.scene)
			{
				if (!go.activeInHierarchy) continue;
				T c = go.GetComponent<T>();
				if (c != null && c.enabled) list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hit, maxDistance);
		}

		// A sphere that holds the ray's origin is not hit, as in Unity.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			// Box colliders are never hit here, because only spheres are tested. Unity's raycasts
			// can hit colliders of any shape.
			foreach (SphereCollider s in Colliders<SphereCollider>())
			{
				float r = s.worldRadius;
				Vector3 oc = origin - s.transform.position;
				float c = Vector3.Dot(oc, oc) - r * r;
				if (c <= 0f) continue;
				float b = Vector3.Dot(oc, d);
				float disc = b * b - c;
				if (disc < 0f) continue;
				float t = -b - Mathf.Sqrt(disc);
				if (t < 0f || maxDistance < t || (found && hit.distance <= t)) continue;
				hit.distance = t;
				hit.point = origin + d * t;
				hit.collider = s;
				found = true;
			}
			return found;
		}

		internal static void Simulate(float dt)
		{
			List<SphereCollider> spheres = Colliders<SphereCollider>();
			foreach (SphereCollider s in spheres)
			{
				Rigidbody rb = s.attachedRigidbody;
				if (rb != null) rb.Step(dt);
			}
			List<Collider> all = new List<Collider>(spheres);
			all.AddRange(Colliders<BoxCollider>());
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < spheres.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					SphereCollider a = spheres[i];
					Collider b = all[j];
					Vector3 n;
					float overlap;
					if (!Touch(a, b, out n, out overlap)) continue;
					now.Add((a, b));
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					float ia = ra != null ? 1f / ra.mass : 0f, ib = rb != null ? 1f / rb.mass : 0f;
					if (ia + ib == 0f) continue;
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					float approach = Vector3.Dot(vb - va, n);
					if (approach < 0f)
					{
						float j2 = -(1f + RESTITUTION) * approach / (ia + ib);
						if (ra != null) ra.velocity -= n * (j2 * ia);
						if (rb != null) rb.velocity += n * (j2 * ib);
					}
					a.transform.position -= n * (overlap * ia / (ia + ib));
					b.transform.position += n * (overlap * ib / (ia + ib));
					if (touching.Contains((a, b))) continue;
					Vector3 point = a.transform.position + n * a.worldRadius;
					messages.Add(() => Enter(a.gameObject, b.gameObject, va - vb, point));
					messages.Add(() => Enter(b.gameObject, a.gameObject, vb - va, point));
				}
			}
			touching = now;
			foreach (Action m in messages) m();
		}

		// Whether a sphere touches another collider; n points from the sphere to it.
		static bool Touch(SphereCollider a, Collider b, out Vector3 n, out float overlap)
		{
			Vector3 delta;
			if (b is SphereCollider)
			{
				delta = b.transform.position - a.transform.position;
				overlap = a.worldRadius + ((SphereCollider)b).worldRadius - delta.magnitude;
			}
			else
			{
				// The nearest point of the box to the centre, or with the centre inside, its nearest side.
				Vector3 p = a.transform.position - b.transform.position, half = b.transform.lossyScale * 0.5f;
				Vector3 q = new Vector3(Mathf.Clamp(p.x, -half.x, half.x), Mathf.Clamp(p.y, -half.y, half.y), Mathf.Clamp(p.z, -half.z, half.z));
				delta = q - p;
				overlap = a.worldRadius - delta.magnitude;
				if (delta.magnitude <= 1e-5f)
				{
					float dx = half.x - Math.Abs(p.x), dz = half.z - Math.Abs(p.z);
					delta = dx < dz ? new Vector3(-Math.Sign(p.x), 0, 0) : new Vector3(0, 0, -Math.Sign(p.z));
					overlap = a.worldRadius + Math.Min(dx, dz);
				}
			}
			n = delta.magnitude > 1e-5f ? delta.normalized : new Vector3(1, 0, 0);
			return 0f < overlap;
		}

		static void Enter(GameObject self, GameObject other, Vector3 relative, Vector3 point)
		{
			if (self.destroyed || other.destroyed) return;
			Collision c = new Collision { gameObject = other, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point } } };
			foreach (Component comp in self.components.ToArray())
			{
				if (comp is MonoBehaviour && ((MonoBehaviour)comp).isActiveAndEnabled) Loop.Send(comp, "OnCollisionEnter", c);
			}
		}
	}
}
