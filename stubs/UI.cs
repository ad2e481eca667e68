/*
 * Stand-in for the game engine's UI controls: only the values the game reads and writes. A click is
 * the host calling the handler that the scene wires to the control (Host.Click).
 */
namespace UnityEngine.UI {
	public class Slider : MonoBehaviour {
		public float value;
	}

	public class Toggle : MonoBehaviour {
		public bool isOn;
	}

	public class Button : MonoBehaviour {
		public bool interactable = true;
	}
}
