// Stand-in for the Unity engine's physics: plain, with no collision response. Bodies move by
// their velocity and gravity; world-aligned boxes that start or stop overlapping get the trigger
// or collision messages; rays are tested against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Physics {
		/// <summary>
		/// Nothing in this stub reads this field, while in Unity it sets how many solver iterations
		/// are used.
		/// </summary>
		public static int solverIterationCount = 6;
		/// <summary>
		/// Private here, so gravity cannot be changed, unlike Unity's public settable
		/// Physics.gravity.
		/// </summary>
		static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() { return Engine.Components<Collider>(false).Where(c => c.enabled).ToList(); }

		internal static void Simulate(float dt) {
			foreach (Rigidbody body in Engine.Components<Rigidbody>(false)) {
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
			}
			List<Collider> colliders = Colliders();
			bool[] bodies = colliders.Select(c => c.rigidbody != null).ToArray();
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					// Any body on either side is enough here, kinematic included, and collision
					// messages are sent too. In Unity, two colliders whose only rigidbodies are
					// kinematic send trigger messages but no collision messages.
					if (a.gameObject == b.gameObject || !(bodies[i] || bodies[j])) continue;
					Vector3 d = a.Center - b.Center, e = a.Extents + b.Extents;
					if (Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z) touching.Add((a, b));
				}
			}
			foreach (var pair in touching.Where(p => !contacts.Contains(p)).ToList())
				Tell(pair, "Enter");
			foreach (var pair in contacts.Where(p => !touching.Contains(p)).ToList())
				if (colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)) Tell(pair, "Exit");
			contacts = touching;
		}

		static void Tell((Collider a, Collider b) pair, string phase) {
			bool trigger = pair.a.isTrigger || pair.b.isTrigger;
			Engine.Send(pair.a.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)pair.b : new Collision(pair.b));
			Engine.Send(pair.b.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)pair.a : new Collision(pair.a));
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// The nearest box along the ray within maxDistance; a box holding the start is passed by.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders()) {
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				Vector3 lo = c.Center - c.Extents, hi = c.Center + c.Extents;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++) {
					float o = Axis(origin, i), v = Axis(dir, i), min = Axis(lo, i), max = Axis(hi, i);
					if (Math.Abs(v) < 1e-9f) {
						if (o < min || o > max) exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (min - o) / v, t2 = (max - o) / v;
					if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); axis = i; }
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter < 0 || enter > exit || enter > best) continue;
				best = enter;
				found = true;
				Vector3 normal = Vector3.zero;
				if (axis == 0) normal.x = -Math.Sign(dir.x); else if (axis == 1) normal.y = -Math.Sign(dir.y); else normal.z = -Math.Sign(dir.z);
				hitInfo = new RaycastHit { point = origin + dir * enter, normal = normal, transform = c.transform };
			}
			return found;
		}

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	}
}
