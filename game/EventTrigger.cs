/*
 * One-shot proximity trigger that acts only while the player's ml1 is enabled and the player is
 * within triggerrange. It can start the miasma, make the player's voice component speak, or spawn
 * the fade-out camera, then destroys itself. A non-negative switchenabled ties it to a switch
 * state.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour {

	
	public  int switchenabled = -1;
	public float triggerrange =2f;
	public PlayerScript ps;
	public MiasmaScript ms;
	public bool miasmatrigger;
	public bool finalarea;
	public SwitchScript sws;
	public bool voicetrigger;
	public int whattosay;
	public int vimp;
	public bool vloop;
	public float vdelay;
	public bool exitstairs;
	// Use this for initialization
	void Start () {
		ps =  GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		if(miasmatrigger){
			ms= GameObject.FindGameObjectWithTag("Miasma").GetComponent<MiasmaScript>();
		}
		// Scans every SwitchHandle; the last one with a matching barsid wins, and sws stays null
		// if none match.
		if(switchenabled>-1){
			SwitchScript target = null;
			GameObject[] withtag = GameObject.FindGameObjectsWithTag("SwitchHandle");
			foreach (GameObject go in withtag)
			{
				target = go.GetComponent<SwitchScript>();
				if (go != null && target.barsid == switchenabled){
					sws = target;
				}
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(ps.ml1.enabled){
			if(finalarea){
				// Final-area triggers are removed once the miasma state rises above zero.
				// Otherwise they fire while the switch is down, or up and in operation.
				if(ps.ms.mstate>0){
				    DestroyObject(this.gameObject);
				}else if(!sws.isup ||(sws.inoperation && sws.isup)){
					if(Vector3.Distance(transform.position, ps.transform.position)<=triggerrange){
						if(voicetrigger){
							ps.vs.Speak(whattosay, vimp, vloop, vdelay, 1f);
						}
						DestroyObject(this.gameObject);
					}
				}
			}else{
				// -1 skips the switch check; otherwise the trigger fires when the switch is up, or
				// down and in operation.
				if(switchenabled==-1 || sws.isup || (sws.inoperation && !sws.isup)){
					if(Vector3.Distance(transform.position, ps.transform.position)<=triggerrange){
						if(miasmatrigger){
							ms.StartMiasma();
						}
						if(voicetrigger){
							ps.vs.Speak(whattosay, vimp, vloop, vdelay, 1f);
						}
						if(exitstairs){
							Instantiate(ps.fadeoutcam, new Vector3(-25, -50, -50), Quaternion.identity);
						}
	
							DestroyObject(this.gameObject);
					}
				}
			}
		}
	}
}
