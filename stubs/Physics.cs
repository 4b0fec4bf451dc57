// Stand-in for the Unity engine's physics (UnityEngine.Rigidbody, SphereCollider, Physics, Ray,
// RaycastHit, Collision): bodies move each frame by their velocity and forces, slowed by drag as Unity
// applies it; spheres that touch bounce apart and both get OnCollisionEnter; raycasts hit the spheres.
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
		public void WakeUp() { }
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
		static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
		const float RESTITUTION = 0.9f;

		static List<SphereCollider> Spheres()
		{
			List<SphereCollider> list = new List<SphereCollider>();
			foreach (GameObject go in Loop.scene)
			{
				if (!go.activeInHierarchy) continue;
				SphereCollider c = go.GetComponent<SphereCollider>();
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
			foreach (SphereCollider s in Spheres())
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
			List<SphereCollider> spheres = Spheres();
			foreach (SphereCollider s in spheres)
			{
				Rigidbody rb = s.attachedRigidbody;
				if (rb != null) rb.Step(dt);
			}
			HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < spheres.Count; i++)
			{
				for (int j = i + 1; j < spheres.Count; j++)
				{
					SphereCollider a = spheres[i], b = spheres[j];
					Vector3 delta = b.transform.position - a.transform.position;
					float dist = delta.magnitude, reach = a.worldRadius + b.worldRadius;
					if (reach <= dist) continue;
					now.Add((a, b));
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					float ia = ra != null ? 1f / ra.mass : 0f, ib = rb != null ? 1f / rb.mass : 0f;
					if (ia + ib == 0f) continue;
					Vector3 n = dist > 1e-5f ? delta / dist : new Vector3(1, 0, 0);
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					float approach = Vector3.Dot(vb - va, n);
					if (approach < 0f)
					{
						float j2 = -(1f + RESTITUTION) * approach / (ia + ib);
						if (ra != null) ra.velocity -= n * (j2 * ia);
						if (rb != null) rb.velocity += n * (j2 * ib);
					}
					float overlap = reach - dist;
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
