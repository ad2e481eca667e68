/*
 * Destroys its own GameObject delTime seconds after it starts, by default five.
 */
using UnityEngine;

public class particle_del : MonoBehaviour {

	public float delTime =5f;
	// Use this for initialization
	void Start () {
	
		Destroy (this.gameObject, delTime);
	
	}
	
}
