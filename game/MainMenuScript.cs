/*
 * Drives the main menu. It switches between the main, options and continue panels, loads levels
 * with the cursor locked, and saves sensitivity, invert and subtitle settings to PlayerPrefs. At
 * start it unfreezes time, restores or seeds each setting, enables level buttons up to the saved
 * continue point, and resets collect.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour {

	public int continuepoint; 
	public Slider msense;
	public Toggle minvert;
	public Toggle ssubt;
	public Button levbutton;
	public Button[] contbuttons = new Button[9];
	public Transform ambientcam;
	public GameObject menumain;
	public GameObject menuopt;
	public GameObject menucont;
	public void StartNewGame(){
		Cursor.lockState = CursorLockMode.Locked;
	  	Cursor.visible = false;
		Application.LoadLevel(Application.loadedLevel+1);
	}
	public void ContinueFromLevel(int lev){
		Cursor.lockState = CursorLockMode.Locked;
	  	Cursor.visible = false;
		Application.LoadLevel(lev);
	}
	public void ContinueGame(){
		menumain.SetActive(false);
		menucont.SetActive(true);
	}
	public void OptMen(){
		menumain.SetActive(false);
		menuopt.SetActive(true);
	}
	public void BackToMain(){
		menumain.SetActive(true);
		menuopt.SetActive(false);
		menucont.SetActive(false);
	}
	public void QuitGame(){
		Application.Quit();
	}
	
	public void AdjMsense(){
		PlayerPrefs.SetInt("msense", (int)msense.value);
	}
	
	public void ToggleMinvert(){
		if(minvert.isOn){
			// Invert is stored as a multiplier, -1 when on and 1 when off.
			PlayerPrefs.SetInt("minvert", -1);
		}else{
			PlayerPrefs.SetInt("minvert", 1);
		}
	}
	
	public void ToggleSubtitles(){
		if(ssubt.isOn){
			PlayerPrefs.SetInt("subtitle", 1);
		}else{
			PlayerPrefs.SetInt("subtitle", 0);
		}
	}
	// Use this for initialization
	void Start () {
		Time.timeScale=1;
		Cursor.lockState = CursorLockMode.None;
	  	Cursor.visible = true;
		
		if(PlayerPrefs.HasKey("continue")){
			continuepoint = PlayerPrefs.GetInt("continue", 0);
		}else{
			PlayerPrefs.SetInt("continue", 0);
			continuepoint = 0;
		}
		
		if(continuepoint>0){
			// Buttons stand for levels 6, 8 … 22, and button k stays usable only when
			// continuepoint is at least 6+2k. Example: a value of 10 disables buttons 3 to 8.
			for(int i = 6; i<=22;i+=2){
				if(continuepoint<i){
					contbuttons[(i-6)/2].interactable = false;
				}
			}
		}else{
			// With no saved progress the level-select entry is disabled.
			levbutton.interactable =false;
		}
		
		// Defaults apply only when a key is missing, and each missing key is written so later
		// reads find it.
		if(PlayerPrefs.HasKey("msense")){
			msense.value = PlayerPrefs.GetInt("msense", 10);
			
		}else{
			msense.value = 10f;
			PlayerPrefs.SetInt("msense", 10);
		}
		
		if(PlayerPrefs.HasKey("minvert")){
			if(PlayerPrefs.GetInt("minvert", 1)==-1){
				minvert.isOn = true;
			}else{
				minvert.isOn = false;
			}
		}else{
			minvert.isOn = false;
			PlayerPrefs.SetInt("minvert", 1);
		}
		
		if(PlayerPrefs.HasKey("subtitle")){
			if(PlayerPrefs.GetInt("subtitle", 0)==0){
				ssubt.isOn = false;
			}else{
				ssubt.isOn =true;	
			}
		}else{
			ssubt.isOn = false;
			PlayerPrefs.SetInt("subtitle", 0);
		}
		
		PlayerPrefs.SetInt("collect", 0);
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown("escape")){
			Application.Quit();
		}
		ambientcam.Rotate(new Vector3(0, Time.deltaTime*5, 0));
	}
}
