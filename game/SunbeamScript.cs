/*
 * Sets the player's shared insunlight flag while they stand in a 4 by 4 square centred on this
 * object in x and z, ignoring height, edges included. playerishere records that this beam has seen
 * the player inside, so a beam clears the flag only after that.
 */
using UnityEngine;

public class SunbeamScript : MonoBehaviour {
	public bool playerishere;
	public PlayerScript ps;
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {
		// The exit checks run only while both flags are set; otherwise the entry test runs, even
		// when another beam already set insunlight.
		if (ps.insunlight && playerishere)
		{
			if (ps.transform.position.x > transform.position.x + 2)
			{
				playerishere = false;
				ps.insunlight = false;
			}
			else if (ps.transform.position.x < transform.position.x - 2)
			{
				playerishere = false;
				ps.insunlight = false;
			}
			else if (ps.transform.position.z > transform.position.z + 2)
			{
				playerishere = false;
				ps.insunlight = false;
			}
			else if (ps.transform.position.z < transform.position.z - 2)
			{
				playerishere = false;
				ps.insunlight = false;
			}
		}
		else if (ps.transform.position.x <= transform.position.x + 2)
		{
			if (ps.transform.position.x >= transform.position.x - 2)
			{
				if (ps.transform.position.z <= transform.position.z + 2)
				{
					if (ps.transform.position.z >= transform.position.z - 2)
					{
						playerishere = true;
						ps.insunlight = true;
					}
				}
			}
		}
	}
}
