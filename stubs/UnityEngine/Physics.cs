// Stand-in for Unity's physics, kept plain: a non-kinematic Rigidbody moves by its velocity each fixed step,
// forces change its velocity by force/mass per step; no gravity, wheel or collision simulation (the host
// delivers collisions and triggers with SendMessage). Physics.Raycast finds the nearest enabled BoxCollider.
using System;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public bool isKinematic;

		public void AddForce (float x, float y, float z) => velocity += new Vector3 (x, y, z) * (0.02f / mass);
		public void AddForceAtPosition (Vector3 force, Vector3 position) => velocity += force * (0.02f / mass);
		public void AddTorque (Vector3 torque) => angularVelocity += torque * (0.02f / mass);

		internal void Step (float dt) {
			transform.position += velocity * dt;
			transform.rotation = Quaternion.AngleAxis (angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct ContactPoint {
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision {
		public GameObject gameObject;
		public Transform transform;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public struct WheelHit {
		public Vector3 point;
	}

	public class WheelCollider : Collider {
		public float steerAngle;
		public float motorTorque;
		public float brakeTorque;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public bool isGrounded = true;

		public bool GetGroundHit (out WheelHit hit) {
			hit = new WheelHit { point = transform.position - transform.up * radius };
			return isGrounded;
		}
	}

	public static class Physics {
		// The default mask leaves out layer 2, Ignore Raycast.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = ~(1 << 2)) {
			hitInfo = default;
			float nearest = maxDistance;
			foreach (BoxCollider box in Engine.objects.Where (g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.Select (g => g.GetComponent<BoxCollider> ()).Where (b => b && b.enabled).ToList ()) {
				// The ray in the box's own space: a slab test against its half size.
				Vector3 o = box.transform.InverseTransformPoint (ray.origin) - box.center;
				Vector3 d = box.transform.InverseTransformPoint (ray.origin + ray.direction) - box.center - o;
				float near = 0, far = nearest;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float half = (axis == 0 ? box.size.x : axis == 1 ? box.size.y : box.size.z) / 2;
					if (MathF.Abs (da) < 1e-9f) {
						if (MathF.Abs (oa) > half) {
							far = -1;
						}
						continue;
					}
					float t1 = (-half - oa) / da, t2 = (half - oa) / da;
					near = MathF.Max (near, MathF.Min (t1, t2));
					far = MathF.Min (far, MathF.Max (t1, t2));
				}
				if (near <= far && near > 0) {
					nearest = near;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, collider = box };
				}
			}
			return hitInfo.collider;
		}
	}
}
