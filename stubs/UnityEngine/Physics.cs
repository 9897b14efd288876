// Stand-in for the Unity engine: plain physics — colliders as world boxes, trigger/collision messages after each
// fixed step, raycasts against the same boxes; rigidbodies keep their values (nothing is simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		// The box in local space; a plain Collider is a unit box.
		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c, s;
			LocalBox(out c, out s);
			Transform t = transform;
			// A turned box is widened to the axis-aligned box around its eight corners, and
			// overlaps and raycasts test that wider box, whereas Unity tests the turned box
			// itself.
			min = max = t.TransformPoint(c - s * 0.5f);
			for (int i = 1; i < 8; i++)
			{
				Vector3 p = t.TransformPoint(c + new Vector3(((i & 1) - 0.5f) * s.x, (((i >> 1) & 1) - 0.5f) * s.y, (((i >> 2) & 1) - 0.5f) * s.z));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}

		internal Rigidbody body { get { return GetComponentInParent<Rigidbody>(); } }

		internal bool working { get { return !e_Destroyed && m_Enabled && e_Live && m_GameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = m_Size;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// Only the instant modes change the stored velocity; continuous forces need the simulation there is none of.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (mode == ForceMode.Impulse) angularVelocity += torque / mass;
			else if (mode == ForceMode.VelocityChange) angularVelocity += torque;
		}

		/// <summary>
		/// The transform moves at once here, whereas Unity applies MovePosition in the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		internal Collision(Collider other, Vector3 point)
		{
			collider = other;
			rigidbody = other.body;
			contacts = new ContactPoint[] { new ContactPoint { point = point } };
		}

		public Collider collider { get; private set; }
		public Rigidbody rigidbody { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return (object)rigidbody != null ? rigidbody.transform : collider.transform; } }
		public ContactPoint[] contacts { get; private set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return (object)collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		sealed class Contact
		{
			internal Collider a, b;
			internal bool trigger;
		}

		static readonly Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

		internal static void Reset() { s_Contacts.Clear(); }

		static List<Collider> Working()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in Engine.components)
			{
				Collider col = c as Collider;
				if ((object)col != null && col.working) list.Add(col);
			}
			return list;
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		// After a fixed step: Enter for pairs that began to overlap (one side with a Rigidbody), Exit for pairs
		// that stopped. A pair whose collider went away (disabled, inactive, destroyed) is dropped silently, as in Unity.
		internal static void Step()
		{
			// Only Enter and Exit are sent, never OnTriggerStay or OnCollisionStay. isKinematic is
			// not read, so a kinematic body touching a collider without a Rigidbody still gets
			// collision messages. Unity sends Stay messages every step and sends no collision
			// messages for such a pair.
			List<Collider> cols = Working();
			int n = cols.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				cols[i].WorldBox(out min[i], out max[i]);
				bodies[i] = cols[i].body;
			}
			HashSet<long> now = new HashSet<long>();
			List<Contact> entered = new List<Contact>();
			for (int i = 0; i < n; i++)
			{
				if ((object)bodies[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (i == j || (object)bodies[j] == (object)bodies[i]) continue;
					if ((object)bodies[j] != null && j < i) continue;   // that pair was seen from j
					if (!Overlap(min[i], max[i], min[j], max[j])) continue;
					long key = Key(cols[i], cols[j]);
					now.Add(key);
					if (s_Contacts.ContainsKey(key)) continue;
					Contact c = new Contact { a = cols[i], b = cols[j], trigger = cols[i].isTrigger || cols[j].isTrigger };
					s_Contacts[key] = c;
					entered.Add(c);
				}
			}
			List<Contact> exited = new List<Contact>();
			foreach (KeyValuePair<long, Contact> p in new List<KeyValuePair<long, Contact>>(s_Contacts))
			{
				if (now.Contains(p.Key)) continue;
				s_Contacts.Remove(p.Key);
				if (p.Value.a.working && p.Value.b.working) exited.Add(p.Value);
			}
			foreach (Contact c in entered) Deliver(c, true);
			foreach (Contact c in exited) Deliver(c, false);
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		static void Deliver(Contact c, bool enter)
		{
			Vector3 amin, amax, bmin, bmax;
			c.a.WorldBox(out amin, out amax);
			c.b.WorldBox(out bmin, out bmax);
			// There is one contact point, at the centre of the two boxes' overlap, whereas Unity
			// reports points on the touching surfaces.
			Vector3 point = (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) * 0.5f;
			string name = c.trigger ? (enter ? "OnTriggerEnter" : "OnTriggerExit") : (enter ? "OnCollisionEnter" : "OnCollisionExit");
			Send(c.a, c.b, name, c.trigger, point);
			Send(c.b, c.a, name, c.trigger, point);
		}

		// To the collider's object and, if it is another one, its rigidbody's object.
		static void Send(Collider self, Collider other, string name, bool trigger, Vector3 point)
		{
			if (!Object.Alive(self) || !Object.Alive(other)) return;
			object arg = trigger ? (object)other : new Collision(other, point);
			GameObject go = self.gameObject;
			Rigidbody rb = self.body;
			Engine.SendToObject(go, name, arg);
			if ((object)rb != null && (object)rb.gameObject != (object)go && Object.Alive(rb)) Engine.SendToObject(rb.gameObject, name, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// Every box the ray enters within maxDistance, nearest first; a ray starting inside a box does not hit it.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float len = direction.magnitude;
			if (len < 1e-8f) return hits.ToArray();
			Vector3 d = direction / len;
			foreach (Collider col in Working())
			{
				if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				col.WorldBox(out min, out max);
				float t;
				if (!Slab(origin, d, min, max, out t) || t > maxDistance) continue;
				hits.Add(new RaycastHit { collider = col, point = origin + d * t, distance = t });
			}
			// Hits are sorted nearest first here, whereas Unity's RaycastAll returns them in no
			// set order.
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter)
		{
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int k = 0; k < 3; k++)
			{
				if (Math.Abs(ds[k]) < 1e-12)
				{
					if (os[k] < mins[k] || os[k] > maxs[k]) { enter = 0f; return false; }
					continue;
				}
				double t1 = (mins[k] - os[k]) / ds[k], t2 = (maxs[k] - os[k]) / ds[k];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			enter = (float)tmin;
			return tmax >= tmin && tmin >= 0;
		}
	}
}
