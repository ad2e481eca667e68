/*
 * Stand-in for the outside CharacterMotor script: while canControl it walks its object in its own
 * facing from the Horizontal and Vertical axes, and Jump on the ground starts a jump; it falls under
 * gravity when no collider lies just below it, and grounded says whether one does.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
	public bool canControl = true;
	public bool grounded;
	const float speed = 3;
	const float jumpSpeed = 4;
	float fall;

	void Update() {
		if (canControl) {
			transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed * Time.deltaTime);
			if (grounded && Input.GetButtonDown("Jump")) {
				fall = -jumpSpeed;
			}
		}
		Collider self = GetComponent<Collider>();
		Vector3 e = (self.max - self.min) / 2;
		Vector3 feet = transform.position - new Vector3(0, e.y, 0);
		float drop = (fall + 9.81f * Time.deltaTime) * Time.deltaTime;
		// The highest top under the feet that this frame's fall would reach; a wall is not below,
		// and nothing is while rising.
		Collider[] below = Physics.Overlapping(self, feet - new Vector3(0, drop / 2 + 0.01f, 0), new Vector3(e.x, drop / 2 + 0.01f, e.z))
			.Where(c => drop >= 0 && c.max.y <= feet.y + 0.01f).ToArray();
		grounded = below.Length > 0;
		if (grounded) {
			fall = 0;
			transform.position += new Vector3(0, below.Max(c => c.max.y) - feet.y, 0);
		} else {
			fall += 9.81f * Time.deltaTime;
			transform.position -= new Vector3(0, drop, 0);
		}
	}
}
