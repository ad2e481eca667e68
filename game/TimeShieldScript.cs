/*
 * Resets the stored collect count to 0, then slides this object along x at 2 units per second
 * while slowly turning it, with its sound loudest at x 0 and silent at -11 or 11. Reaching x 11, a
 * click, Escape or Space loads the warning scene.
 */
using UnityEngine;

public class TimeShieldScript : MonoBehaviour {
	public AudioSource mysound;
	// Use this for initialization
	void Start () {
		mysound = gameObject.GetComponent<AudioSource>();
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		PlayerPrefs.SetInt("collect",0);
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.x < 0)
		{
			mysound.volume = (11f+transform.position.x)/11f;
		}
		else
		{
			mysound.volume = (11f-transform.position.x)/11f;
		}
		transform.position = new Vector3(transform.position.x+Time.deltaTime*2,transform.position.y,transform.position.z);
		transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y-Time.deltaTime*(15/5.5f),transform.eulerAngles.z);
		if (transform.position.x > 11 || Input.GetMouseButtonDown(0) || Input.GetKeyDown("escape") || Input.GetKeyDown("space"))
		{
			Application.LoadLevel("warning");
		}
	}
}
