/*
 * Locks only accept a key by name. When a locked door's lock is hit by an object named keyname,
 * the key is frozen, parented and snapped into the lock, and its particles and tag are cleared.
 * The door then unlocks, and the player's levitation and spell loop end with sounds.
 */
using UnityEngine;

public class LockScript : MonoBehaviour {
	
	public PlayerScript ps;
	public DoorScript ds;
	public string keyname;
	void OnCollisionEnter(Collision col)
	{
		if(ds.locked){
			GameObject go = col.collider.gameObject;
			if(go.name==keyname){
				go.GetComponent<Rigidbody>().isKinematic=true;
				go.transform.parent = transform;
				go.transform.position = transform.position;
				go.transform.localEulerAngles = Vector3.zero;
				
				go.GetComponent<ParticleSystem>().Stop();
				go.GetComponent<ParticleSystem>().Clear();
				go.tag = "Untagged";
				
				ds.locked = false;
				ps.levi = null;
				
				ps.interacting = false;
				ps.spellloop.Stop();
				AudioSource.PlayClipAtPoint(ps.spellstop, transform.position);
				ps.PlayClipReverb(ps.locksound, transform.position, 1, true);
				ps.PlayClipReverb(ps.interest2, transform.position, 1, false);
			}
		}
	}
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		// Falls back to the parent's DoorScript when none is assigned.
		if(ds==null){
			ds = transform.parent.GetComponent<DoorScript>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
