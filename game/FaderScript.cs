/*
 * Fades a black overlay out at 0.5 alpha per second, taking two seconds from opaque, then destroys
 * itself.
 */
using UnityEngine;

public class FaderScript : MonoBehaviour {

	public Renderer fader;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(fader.material.color.a>0){
			fader.material.color = new Color(0,0,0, fader.material.color.a - (Time.deltaTime*0.5f));
		}else{
			DestroyObject(gameObject);
		}
	}
}
