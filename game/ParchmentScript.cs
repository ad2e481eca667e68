/*
 * Shows one parchment's text on a shared set of display lines. Start collects the shared
 * "Parchline" TextMesh objects named Line1 to Line12 into textlines. It also copies the text of
 * this object's own "Runeline" children into mylines. SetAllText writes those twelve strings onto
 * the shared lines and may trigger a voice quote.
 */
using UnityEngine;

public class ParchmentScript : MonoBehaviour {
	public PlayerScript ps;
	public TextMesh[] textlines = new TextMesh[12];
	public string[] mylines = new string[12];
	public Camera parchcam;
	public int pickupquote;
	public bool readonce;

	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		parchcam = GameObject.FindGameObjectWithTag("Parchcam").GetComponent<Camera>();
		// Only the twelve names Line1 to Line12 are matched; other names are ignored. A missing
		// name leaves its slot null, which makes SetAllText throw.
		GameObject[] goarray = GameObject.FindGameObjectsWithTag("Parchline");
		foreach (GameObject go in goarray) {
			switch (go.name) {
				case "Line1":
					textlines[0] = go.GetComponent<TextMesh>();
					break;
				case "Line2":
					textlines[1] = go.GetComponent<TextMesh>();
					break;
				case "Line3":
					textlines[2] = go.GetComponent<TextMesh>();
					break;
				case "Line4":
					textlines[3] = go.GetComponent<TextMesh>();
					break;
				case "Line5":
					textlines[4] = go.GetComponent<TextMesh>();
					break;
				case "Line6":
					textlines[5] = go.GetComponent<TextMesh>();
					break;
				case "Line7":
					textlines[6] = go.GetComponent<TextMesh>();
					break;
				case "Line8":
					textlines[7] = go.GetComponent<TextMesh>();
					break;
				case "Line9":
					textlines[8] = go.GetComponent<TextMesh>();
					break;
				case "Line10":
					textlines[9] = go.GetComponent<TextMesh>();
					break;
				case "Line11":
					textlines[10] = go.GetComponent<TextMesh>();
					break;
				case "Line12":
					textlines[11] = go.GetComponent<TextMesh>();
					break;
			}
		}
		GameObject[] runes = GameObject.FindGameObjectsWithTag("Runeline");
		foreach (GameObject go in runes) {
			// Only runes parented directly to this object are read, so each parchment in a scene
			// keeps its own text. Every Runeline object needs a parent.
			if (go.transform.parent.gameObject == gameObject) {
				switch (go.name) {
					case "Line1":
						mylines[0] = go.GetComponent<TextMesh>().text;
						break;
					case "Line2":
						mylines[1] = go.GetComponent<TextMesh>().text;
						break;
					case "Line3":
						mylines[2] = go.GetComponent<TextMesh>().text;
						break;
					case "Line4":
						mylines[3] = go.GetComponent<TextMesh>().text;
						break;
					case "Line5":
						mylines[4] = go.GetComponent<TextMesh>().text;
						break;
					case "Line6":
						mylines[5] = go.GetComponent<TextMesh>().text;
						break;
					case "Line7":
						mylines[6] = go.GetComponent<TextMesh>().text;
						break;
					case "Line8":
						mylines[7] = go.GetComponent<TextMesh>().text;
						break;
					case "Line9":
						mylines[8] = go.GetComponent<TextMesh>().text;
						break;
					case "Line10":
						mylines[9] = go.GetComponent<TextMesh>().text;
						break;
					case "Line11":
						mylines[10] = go.GetComponent<TextMesh>().text;
						break;
					case "Line12":
						mylines[11] = go.GetComponent<TextMesh>().text;
						break;
				}
			}
		}
	}
	
	public void SetAllText() {
		// Fixed 0..11 loop, so both arrays need at least twelve entries.
		for (int i=0;i<=11;i++) {
			textlines[i].text = mylines[i];
		}
		// The quote plays only when pickupquote is positive and readonce is false; this script
		// never sets readonce.
		if (pickupquote > 0 & !readonce) {
			ps.vs.Speak(pickupquote,3,false,1,1);
		}
	}
}
