/*
 * A coroutine polls every frame. On a left-button release or any held key it spawns a 1.5-scale
 * physics sphere here and pushes it forward with a random sideways force, then waits one second
 * before polling again.
 */
using UnityEngine;
using System.Collections;

public class fire : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine ("isfire");
		}
	
	IEnumerator isfire()
	{
		while (true) {
			if (Input.GetMouseButtonUp (0) || Input.anyKey) {
				GameObject ball = GameObject.CreatePrimitive (PrimitiveType.Sphere);
				ball.transform.localScale = Vector3.one * 1.5f;
			
				ball.transform.localPosition =transform.position;
				ball.AddComponent<Rigidbody> ();
				ball.GetComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range(-100,100), 0, 1000));
				
				yield return new WaitForSeconds (1.0f);
			}
			yield return null;
		}
	}
	
}
