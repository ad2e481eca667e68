/*
 * Fades a black overlay in: at 1 per second with a player, 0.25 after death, and 0.5 with no
 * player, while lowering the music. At full opacity it destroys itself when the loaded level index
 * is 23, freezes time and opens the rest menu after death, goes from the epilogue to the warning
 * scene, or else loads the next level.
 */
using UnityEngine;

public class FadeoutScript : MonoBehaviour {

	public Renderer fader;
	public PlayerScript ps;
	// Use this for initialization
	void Start () {
		GameObject tempgo = GameObject.FindGameObjectWithTag("Player");
		if(tempgo!=null){
			ps = tempgo.GetComponent<PlayerScript>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(fader.material.color.a<1){
			if(ps!=null){
				if(ps.died==true){
					fader.material.color = new Color(0,0,0, fader.material.color.a+Time.deltaTime*0.25f);
				}else
					fader.material.color = new Color(0,0,0, fader.material.color.a+Time.deltaTime);
				ps.musicloop.volume -=Time.deltaTime*0.25f;
			}else
				fader.material.color = new Color(0,0,0, fader.material.color.a+Time.deltaTime*0.5f);
		}else{
			if( Application.loadedLevel==23 ){
				DestroyObject(gameObject);
			}else if(ps!=null){
				if(ps.died==true){
					Time.timeScale=0;
					Cursor.lockState = CursorLockMode.None;
	  				Cursor.visible = true;
					ps.restmenu.SetActive(true);
					ps.deathcam.GetComponent<Camera>().enabled = false;
					ps.restcam.enabled=true;
				}else
					Application.LoadLevel (Application.loadedLevel+1);
			}else if(Application.loadedLevelName=="epilogue"){
				Application.LoadLevel("warning");
			}else{
				Application.LoadLevel (Application.loadedLevel+1);
			}
		}
	}
}
