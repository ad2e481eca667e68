/*
 * Recharges the player's magic while they stand within 10 units, adding 0.25 per second while it
 * is below 1.
 */
using UnityEngine;

public class PowerCrystalScript : MonoBehaviour {
	public PlayerScript ps;
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Vector3.Distance(ps.transform.position,transform.position) < 10 && ps.magic < 1)
			ps.magic += Time.deltaTime*0.25f;
	}
}
