/*
 * Breakable block: each impact faster than 0.5 takes its relative speed off bHP, the cracked tile
 * shows below half health, and a broken replacement spawns once health falls below zero.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {
	public float bHP =30;
	public float blook_mass = 30;
	private float MaxHP ;
	 public  GameObject broken;
	 bool isdead;
	void Start () {
		MaxHP = bHP;

	
	}
	void OnCollisionEnter(Collision c){

		if (c.relativeVelocity.magnitude > 0.5f) {
						bHP -= c.relativeVelocity.magnitude;
				}
		// Example: bHP 30 gives MaxHP 30, and a hit at speed 16 leaves 14, under 15, so the
		// texture shifts.
		if (bHP < MaxHP / 2 && bHP > 0) {
						GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, -0.25f));
						GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(0, -0.25f));
				} else if (bHP < 0 && !isdead) {
				// isdead stops later hits from spawning another broken copy during the 0.1 s
				// before destruction.
				isdead =true;
						StartCoroutine ("crush_brock");

				}
	}

	IEnumerator crush_brock(){
		Instantiate (broken, transform.position, broken.transform.rotation);	
				Destroy (gameObject, 0.1f);
				yield return null;
				
				
	}
}
