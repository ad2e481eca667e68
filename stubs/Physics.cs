/*
 * Stand-in for the game engine's physics, kept plain: each Collider is an axis-aligned box at its
 * object's position, as large as the object's scale; each Rigidbody falls, moves by its velocity,
 * and reports new overlaps as collisions, stopping where it was on a collider without a body.
 */
namespace UnityEngine {
	public class Collider : Component {
		internal Vector3 min { get { return transform.position - Extent(); } }
		internal Vector3 max { get { return transform.position + Extent(); } }

		Vector3 Extent() {
			Vector3 s = transform.lossyScale;
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) / 2;
		}

		internal bool Holds(Vector3 p) {
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}

		internal bool Overlaps(Vector3 lo, Vector3 hi) {
			Vector3 a = min, b = max;
			return lo.x < b.x && hi.x > a.x && lo.y < b.y && hi.y > a.y && lo.z < b.z && hi.z > a.z;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1;

		public void WakeUp() {
		}

		public void AddForce(Vector3 force) {
			velocity += force / mass * Physics.step;
		}
	}

	public class Collision {
		public Vector3 relativeVelocity;
		public Collider collider;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		internal const float step = 0.02f;
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		// Pairs in touch: a pair that comes within skin of touching again is no new collision.
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		const float skin = 0.1f;

		public static void IgnoreCollision(Collider a, Collider b) {
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		internal static IEnumerable<Collider> Colliders() {
			return Object.FindObjectsOfType<Collider>();
		}

		// Colliders that a box at centre c, half size e, would overlap, apart from self and ignored pairs.
		internal static Collider[] Overlapping(Collider self, Vector3 c, Vector3 e) {
			return Colliders().Where(o => o != self && !ignored.Contains((self, o)) && o.Overlaps(c - e, c + e)).ToArray();
		}

		// One physics step for every awake body.
		internal static void Step() {
			var now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) {
				if (rb.isKinematic || !rb) {
					continue;
				}
				if (rb.useGravity) {
					rb.velocity += gravity * step;
				}
				Transform t = rb.transform;
				Vector3 to = t.position + rb.velocity * step;
				Collider self = rb.GetComponent<Collider>();
				if (self == null) {
					t.position = to;
					continue;
				}
				Vector3 e = (self.max - self.min) / 2;
				bool blocked = false;
				Vector3 v = rb.velocity;
				foreach (Collider other in Overlapping(self, to, e + Vector3.one * skin)) {
					var pair = self.GetHashCode() < other.GetHashCode() ? (self, other) : (other, self);
					bool overlaps = other.Overlaps(to - e, to + e);
					Rigidbody body = other.GetComponent<Rigidbody>();
					if (overlaps && !touching.Contains(pair) && !now.Contains(pair)) {
						Vector3 rel = v - (body == null ? Vector3.zero : body.velocity);
						Host.Collide(self, other, rel);
						Host.Collide(other, self, -rel);
					}
					if (overlaps || touching.Contains(pair)) {
						now.Add(pair);
					}
					blocked |= overlaps && body == null;
				}
				if (blocked) {
					rb.velocity = Vector3.zero;
				} else if (rb) {
					t.position = to;
				}
			}
			touching = now;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Colliders()) {
				if (c.Holds(origin) || !Enter(origin, d, c.min, c.max, out float dist) || dist > best) {
					continue;
				}
				best = dist;
				hitInfo = new RaycastHit { collider = c };
			}
			return hitInfo.collider != null;
		}

		// Where a ray enters a box, by the slab test.
		static bool Enter(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float enter) {
			float near = 0, far = Mathf.Infinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++) {
				if (ds[i] == 0) {
					if (os[i] < los[i] || os[i] > his[i]) {
						near = Mathf.Infinity;
					}
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			enter = near;
			return near <= far;
		}
	}
}
