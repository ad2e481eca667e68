/*
 * When the player comes within 2 units while ml1 is enabled, hands this hint's two lines to the
 * player with texttime 200, then destroys itself, so it shows once.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {
	public PlayerScript ps;
	public string tuttext;
	public string tuttext2;
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Vector3.Distance(transform.position,ps.transform.position) <= 2 && ps.ml1.enabled == true)
		{
			ps.textdisplay = tuttext;
			ps.textdisplay2 = tuttext2;
			ps.texttime = 200;
			DestroyObject(gameObject);
		}
	}
}
