/*
 * Stand-in for what the game engine draws: Renderer and Material, Light, Camera, TextMesh,
 * ParticleSystem and Cursor. Nothing is drawn; each keeps the state the game reads back.
 */
namespace UnityEngine {
	public class Material : Object {
		internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = new Color(1, 1, 1, 1);

		public Material() {
		}

		public Material(Material source) {
			color = source.color;
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			return offsets.TryGetValue(propertyName, out Vector2 o) ? o : new Vector2(0, 0);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();

		internal override void Cloned() {
			material = new Material(material);
		}

		// Enabled, active, and inside the view cone of an enabled camera.
		public bool isVisible {
			// Unity judges isVisible from the renderer's bounds against camera frustums with near
			// and far planes; this stub tests only the object's position against a simple view
			// cone.
			get {
				return enabled && gameObject.activeInHierarchy
					&& FindObjectsOfType<Camera>().Any(c => c.enabled && c.Sees(transform.position));
			}
		}
	}

	public class Light : Behaviour {
		public float intensity = 1;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public float aspect = 16f / 9f;

		internal bool Sees(Vector3 point) {
			Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			float h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			return p.z > 0 && Mathf.Abs(p.y) <= p.z * h && Mathf.Abs(p.x) <= p.z * h * aspect;
		}
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public float startSize = 1;

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		/// <summary>
		/// Does nothing in this stub, whereas Unity's Clear removes the system's live particles.
		/// </summary>
		public void Clear() {
		}
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}
}
