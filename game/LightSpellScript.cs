/*
 * While the light is on, each fixed step moves red by 0.002 between 0.75 and 0.85, with green
 * derived as 1 - 2(1 - red). Intensity pulses between 0.85 and 1 by 0.001. LightToggle switches
 * the light on or off.
 */
using UnityEngine;

public class LightSpellScript : MonoBehaviour {
	
	public bool topurple;
	public bool tobright;
	public void LightToggle(){
		if(GetComponent<Light>().enabled){
			GetComponent<Light>().enabled = false;
		}else{
			GetComponent<Light>().enabled = true;
		}
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void FixedUpdate(){
		if(GetComponent<Light>().enabled){
			if(topurple){
				if(GetComponent<Light>().color.r<=0.75f){
					GetComponent<Light>().color = new Color(0.75f, 0.5f , 1);
					topurple=false;
				}else{
					// Example: red 0.8 becomes 0.798, and green becomes 1 - 0.202*2 = 0.596.
					GetComponent<Light>().color = new Color(GetComponent<Light>().color.r-0.002f, 1-(1-(GetComponent<Light>().color.r-0.002f))*2 , 1);
				}
			}else{
				if(GetComponent<Light>().color.r>=0.85f){
					GetComponent<Light>().color = new Color(0.85f , 0.7f, 1);
					topurple=true;
				}else{
					GetComponent<Light>().color = new Color(GetComponent<Light>().color.r+0.002f, 1-(1-(GetComponent<Light>().color.r+0.002f))*2, 1);
				}
			}
			
			if(tobright){
				GetComponent<Light>().intensity+=0.001f;
				if(GetComponent<Light>().intensity>=1){
					GetComponent<Light>().intensity=1f;
					tobright = false;
				}
			}else{
				GetComponent<Light>().intensity-=0.001f;
				if(GetComponent<Light>().intensity<=0.85f){
					GetComponent<Light>().intensity=0.85f;
					tobright = true;
				}
			}
		}
	}
}
