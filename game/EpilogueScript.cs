/*
 * Epilogue timed by time since level load. The object drifts forward for 12 s. From 12 to 14 s it
 * slows while the body particle size, miasma scale and final volume grow from zero. After 16 s
 * they are pinned at full and the eye effects start, and after 18 s the fade-out object is
 * activated.
 */
using UnityEngine;

public class EpilogueScript : MonoBehaviour {

	public Transform miasma;
	public ParticleSystem eye1;
	public ParticleSystem eye2;
	public ParticleSystem body;
	public AudioSource finalsound;
	public bool triggerpoint;
	public bool endpoint;
	public GameObject fadeitout;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeSinceLevelLoad<12){
			transform.Translate(Vector3.forward * Time.deltaTime, Space.Self);
		}else if(Time.timeSinceLevelLoad<14){
			if(!GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().Play();
			}
			body.startSize = Time.timeSinceLevelLoad-12f;
			// At 13 s the speed factor is (14-13)/2 = 0.5, reaching zero at 14.
			transform.Translate(Vector3.forward * Time.deltaTime * ((14-Time.timeSinceLevelLoad)/2f), Space.Self);
			miasma.localScale = new Vector3((Time.timeSinceLevelLoad-12f)/2f,(Time.timeSinceLevelLoad-12f)/2f,(Time.timeSinceLevelLoad-12f)/2f);
			finalsound.volume = (Time.timeSinceLevelLoad-12f)/ 2f;
		}else if(Time.timeSinceLevelLoad>=16 && !triggerpoint){
			body.startSize = 2f;
			miasma.localScale = Vector3.one;
			finalsound.volume = 1f;
			triggerpoint=true;
			eye1.Play();
			eye2.Play();
		}
		if(Time.timeSinceLevelLoad>18 && !endpoint){
			endpoint=true;
			fadeitout.SetActive(true);
		}
	}
}
