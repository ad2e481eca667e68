/*
 * After DoorToggle, swings the door at 90 degrees per second about its up axis. When the swing
 * ends it marks the door open, ends the player's interaction, and stops and releases the
 * levitation particles. A door that starts unlocked destroys its child lock at start.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {

	public LockScript ls;
	public bool locked =true;
	public bool exitdoor;
	public bool dooropen;
	public bool doorswing;
	public float startrot;
	public PlayerScript ps;
	public void DoorToggle(){
		if(!doorswing){
			doorswing=true;
			ps.PlayClipReverb(ps.dooropen, transform.position, 1, true);
		}
	}
	// Use this for initialization
	void Start () {
		ps= GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		ls =GetComponentInChildren<LockScript>();
		if(!locked){
			DestroyObject(ls.gameObject);
		}
		
		startrot = transform.localEulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () {
		if(doorswing){
			transform.Rotate(Vector3.up, -90*Time.deltaTime);
			// localEulerAngles reads 0 to 360, so a yaw that turns below zero reads near 360 and
			// is caught by the 180-to-270 band above startrot.
			if(transform.localEulerAngles.y<=startrot-90 || ( transform.localEulerAngles.y>=startrot+180 && transform.localEulerAngles.y<=startrot+270 )){
				doorswing =false;
				dooropen =true;
				ps.interacting = false;
				ps.intworld = false;
				ps.levi.GetComponent<ParticleSystem>().Stop();
				ps.levi.GetComponent<ParticleSystem>().Clear();
				ps.levi = null;
			}
		}
	}
}
