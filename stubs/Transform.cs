/*
 * Stand-in for the game engine's Transform: a parent and children, local position, rotation and
 * scale, and the world values derived from them.
 */
namespace UnityEngine {
	public enum Space { Self }

	public class Transform : Component {
		Vector3 lpos;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;
		Transform par;
		internal List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return par; }
			// Only position and rotation are kept; Unity's parent setter also adjusts the local
			// scale to keep the world scale, which this stub leaves unchanged.
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				par?.children.Remove(this);
				par = value;
				par?.children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 localEulerAngles {
			get { return lrot.eulerAngles; }
			set { lrot = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 position {
			get { return par == null ? lpos : par.TransformPoint(lpos); }
			set { lpos = par == null ? value : par.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return par == null ? lrot : par.rotation * lrot; }
			set { lrot = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		internal Vector3 lossyScale {
			get { return par == null ? lscale : Vector3.Scale(par.lossyScale, lscale); }
		}

		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 q = lpos + lrot * Vector3.Scale(lscale, p);
			return par == null ? q : par.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = Quaternion.Inverse(lrot) * ((par == null ? p : par.InverseTransformPoint(p)) - lpos);
			return new Vector3(q.x / lscale.x, q.y / lscale.y, q.z / lscale.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			lrot = lrot * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulers) {
			Rotate(eulers.x, eulers.y, eulers.z);
		}

		public void Rotate(Vector3 axis, float angle) {
			lrot = lrot * Quaternion.AngleAxis(angle, axis);
		}

		public void Translate(Vector3 translation) {
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			// relativeTo is ignored, since Space here has only Self; Unity also offers
			// Space.World.
			position += rotation * translation;
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.magnitude > 0) {
				rotation = Quaternion.Euler(-Mathf.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
			}
		}
	}
}
