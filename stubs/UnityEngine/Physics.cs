// Stand-in for the Unity engine: the least physics that lets shots land. Bodies fall under
// gravity with drag; colliders are boxes, taken as the world-aligned box around them. A body
// entering or leaving a trigger sends OnTriggerEnter/Exit to both objects, checked at sub-steps
// short enough that a fast ball cannot pass over a trigger; a solid collider stops a body on the
// face it comes through (a falling ball on its top face) and sends it back, slower. No collisions
// between bodies, no spin.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component {
		public float mass = 1f, drag = 0f, angularDrag = 0.05f;
		public Vector3 velocity;
		bool kinematic;
		internal Vector3 pending;
		internal HashSet<Collider> inside = new HashSet<Collider>();

		/// <summary>A kinematic body is moved only by scripts; making it kinematic stops it.</summary>
		public bool isKinematic {
			get { return kinematic; }
			set { kinematic = value; if (value) velocity = Vector3.zero; }
		}
		/// <summary>Forces add up until the next physics step, which applies them for one fixed step.</summary>
		public void AddForce (Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Force) pending += force * (Time.fixedDeltaTime / mass);
			else if (mode == ForceMode.Acceleration) pending += force * Time.fixedDeltaTime;
			else if (mode == ForceMode.Impulse) pending += force / mass;
			else pending += force;
		}
		public void AddRelativeForce (Vector3 force) { AddForce(transform.rotation * force, ForceMode.Force); }
	}

	public class Collider : Component {
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public bool isTrigger;

		internal void Bounds (float grow, out Vector3 min, out Vector3 max) {
			Quaternion r = transform.rotation;
			Vector3 a = r * Vector3.right, b = r * Vector3.up, c = r * Vector3.forward, half = Vector3.one * grow;
			for (int i = 0; i < 3; i++) half[i] += (Math.Abs(a[i]) * size.x + Math.Abs(b[i]) * size.y + Math.Abs(c[i]) * size.z) / 2;
			Vector3 m = transform.position + r * center;
			min = m - half;
			max = m + half;
		}
		internal bool Contains (Vector3 p, float grow = 0f) {
			Vector3 min, max;
			Bounds(grow, out min, out max);
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}
	}

	public static class Physics {
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		/// <summary>Share of its speed a body keeps when a solid sends it back.</summary>
		const float Bounciness = 0.8f;
		const float SubStep = 0.02f;

		internal static void Step () {
			float dt = Time.fixedDeltaTime;
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.Active()) {
				foreach (Component c in go.components) if (c is Collider && !c.destroyed) colliders.Add((Collider)c);
			}
			foreach (GameObject go in Engine.Active()) {
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb == null) continue;
				Vector3 change = rb.pending;
				rb.pending = Vector3.zero;
				if (rb.isKinematic) {
					Touch(rb, colliders);
					continue;
				}
				rb.velocity = (rb.velocity + change + gravity * dt) * Mathf.Clamp01(1f - rb.drag * dt);
				Collider own = go.GetComponent<Collider>();
				float radius = own ? own.size.y / 2 : 0f;
				int n = Math.Min(50, Math.Max(1, (int)Math.Ceiling(rb.velocity.magnitude * dt / SubStep)));
				for (int i = 0; i < n; i++) {
					Vector3 from = rb.transform.position, to = from + rb.velocity * (dt / n);
					foreach (Collider c in colliders) {
						if (!c.isTrigger && !c.rigidbody && c.Contains(to, radius) && !c.Contains(from, radius)) to = Hit(rb, c, radius, from, to);
					}
					rb.transform.position = to;
					Touch(rb, colliders);
				}
			}
		}

		/// <summary>Stops the body on the face of the solid that it came through and sends it back.</summary>
		static Vector3 Hit (Rigidbody rb, Collider c, float radius, Vector3 from, Vector3 to) {
			Vector3 min, max;
			c.Bounds(radius, out min, out max);
			int axis = -1;
			float latest = -1f, face = 0f;
			for (int i = 0; i < 3; i++) {
				float f = from[i] <= min[i] ? min[i] : (from[i] >= max[i] ? max[i] : float.NaN);
				if (float.IsNaN(f) || to[i] == from[i]) continue;
				float t = (f - from[i]) / (to[i] - from[i]);
				if (t > latest) { latest = t; axis = i; face = f; }
			}
			if (axis < 0) return to;
			to[axis] = face;
			Vector3 v = rb.velocity;
			v[axis] = -v[axis];
			rb.velocity = v * Bounciness;
			return to;
		}

		static void Touch (Rigidbody rb, List<Collider> colliders) {
			Collider own = rb.GetComponent<Collider>();
			Vector3 p = rb.transform.position;
			rb.inside.RemoveWhere(c => !colliders.Contains(c));
			foreach (Collider c in colliders) {
				if (!c.isTrigger || c.gameObject == rb.gameObject) continue;
				bool now = c.Contains(p);
				if (now && rb.inside.Add(c)) {
					Engine.Send(c.gameObject, "OnTriggerEnter", own);
					Engine.Send(rb.gameObject, "OnTriggerEnter", c);
				} else if (!now && rb.inside.Remove(c)) {
					Engine.Send(c.gameObject, "OnTriggerExit", own);
					Engine.Send(rb.gameObject, "OnTriggerExit", c);
				}
			}
		}
	}
}
