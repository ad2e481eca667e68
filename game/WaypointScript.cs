using UnityEngine;

public class WaypointScript : MonoBehaviour {

	public int wpid;						//determines level order
	public bool killhere;					//response on on-wait = die
	public bool chasestart;					//start the chase music
	public bool chaseend;					//end the chase music
	public bool slowchase;					//bump up the chase music near this waypoint
	public bool waittobeseen;				//wait to be seen to burst music



	void Start () {
	
	}
	
	void Update () {
	
	}
}
