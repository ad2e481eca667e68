/*
 * Stand-in for the outside MouseLook script: while enabled it turns its object about y by Mouse X
 * times sensitivityX and about x by Mouse Y times sensitivityY, mouse up looking up.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour {
	public float sensitivityX;
	public float sensitivityY;

	void Update() {
		transform.Rotate(-Input.GetAxis("Mouse Y") * sensitivityY, Input.GetAxis("Mouse X") * sensitivityX, 0);
	}
}
