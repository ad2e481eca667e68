/*
 * Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
 * Behaviour, MonoBehaviour and coroutines): only what the game files call, run by Host's frame loop.
 */
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objname = "";

		public virtual string name { get { return objname; } set { objname = value; } }

		// A destroyed object counts as null.
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			if (!a || !b) {
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object o) {
			return o is Object other ? this == other : o == null && !this;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static void Destroy(Object obj, float t = 0) {
			Host.Destroy(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0) {
			Host.Destroy(obj, t);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = Host.Clone(source, position, rotation);
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			var found = new List<T>();
			foreach (GameObject go in Host.Live()) {
				if (go is T g) {
					found.Add(g);
				}
				found.AddRange(go.components.OfType<T>());
			}
			return found.ToArray();
		}

		internal Object ShallowCopy() {
			return (Object)MemberwiseClone();
		}
	}

	public enum PrimitiveType { Sphere }

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene = true;
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			Attach(new Transform());
			Host.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only stores the flag: no OnEnable or OnDisable runs, unlike the engine, which calls them
		/// when the object's activity changes.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
		}

		internal Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component {
			T c = (T)Attach(Activator.CreateInstance<T>());
			Host.Awake(c);
			return c;
		}

		internal Component GetComponent(Type type) {
			return components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>() where T : Component {
			if (!activeInHierarchy) {
				return null;
			}
			T c = GetComponent<T>();
			foreach (Transform child in transform.children) {
				c = c ?? child.gameObject.GetComponentInChildren<T>();
			}
			return c;
		}

		// A method that returns IEnumerator runs as a coroutine.
		public void SendMessage(string methodName) {
			// A method name that no behaviour defines passes silently here, whereas the engine by
			// default logs an error when nothing receives the message.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				if (Host.Call(b, methodName) is IEnumerator routine) {
					b.StartCoroutine(routine);
				}
			}
		}

		/// <summary>
		/// Matches the whole name only; the engine also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name) {
			return Host.Live().FirstOrDefault(g => g.name == name);
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag below, unlike the engine, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			return Host.Live().FirstOrDefault(g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Host.Live().Where(g => g.tag == tag).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type) {
			var go = new GameObject(type.ToString());
			go.AddComponent<Renderer>();
			go.AddComponent<Collider>();
			return go;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return gameObject.GetComponentInChildren<T>();
		}

		public void SendMessage(string methodName) {
			gameObject.SendMessage(methodName);
		}

		// Lets a stand-in component drop what its copy must not share with the original.
		internal virtual void Cloned() {
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: setting it calls no OnEnable or OnDisable, unlike the engine's property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal override void Cloned() {
			started = false;
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine((IEnumerator)Host.Call(this, methodName));
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			var co = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(co);
			co.Resume();
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) {
			return StartCoroutine(routine);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int nextFrame;
		internal float wakeAt;
		internal bool done;

		// Runs to the next yield: null waits a frame, WaitForSeconds scaled seconds.
		internal void Resume() {
			done = !routine.MoveNext();
			nextFrame = Host.frame + 1;
			wakeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}
	}

	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
