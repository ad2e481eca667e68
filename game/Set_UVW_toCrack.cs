/*
 * Resets the material's main and bump texture offsets to zero at start, then shifts both down by a
 * quarter when isCrack is set, showing the cracked tile.
 */
using UnityEngine;

public class Set_UVW_toCrack : MonoBehaviour {

	
	public bool isCrack;
	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, 0));
		GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(0, 0));
	
		if(isCrack){
				GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, -0.25f));
				GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(0, -0.25f));
		}
	
				
	}
}
