// Stand-in for Unity's physics, without dynamics: colliders and rigid bodies hold their values,
// forces are not applied. Raycasts hit box colliders; overlapping box colliders send the trigger
// and collision messages once a fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag;
		public bool isKinematic, freezeRotation;
		/// <summary>
		/// Forces and torques are ignored in this stub, while Unity's Rigidbody adds them to the
		/// body's motion in its physics steps.
		/// </summary>
		public void AddRelativeForce(float x, float y, float z) { }
		public void AddRelativeTorque(float x, float y, float z) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = (Rigidbody)t.gameObject.GetComponent(typeof(Rigidbody));
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, rpm, radius = 0.5f;
	}

	[Serializable]
	public struct SoftJointLimit
	{
		public float limit, spring, damper, bouncyness;
	}

	[Serializable]
	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring, positionDamper, maximumForce;
	}

	public class ConfigurableJoint : Component
	{
		public Rigidbody connectedBody;
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimit linearLimit;
		public JointDrive zDrive;
		public Vector3 axis;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody r = collider.attachedRigidbody;
				return r != null ? r.transform : collider.transform;
			}
		}
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		/// <summary>The pairs that touched in the last pass, and whether each was a trigger.</summary>
		static readonly Dictionary<long, KeyValuePair<BoxCollider[], bool>> touching = new Dictionary<long, KeyValuePair<BoxCollider[], bool>>();

		internal static void Clear() { touching.Clear(); }

		static List<BoxCollider> Boxes()
		{
			List<BoxCollider> list = new List<BoxCollider>();
			foreach (GameObject go in Host.Objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is BoxCollider && !c.destroyed && ((BoxCollider)c).enabled) list.Add((BoxCollider)c);
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }

		/// <summary>The nearest box collider on the ray within distance, on a layer in the mask.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = distance;
			bool found = false;
			foreach (BoxCollider box in Boxes())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Matrix4x4 toLocal = box.transform.worldToLocalMatrix;
				Vector3 o = toLocal.MultiplyPoint3x4(origin) - box.center;
				Vector3 d = toLocal.MultiplyVector(dir);
				Vector3 half = box.size * 0.5f;
				float tmin = 0, tmax = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < -half[i] || o[i] > half[i]) miss = true; continue; }
					float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > tmin) { tmin = t1; axis = i; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) miss = true;
				}
				// A ray whose origin lies inside a box still hits it here, at distance 0 with the
				// normal -dir, while Unity's Raycast does not report colliders that contain the
				// origin.
				if (miss || tmin > best) continue;
				best = tmin;
				found = true;
				Vector3 n = Vector3.zero;
				if (axis >= 0) n[axis] = d[axis] > 0 ? -1 : 1;
				hitInfo.point = origin + dir * tmin;
				hitInfo.distance = tmin;
				hitInfo.normal = axis >= 0 ? box.transform.TransformDirection(n) : -dir;
				hitInfo.collider = box;
			}
			return found;
		}

		struct Aabb { public Vector3 min, max; }

		static Aabb Bounds(BoxCollider box)
		{
			Matrix4x4 m = box.transform.localToWorldMatrix;
			Vector3 h = box.size * 0.5f;
			Aabb b = new Aabb { min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity };
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = m.MultiplyPoint3x4(box.center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				b.min = Vector3.Min(b.min, p);
				b.max = Vector3.Max(b.max, p);
			}
			return b;
		}

		static bool Overlap(Aabb a, Aabb b)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
		}

		/// <summary>One physics pass: pairs of overlapping box colliders (world bounds) get Enter,
		/// Stay and Exit messages; a pair needs a trigger, or a rigid body for a collision. Colliders
		/// of one rigid body never meet.</summary>
		internal static void Pass()
		{
			List<BoxCollider> boxes = Boxes();
			List<Aabb> bounds = new List<Aabb>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			Dictionary<long, List<int>> cells = new Dictionary<long, List<int>>();
			const float cell = 16;
			for (int i = 0; i < boxes.Count; i++)
			{
				Aabb b = Bounds(boxes[i]);
				bounds.Add(b);
				bodies.Add(boxes[i].attachedRigidbody);
				for (int x = Cell(b.min.x, cell); x <= Cell(b.max.x, cell); x++)
					for (int z = Cell(b.min.z, cell); z <= Cell(b.max.z, cell); z++)
					{
						long key = ((long)x << 32) ^ (uint)z;
						List<int> list;
						if (!cells.TryGetValue(key, out list)) cells[key] = list = new List<int>();
						list.Add(i);
					}
			}
			HashSet<long> now = new HashSet<long>();
			foreach (List<int> list in cells.Values)
				for (int a = 0; a < list.Count; a++)
					for (int b = a + 1; b < list.Count; b++)
					{
						int i = list[a], j = list[b];
						BoxCollider ci = boxes[i], cj = boxes[j];
						bool trigger = ci.isTrigger || cj.isTrigger;
						if (bodies[i] != null && bodies[i] == bodies[j]) continue;
						// A trigger pair needs no rigid body here, while Unity sends trigger
						// messages only when at least one of the two colliders has a Rigidbody.
						if (!trigger && bodies[i] == null && bodies[j] == null) continue;
						long key = PairKey(ci, cj);
						if (now.Contains(key) || !Overlap(bounds[i], bounds[j])) continue;
						now.Add(key);
						bool was = touching.ContainsKey(key);
						touching[key] = new KeyValuePair<BoxCollider[], bool>(new BoxCollider[] { ci, cj }, trigger);
						if (trigger) { Tell(ci, cj, was ? "OnTriggerStay" : "OnTriggerEnter", true); }
						else if (!was) Tell(ci, cj, "OnCollisionEnter", false);
					}
			foreach (long key in new List<long>(touching.Keys))
			{
				if (now.Contains(key)) continue;
				BoxCollider[] pair = touching[key].Key;
				bool trigger = touching[key].Value;
				touching.Remove(key);
				Tell(pair[0], pair[1], trigger ? "OnTriggerExit" : "OnCollisionExit", trigger);
			}
		}

		static int Cell(float v, float size) { return (int)Math.Floor(v / size); }
		static long PairKey(Object a, Object b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int s = x; x = y; y = s; }
			return ((long)x << 32) ^ (uint)y;
		}

		static void Tell(Collider a, Collider b, string message, bool trigger)
		{
			Deliver(a, b, message, trigger);
			Deliver(b, a, message, trigger);
		}

		/// <summary>The message goes to the scripts of the collider's object and, where that is
		/// part of a rigid body, of the body's object.</summary>
		static void Deliver(Collider self, Collider other, string message, bool trigger)
		{
			if (self == null || other == null) return;
			object arg = other;
			if (!trigger)
			{
				Collision c = new Collision();
				c.collider = other;
				ContactPoint p = new ContactPoint();
				// The contact is the midpoint of the two objects' positions, not a point on the
				// colliders' surfaces as in Unity.
				p.point = (self.transform.position + other.transform.position) * 0.5f;
				p.normal = (self.transform.position - other.transform.position).normalized;
				p.thisCollider = self; p.otherCollider = other;
				c.contacts = new ContactPoint[] { p };
				arg = c;
			}
			Host.SendToObject(self.gameObject, message, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Host.SendToObject(body.gameObject, message, arg);
		}
	}
}
