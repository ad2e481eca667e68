/*
 * Moves light intensity at 2 per second between minbright and maxbright, reversing at either bound
 * or at random. Its audio starts at a random point within the first minute.
 */
using UnityEngine;

public class FlickerScript : MonoBehaviour {

	public bool brighter;
	public float maxbright = 1;
	public float minbright = 0.7f;
	// Use this for initialization
	void Start () {
		GetComponent<AudioSource>().time = Random.value*60f;
	}
	
	// Update is called once per frame
	void Update () {
		if(brighter){
			GetComponent<Light>().intensity+=Time.deltaTime*2f;
			if(GetComponent<Light>().intensity>=maxbright){
				GetComponent<Light>().intensity=maxbright;
				brighter = false;
			}else if(Random.value*Time.deltaTime<0.01f){
				brighter=false;
			}
		}else{
			GetComponent<Light>().intensity-=Time.deltaTime*2f;
			if(GetComponent<Light>().intensity<=minbright){
				GetComponent<Light>().intensity=minbright;
				brighter = true;
			}else if(Random.value*Time.deltaTime<0.01f){
				brighter=true;
			}
		}
	}
}
