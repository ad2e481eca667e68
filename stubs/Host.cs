/*
 * The host's part of the engine stand-in: it holds the scene, names the levels and builds each
 * one, and steps the frame loop. One Step is one frame of dt seconds:
 * input edges, Start, fixed steps (FixedUpdate then physics), Update, coroutines, audio, destroys,
 * then a requested level load.
 */
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Host {
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<string> levels = new List<string>();
		static Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static Dictionary<Object, float> doomed = new Dictionary<Object, float>();
		static bool loading;
		static int pendingIndex;
		// Components added while a builder builds: their Awakes wait until it returns.
		static List<Component> unawake;
		static float fixedTime;
		internal static int frame;

		// Application.Quit was called.
		public static bool Quitted { get; internal set; }

		// Forgets everything: scene, levels, settings, input, time.
		public static void Reset() {
			scene.Clear();
			coroutines.Clear();
			levels.Clear();
			builders.Clear();
			doomed.Clear();
			Physics.ignored.Clear();
			Physics.touching.Clear();
			PlayerPrefs.DeleteAll();
			Input.Reset();
			Random.Reset();
			loading = Quitted = false;
			fixedTime = frame = 0;
			Time.timeScale = 1;
			Time.time = Time.deltaTime = 0;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			Open(0);
		}

		// Names the level with this build index, and what builds its scene when it loads.
		public static void Level(int index, string name, Action build = null) {
			while (levels.Count <= index) {
				levels.Add("");
			}
			levels[index] = name;
			builders[index] = build;
		}

		// Loads a level at once: every object goes, the level's builder builds the new scene, and
		// then the Awakes of what it added run.
		public static void Open(int index) {
			foreach (GameObject go in scene.ToArray()) {
				Remove(go);
			}
			Application.loadedLevel = index;
			Application.loadedLevelName = Named(index) ? levels[index] : "";
			Time.timeSinceLevelLoad = 0;
			unawake = new List<Component>();
			builders.GetValueOrDefault(index)?.Invoke();
			List<Component> added = unawake;
			unawake = null;
			added.ForEach(Awake);
		}

		static bool Named(int index) {
			return index >= 0 && index < levels.Count && levels[index] != "";
		}

		// A level that the host has not named is not loaded.
		internal static void Request(int index) {
			if (Named(index)) {
				loading = true;
				pendingIndex = index;
			}
		}

		// Awake runs at once, or once the builder returns; never on what is out of the scene.
		internal static void Awake(Component c) {
			if (unawake != null) {
				unawake.Add(c);
			} else if (c && c.gameObject.inScene) {
				Call(c, "Awake");
			}
		}

		// Keeps a template out of the scene: it is only cloned, and never runs.
		public static GameObject Prefab(GameObject go) {
			go.inScene = false;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) {
				Prefab(child.gameObject);
			}
			return go;
		}

		// A click on a control: the handler runs only while the button is interactable.
		public static void Click(Button button, Action handler) {
			if (button.interactable && button.gameObject.activeInHierarchy) {
				handler();
			}
		}

		public static void Step(float dt) {
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.NextFrame();
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled)) {
				b.started = true;
				Call(b, "Start");
			}
			fixedTime += Time.deltaTime;
			while (fixedTime >= Physics.step - 1e-5f) {
				fixedTime -= Physics.step;
				Each("FixedUpdate");
				Physics.Step();
			}
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.owner || !co.owner.gameObject.inScene || !co.owner.gameObject.activeInHierarchy) {
					coroutines.Remove(co);
				} else if (!co.done && frame >= co.nextFrame && Time.time >= co.wakeAt) {
					co.Resume();
				}
			}
			coroutines.RemoveAll(co => co.done);
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) {
				if (source.isPlaying) {
					source.Advance(dt);
				}
			}
			foreach (var due in doomed.Where(d => d.Value <= Time.time).ToArray()) {
				doomed.Remove(due.Key);
				Remove(due.Key);
			}
			if (loading) {
				loading = false;
				Open(pendingIndex);
			}
		}

		// Steps frames of dt until the given scaled seconds have passed, or the game quits.
		public static void Run(float seconds, float dt = 0.02f) {
			for (float t = 0; t < seconds - 1e-4f && !Quitted; t += dt) {
				Step(dt);
			}
		}

		static void Each(string method) {
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled)) {
				if (b) {
					Call(b, method);
				}
			}
		}

		// Live objects of the scene, active in the hierarchy, in creation order.
		internal static IEnumerable<GameObject> Live() {
			return scene.Where(g => g && g.activeInHierarchy).ToArray();
		}

		static MonoBehaviour[] Behaviours() {
			return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		// Magic methods are found by name, whatever their access.
		internal static object Call(Component target, string method, params object[] args) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethods(Any).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m != null) {
					return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
			return null;
		}

		internal static void Collide(Collider self, Collider other, Vector3 relativeVelocity) {
			var collision = new Collision { collider = other, relativeVelocity = relativeVelocity };
			foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToArray()) {
				Call(b, "OnCollisionEnter", collision);
			}
		}

		internal static void Destroy(Object obj, float t) {
			if (obj) {
				doomed[obj] = Time.time + t;
			}
		}

		// A destroyed GameObject takes its children and components along.
		static void Remove(Object obj) {
			if (!obj) {
				return;
			}
			obj.destroyed = true;
			if (obj is Component c) {
				c.gameObject.components.Remove(c);
				return;
			}
			var go = (GameObject)obj;
			scene.Remove(go);
			go.components.ForEach(x => x.destroyed = true);
			foreach (Transform child in go.transform.children.ToArray()) {
				Remove(child.gameObject);
			}
			go.transform.parent?.children.Remove(go.transform);
		}

		// Clones a GameObject with its children and components; fields that point into the
		// original's hierarchy point at the clone's counterparts.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in map.Values.OfType<Component>()) {
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(Any)) {
						f.SetValue(c, Remap(f.GetValue(c), map));
					}
				}
				c.Cloned();
			}
			foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) {
				Awake(b);
			}
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
			var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components.Skip(1)) {
				map[c] = copy.Attach((Component)c.ShallowCopy());
			}
			foreach (Transform child in original.transform.children) {
				Copy(child.gameObject, map).transform.parent = copy.transform;
			}
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o && map.TryGetValue(o, out Object counterpart)) {
				return counterpart;
			}
			if (value is Array array) {
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}
	}
}
