/*
 * With id 0, plays a random key sound with reverb when this non-kinematic body hits anything not
 * named Lock. It stays silent during the first second after the level loads.
 */
using UnityEngine;

public class ImpactScript : MonoBehaviour {

	public PlayerScript ps;
	public int id;
	void OnCollisionEnter(Collision col)
    {
        if (!GetComponent<Rigidbody>().isKinematic && col.collider.gameObject.name!="Lock" && Time.timeSinceLevelLoad>1)
        {
			switch(id){
			case 0:
            ps.PlayClipReverb(ps.keysound[(int)(Random.value*5)], transform.position, 1, true);
			break;
			}
        }
    }
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
