/*
 * Runs a timed wake-up cutscene. Start takes control away from the player and plays a wake sound.
 * Update then steps timeindex through fixed time windows that open and close an eyelid overlay,
 * drop a blur, raise this object and roll the wake-up camera. At 8.5 seconds it hands control
 * back, marks the player in game and destroys itself, while four footstep sounds fire at set times
 * along the way.
 */
using UnityEngine;

public class WakeupScript : MonoBehaviour {

	public Transform eyelid;
	public Transform blackupper;
	public Transform blacklower;
	public Camera wakeupcam;
	public float timeindex = 0;
	public BlurEffect blurred;
	public AudioClip wakeupsound;
	public int hoofsteps = 0;

	public PlayerScript ps;

	/// <summary>
	/// moveamt is scaled down by 10 and the eyelid height is clamped at 0 from below, with no upper
	/// limit. For example, 0.03 becomes 0.003. The black bars then sit just past the top and bottom
	/// edges of the eyelid.
	/// </summary>
	public void MoveEyelids(float moveamt) {
		moveamt /= 10;
		if (eyelid.localScale.y + moveamt <= 0) {
			eyelid.localScale = new Vector3(eyelid.localScale.x, 0f, 1f);
		} else {
			eyelid.localScale = new Vector3(eyelid.localScale.x, eyelid.localScale.y + moveamt, 1f);
		}

		blackupper.localPosition = new Vector3(0f, eyelid.localScale.y + 0.05f, 0.1f);
		blacklower.localPosition = new Vector3(0f, (eyelid.localScale.y * -1) - 0.04999f, 0.1f);
	}

	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		ps.cm.canControl = false;
		ps.ml1.enabled = false; ps.ml2.enabled = false;
		ps.PlayClipReverb(wakeupsound, transform.position, 1f, false);
	}

	void Update () {
		if (timeindex < 8.5f) {
			if (timeindex < 1) {
				//admire scenery
				if (ps.vs.willsub) ps.vs.subtitle.text = "*groans*  H-huh...?";
			} else if (timeindex < 2) {
				//greet us grass
				MoveEyelids(Time.deltaTime * 0.3f);
			} else if (2 <= timeindex && timeindex < 2.5f) {
				//change focus
			} else if (timeindex < 3) {
				//greet us sky
				MoveEyelids(Time.deltaTime * -0.75f);
			} else if (timeindex < 3.5f) {
				//BU~LUR
				blurred.iterations = 0;
				// Setting iterations to 0 each frame in this window keeps the blur active but
				// minimal until it is disabled at 4 seconds.
				MoveEyelids(Time.deltaTime * 1.0f);
			} else if (timeindex < 4) {
				//drop these unnecessary filters
				MoveEyelids(Time.deltaTime * -1.15f);
			} else if (timeindex < 4.5f) {
				//remove BU~LUR
				blurred.enabled = false;
			} else if (timeindex < 5.5f) {
				//stand for a bit
				MoveEyelids(Time.deltaTime * 1.0f);
				transform.position = new Vector3(transform.position.x, transform.position.y + (Time.deltaTime * 0.1f), transform.position.z);
			} else if (timeindex < 6.5f) {
				//move over
				transform.position = new Vector3(transform.position.x, transform.position.y + (Time.deltaTime * 0.5f), transform.position.z);
			} else {
				//look at sun, pan up with camera
				MoveEyelids(Time.deltaTime * 0.5f);
				eyelid.localScale = new Vector3(eyelid.localScale.x + (Time.deltaTime * 0.1f), eyelid.localScale.y, 1);
				transform.position = new Vector3(transform.position.x, transform.position.y + (Time.deltaTime * 0.3f), transform.position.z);
				// Rolls the camera at 37.5 degrees per second, which comes to about 75 degrees
				// over the final two seconds from 6.5 to 8.5.
				wakeupcam.transform.localEulerAngles = new Vector3(0f, 0f, wakeupcam.transform.localEulerAngles.z + (Time.deltaTime * 37.5f));
			}
			timeindex += Time.deltaTime;
		} else {
			// This runs on the first frame after timeindex passes 8.5 and undoes everything Start
			// switched off.
			wakeupcam.enabled = false;
			ps.cm.canControl = true;
			ps.ml1.enabled = true; ps.ml2.enabled = true;
			ps.ingame = true;
			DestroyObject(gameObject);
		}

		//footsteps while she steps up
		if (hoofsteps < 4) {
			// hoofsteps lets each of the four sounds fire once and in order, at 6.5, 6.9, 7.15 and
			// 7.5 seconds, even if one frame crosses several thresholds.
			if (timeindex > 6.5f && hoofsteps == 0) {
				//up two steps
				hoofsteps++;
				ps.PlayClipReverb(ps.stepsound[2], transform.position, 0.75f, false);
			} else if (timeindex > 6.9f && hoofsteps == 1) {
				//stop two
				hoofsteps++;
				ps.PlayClipReverb(ps.stepsound[4], transform.position, 0.75f, false);
			} else if (timeindex > 7.15f && hoofsteps == 2) {
				//up one step
				hoofsteps++;
				ps.PlayClipReverb(ps.stepsound[1], transform.position, 0.75f, false);
			} else if (timeindex > 7.5f && hoofsteps == 3) {
				//stop one
				hoofsteps++;
				ps.PlayClipReverb(ps.stepsound[0], transform.position, 0.75f, false);
				// Clears the groan subtitle set during the first second.
				ps.vs.subtitle.text = string.Empty;
			}
		}
	}
}
