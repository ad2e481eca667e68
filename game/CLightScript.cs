/*
 * Gives each instance a random rotation about its vertical axis at start.
 */
using UnityEngine;

public class CLightScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.Rotate(0, Random.value*360, 0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
