/*
 * Plays out the final enemy's defeat: on start it marks the player's story as ended and speaks a
 * line, then shrinks from size 2 at 1/5.5 per second, so for 11 seconds, jittering around its
 * start point. At zero it breaks the three final crystals, swaps the final floor for a new one
 * turned 90 degrees, and removes itself.
 */
using UnityEngine;

public class SlainScript : MonoBehaviour {
	public PlayerScript ps;
	public Vector3 startpos;
	public float slaysize = 2;
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		ps.theend = true;
		ps.vs.Speak(37,3,false,8.5f,1.0f);
		startpos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		slaysize-=Time.deltaTime/5.5f;
		if (slaysize <= 0)
		{
			for(var i = 0; i <= 2; i++){
				Instantiate(ps.crysbreak,ps.finalcrystal[i].transform.position,Quaternion.identity);
				DestroyObject(ps.finalcrystal[i]);
			}
			var newfloored = Instantiate(ps.newfloor, ps.finalfloor.transform.position, Quaternion.identity) as GameObject;
			newfloored.transform.Rotate(90,0,0);
			DestroyObject(ps.finalfloor);
			DestroyObject(gameObject);
		}
		else
		{
			transform.localScale = new Vector3(slaysize,slaysize,slaysize);
		}
		transform.position = new Vector3(startpos.x + Random.value*(slaysize/4) - slaysize/8, startpos.y + Random.value*(slaysize/4) - slaysize/8, startpos.z + Random.value*(slaysize/4) - slaysize/8);
	}
}
