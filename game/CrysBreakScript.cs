/*
 * Sets light intensity to 1 minus breaktime/5, so it reaches zero at five seconds, then destroys
 * the object.
 */
using UnityEngine;

public class CrysBreakScript : MonoBehaviour {

	public float breaktime;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		breaktime+=Time.deltaTime;
		if(breaktime>=5f)
			DestroyObject(gameObject);
		else
			GetComponent<Light>().intensity = 1-breaktime/5f;
	}
}
