/*
 * Locks and hides the cursor, then spawns the fadeout object once, four seconds later, at z -100.
 */
using UnityEngine;

public class WarningScript : MonoBehaviour {

	public GameObject fadeout;
	public float timeout = 0;

	void Start () {
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}

	void Update () {
		if (timeout < 4.0f) {
			timeout += Time.deltaTime;
			if (timeout >= 4.0f) {
				Instantiate(fadeout, new Vector3(0f, 0f, -100f), Quaternion.identity);
			}
		}
	}
}
