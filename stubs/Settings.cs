/*
 * Stand-in for the game engine's Time, Input, PlayerPrefs and Application. The host (Host) sets
 * the input and names the levels; settings are kept in memory.
 */
namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Input {
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> now = new HashSet<string>();
		static HashSet<string> before = new HashSet<string>();

		// The host's part: what the player holds from now on.
		public static void SetButton(string buttonName, bool down) { Hold("button " + buttonName, down); }
		public static void SetKey(string keyName, bool down) { Hold("key " + keyName, down); }
		public static void SetMouseButton(int button, bool down) { Hold("mouse " + button, down); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		static void Hold(string input, bool down) {
			if (down) {
				held.Add(input);
			} else {
				held.Remove(input);
			}
		}

		// The frame's edges compare with the previous frame.
		internal static void NextFrame() {
			before = now;
			now = new HashSet<string>(held);
		}

		internal static void Reset() {
			held.Clear();
			axes.Clear();
			now.Clear();
			before.Clear();
		}

		static bool Down(string input) { return now.Contains(input) && !before.Contains(input); }
		static bool Up(string input) { return !now.Contains(input) && before.Contains(input); }

		public static bool anyKey { get { return now.Count > 0; } }
		/// <summary>
		/// Any button name works here, whereas Unity throws an ArgumentException for a button not
		/// set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return now.Contains("button " + buttonName); }
		public static bool GetButtonDown(string buttonName) { return Down("button " + buttonName); }
		public static bool GetButtonUp(string buttonName) { return Up("button " + buttonName); }
		public static bool GetKeyDown(string name) { return Down("key " + name); }
		public static bool GetMouseButtonDown(int button) { return Down("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return Up("mouse " + button); }
		/// <summary>
		/// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException for
		/// an axis not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static void SetInt(string key, int value) { ints[key] = value; }
		public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";

		// Takes effect after the frame, if the host named the level.
		public static void LoadLevel(int index) { Host.Request(index); }
		public static void LoadLevel(string name) { Host.Request(Host.levels.IndexOf(name)); }

		public static void Quit() { Host.Quitted = true; }
	}
}
