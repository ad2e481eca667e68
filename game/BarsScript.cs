/*
 * Once ToggleBars starts a move, the bars travel two units per second between heights 0 and 3.75.
 * At the limit they clamp and flip isopen.
 */
using UnityEngine;

public class BarsScript : MonoBehaviour {

	
	public bool isopen;
	public bool moving;
	public int barsid;
	public void ToggleBars(){
		// Calls are ignored while a move runs, so the sound cannot restart and the direction
		// cannot reverse partway.
		if(!moving){
			moving = true;
			GetComponent<AudioSource>().Play();
		}
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(moving){
			if(isopen){
				transform.Translate(Vector3.down * Time.deltaTime * 2);
				if(transform.position.y<0){
					transform.position = new Vector3(transform.position.x, 0, transform.position.z);
					moving= false;
					isopen = false;
				}
			}else{
				transform.Translate(Vector3.up * Time.deltaTime * 2);
				if(transform.position.y>3.75f){
					transform.position = new Vector3(transform.position.x, 3.75f, transform.position.z);
					moving= false;
					isopen =true;
				}
			}
		}
	}
}
