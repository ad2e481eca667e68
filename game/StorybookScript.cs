/*
 * Drives both the opening storybook and the credits roll from one Update. storyprogress moves on
 * by time since level load: each of stages 2 to 5 fades in four story lines over their rune lines,
 * and stage 5 spawns the fadeout and sets advancing. Once advancing is set, the second half of
 * Update either fades the music and narration out or, when finalstory is true, scrolls the credits
 * while two side images take turns. A click or Escape skips the storybook, but only after the
 * music has faded in and never in the final story.
 */
using UnityEngine;

public class StorybookScript : MonoBehaviour {
	public AudioSource cutscenemusic;
	/// <summary>
	/// Stages 0 and 1 wait for fixed times, 2 to 5 each reveal one group of four lines, and 6 or
	/// more matches no case.
	/// </summary>
	public int storyprogress = 0;
	/// <summary>
	/// Once true, the skip check stops running and the fade-out or credits branch runs instead.
	/// </summary>
	public bool advancing = false;
	public GameObject fadeout;
	/// <summary>
	/// Only read here; when true, skipping is disabled and the advancing branch plays the credits
	/// instead of fading out.
	/// </summary>
	public bool finalstory = false;
	/// <summary>
	/// Rises at 0.5 per second, so the credits begin about two seconds after advancing is set.
	/// </summary>
	public float finalwait = 0;
	public Transform credits;
	public AudioSource storyteller;
	public ParticleSystem sparkles;
	public Transform rightimage;
	public Transform leftimage;
	/// <summary>
	/// Credits image step from 0 to 11; odd steps show the left image, even steps from 2 show the
	/// right one.
	/// </summary>
	public int imagecount = 0;
	/// <summary>
	/// The stage thresholds are running sums of these delays added to 2.5 seconds.
	/// </summary>
	public float talkdelay1 = 9;
	public float talkdelay2 = 9;
	public float talkdelay3 = 9;
	public float talkdelay4 = 9;
	/// <summary>
	/// Materials given to the side images as the credits move on, indexed by imagecount minus one.
	/// </summary>
	public Material[] extraimg = new Material[9];
	/// <summary>
	/// Indexes 0 to 3 form the first group, 4 to 7 the second, and so on, matching the stages.
	/// </summary>
	public TextMesh[] storylines = new TextMesh[16];
	/// <summary>
	/// Each rune line overlays the story line with the same index and fades out as that line fades
	/// in.
	/// </summary>
	public TextMesh[] runelines = new TextMesh[16];
	// Use this for initialization
	void Start () {
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		cutscenemusic = gameObject.GetComponent<AudioSource>();
		// The narration plays from the AudioSource on the object named Spotlight, apart from the
		// music on this object.
		storyteller = GameObject.Find("Spotlight").GetComponent<AudioSource>();
		// Every line from 1 to 16 must exist by name, or Find returns null and GetComponent
		// throws; story lines start hidden and runes at 0.75, the fade target used below.
		for (var i = 0; i<=15; i++) {
			var l = GameObject.Find("Text Line " + (i+1).ToString());
			storylines[i] = l.GetComponent<TextMesh>();
			storylines[i].color = new Color(0, 0, 0, 0);
			l = GameObject.Find("Rune Line " + (i+1).ToString());
			runelines[i] = l.GetComponent<TextMesh>();
			runelines[i].color = new Color(0, 0, 0, 0.75f);
		}
		sparkles = GameObject.Find("Sparkles").GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		switch (storyprogress) {
			case 0:
				// Sparkles start at 2.5 seconds and the narration at 3 seconds after load.
				if (Time.timeSinceLevelLoad > 2.5f) {
					storyprogress +=1;
					sparkles.Play();
				}
				break;
			case 1:
				if (Time.timeSinceLevelLoad > 3) {
					storyprogress +=1;
					storyteller.Play();
				}
				break;
			case 2:
				// Fades at one alpha unit per second, so a group reaches 0.75 in about 0.75
				// seconds while its runes drop by the same amount.
				if (storylines[0].color.a < 0.75f)
				{
					storylines[0].color = new Color(0,0,0,storylines[0].color.a+Time.deltaTime);
					storylines[1].color = new Color(0,0,0,storylines[1].color.a+Time.deltaTime);
					storylines[2].color = new Color(0,0,0,storylines[2].color.a+Time.deltaTime);
					storylines[3].color = new Color(0,0,0,storylines[3].color.a+Time.deltaTime);
					runelines[0].color = new Color(0,0,0,runelines[0].color.a-Time.deltaTime);
					runelines[1].color = new Color(0,0,0,runelines[1].color.a-Time.deltaTime);
					runelines[2].color = new Color(0,0,0,runelines[2].color.a-Time.deltaTime);
					runelines[3].color = new Color(0,0,0,runelines[3].color.a-Time.deltaTime);
				}
				else{
					// Past 0.75 both sets are pinned to their end values and the sparkles stopped,
					// again on every frame until the stage changes.
					storylines[0].color = new Color(0,0,0,0.75f);
					storylines[1].color = new Color(0,0,0,0.75f);
					storylines[2].color = new Color(0,0,0,0.75f);
					storylines[3].color = new Color(0,0,0,0.75f);
					runelines[0].color = new Color(0,0,0,0);
					runelines[1].color = new Color(0,0,0,0);
					runelines[2].color = new Color(0,0,0,0);
					runelines[3].color = new Color(0,0,0,0);
					sparkles.Stop();
				}
				// With the default delays of 9, stage 3 starts at 11.5 seconds, stage 4 at 20.5
				// and stage 5 at 29.5.
				if (Time.timeSinceLevelLoad > 2.5f + talkdelay1) {
					storyprogress +=1;
					// Each group sits 1.25 units below the last, so the sparkles are moved down
					// before restarting.
					sparkles.transform.position = new Vector3(2.125f,0.625f,-0.5f);
					sparkles.Play();
				}
				break;
			case 3:
				if (storylines[4].color.a < 0.75f)
				{
					storylines[4].color = new Color(0,0,0,storylines[4].color.a+Time.deltaTime);
					storylines[5].color = new Color(0,0,0,storylines[5].color.a+Time.deltaTime);
					storylines[6].color = new Color(0,0,0,storylines[6].color.a+Time.deltaTime);
					storylines[7].color = new Color(0,0,0,storylines[7].color.a+Time.deltaTime);
					runelines[4].color = new Color(0,0,0,runelines[4].color.a-Time.deltaTime);
					runelines[5].color = new Color(0,0,0,runelines[5].color.a-Time.deltaTime);
					runelines[6].color = new Color(0,0,0,runelines[6].color.a-Time.deltaTime);
					runelines[7].color = new Color(0,0,0,runelines[7].color.a-Time.deltaTime);
				}
				else{
					storylines[4].color = new Color(0,0,0,0.75f);
					storylines[5].color = new Color(0,0,0,0.75f);
					storylines[6].color = new Color(0,0,0,0.75f);
					storylines[7].color = new Color(0,0,0,0.75f);
					runelines[4].color = new Color(0,0,0,0);
					runelines[5].color = new Color(0,0,0,0);
					runelines[6].color = new Color(0,0,0,0);
					runelines[7].color = new Color(0,0,0,0);
					sparkles.Stop();
				}
				if (Time.timeSinceLevelLoad > 2.5f + talkdelay1 + talkdelay2) {
					storyprogress +=1;
					sparkles.transform.position = new Vector3(2.125f,-0.625f,-0.5f);
					sparkles.Play();
				}
				break;
			case 4:
				if (storylines[8].color.a < 0.75f)
				{
					storylines[8].color = new Color(0,0,0,storylines[8].color.a+Time.deltaTime);
					storylines[9].color = new Color(0,0,0,storylines[9].color.a+Time.deltaTime);
					storylines[10].color = new Color(0,0,0,storylines[10].color.a+Time.deltaTime);
					storylines[11].color = new Color(0,0,0,storylines[11].color.a+Time.deltaTime);
					runelines[8].color = new Color(0,0,0,runelines[8].color.a-Time.deltaTime);
					runelines[9].color = new Color(0,0,0,runelines[9].color.a-Time.deltaTime);
					runelines[10].color = new Color(0,0,0,runelines[10].color.a-Time.deltaTime);
					runelines[11].color = new Color(0,0,0,runelines[11].color.a-Time.deltaTime);
				}
				else{
					storylines[8].color = new Color(0,0,0,0.75f);
					storylines[9].color = new Color(0,0,0,0.75f);
					storylines[10].color = new Color(0,0,0,0.75f);
					storylines[11].color = new Color(0,0,0,0.75f);
					runelines[8].color = new Color(0,0,0,0);
					runelines[9].color = new Color(0,0,0,0);
					runelines[10].color = new Color(0,0,0,0);
					runelines[11].color = new Color(0,0,0,0);
					sparkles.Stop();
				}
				if (Time.timeSinceLevelLoad > 2.5f + talkdelay1 + talkdelay2 + talkdelay3) {
					storyprogress +=1;
					sparkles.transform.position = new Vector3(2.125f,-1.875f,-0.5f);
					sparkles.Play();
				}
				break;
			case 5:
				if (storylines[12].color.a < 0.75f)
				{
					storylines[12].color = new Color(0,0,0,storylines[12].color.a+Time.deltaTime);
					storylines[13].color = new Color(0,0,0,storylines[13].color.a+Time.deltaTime);
					storylines[14].color = new Color(0,0,0,storylines[14].color.a+Time.deltaTime);
					storylines[15].color = new Color(0,0,0,storylines[15].color.a+Time.deltaTime);
					runelines[12].color = new Color(0,0,0,runelines[12].color.a-Time.deltaTime);
					runelines[13].color = new Color(0,0,0,runelines[13].color.a-Time.deltaTime);
					runelines[14].color = new Color(0,0,0,runelines[14].color.a-Time.deltaTime);
					runelines[15].color = new Color(0,0,0,runelines[15].color.a-Time.deltaTime);
				}
				else{
					storylines[12].color = new Color(0,0,0,0.75f);
					storylines[13].color = new Color(0,0,0,0.75f);
					storylines[14].color = new Color(0,0,0,0.75f);
					storylines[15].color = new Color(0,0,0,0.75f);
					runelines[12].color = new Color(0,0,0,0);
					runelines[13].color = new Color(0,0,0,0);
					runelines[14].color = new Color(0,0,0,0);
					runelines[15].color = new Color(0,0,0,0);
					sparkles.Stop();
				}
				// This threshold starts from 3 rather than 2.5, so with default delays the fadeout
				// spawns at 39 seconds.
				if (Time.timeSinceLevelLoad > 3f + talkdelay1 + talkdelay2 + talkdelay3 + talkdelay4) {
					storyprogress +=1;
					Instantiate(fadeout,new Vector3(100,100,100),Quaternion.identity);
					advancing = true;
				}
				break;
			
		}
		// The music rises 0.1 per second up to 0.6, about six seconds from silence, and only after
		// that is a click or Escape checked.
		if (advancing == false)
		{
			if (cutscenemusic.volume < 0.6f)
			{
				cutscenemusic.volume+=Time.deltaTime*0.1f;
				if (cutscenemusic.volume >= 0.6f)
				{
					cutscenemusic.volume = 0.6f;
				}
			}
			else if (Input.GetMouseButtonDown(0) || Input.GetKeyDown("escape"))
			{
				// In the final story a skip does nothing, so here only the stage 5 timer sets
				// advancing.
				if (finalstory == false)
				{
					Instantiate(fadeout,new Vector3(100,100,100),Quaternion.identity);
					advancing = true;
				}
			}
		}
		else
		{
			if (finalstory == true)
			{
				// The music rises to full at 0.2 per second while finalwait counts toward the
				// credits.
				if (cutscenemusic.volume < 1)
				{
					cutscenemusic.volume+=Time.deltaTime*0.2f;
					if (cutscenemusic.volume >= 1)
					{
						cutscenemusic.volume = 1;
					}
				}
				if (finalwait < 1)
				{
					finalwait+=Time.deltaTime*0.5f;
					if (finalwait >= 1)
					{
						// Turns this object, which also holds the Camera read below, half way
						// round and places the images by screen width; at aspect 16/9 the right
						// image goes to x about -2.6, which the turn shows on the right.
						transform.Rotate(0,180f,0);
						rightimage.position = new Vector3(GetComponent<Camera>().aspect * -3.5f + 3.625f, -0.75f,-30);
						leftimage.position = new Vector3(GetComponent<Camera>().aspect * 3.5f - 3.625f, -0.75f,-30);
					}
				}
				else
				{
					// Credits scroll up 0.195 units per second, and both the image steps and the
					// scene change are keyed to their y.
					var v = credits.position;
					v.y = v.y + Time.deltaTime*0.195f;
					credits.position = v;
					

					// Step 0 fades the right image in; odd steps fade the left in while the right
					// fades out and takes its next material; even steps do the reverse; step 11
					// only fades the right out.
					switch (imagecount)
					{
					case 0:
						if (rightimage.GetComponent<Renderer>().material.color.a < 1)
						{
							rightimage.GetComponent<Renderer>().material.color = new Color(0.25f,0.25f,0.25f,rightimage.GetComponent<Renderer>().material.color.a + Time.deltaTime*0.2f);
						}
						rightimage.Translate(Vector3.up*Time.deltaTime*0.1f);
						// Step 0 ends at credits y -2, and each later step n at -2 + 1.9n, so step
						// 1 ends at -0.1 and step 10 at 17.
						if (credits.position.y >= -2)
						{
							imagecount++;
						}
						break;
					case 1:
					case 3:
					case 5:
					case 7:
					case 9:
						if (leftimage.GetComponent<Renderer>().material.color.a < 1)
						{
							leftimage.GetComponent<Renderer>().material.color = new Color(0.25f,0.25f,0.25f,leftimage.GetComponent<Renderer>().material.color.a + Time.deltaTime*0.2f);
						}
						leftimage.Translate(Vector3.up*Time.deltaTime*0.1f);
						if (rightimage.GetComponent<Renderer>().material.color.a > 0)
						{
							rightimage.GetComponent<Renderer>().material.color = new Color(0.25f,0.25f,0.25f,rightimage.GetComponent<Renderer>().material.color.a - Time.deltaTime*0.2f);
							// Once hidden, the right image drops back to y -0.75 and takes
							// extraimg[imagecount-1], so step 1 loads extraimg[0] and step 9 loads
							// extraimg[8]; at step 9 it is also centred at x 0.
							if (rightimage.GetComponent<Renderer>().material.color.a <= 0) {
								if (imagecount < 9) {
									rightimage.position = new Vector3(rightimage.position.x,-0.75f,rightimage.position.z);
								}
								else {
									rightimage.position = new Vector3(0,-0.75f,rightimage.position.z);
								}
								rightimage.GetComponent<Renderer>().material = extraimg[imagecount-1];
							}
							else
							{
								rightimage.Translate(Vector3.up*Time.deltaTime*0.1f);
							}
						}
						if (credits.position.y >= -2 + imagecount*1.9)
						{
							imagecount++;
						}
						break;
					case 2:
					case 4:
					case 6:
					case 8:
					case 10:
						if (rightimage.GetComponent<Renderer>().material.color.a < 1)
						{
							rightimage.GetComponent<Renderer>().material.color = new Color(0.25f,0.25f,0.25f,rightimage.GetComponent<Renderer>().material.color.a + Time.deltaTime*0.2f);
						}
						rightimage.Translate(Vector3.up*Time.deltaTime*0.1f);
						if (leftimage.GetComponent<Renderer>().material.color.a > 0)
						{
							leftimage.GetComponent<Renderer>().material.color = new Color(0.25f,0.25f,0.25f,leftimage.GetComponent<Renderer>().material.color.a - Time.deltaTime*0.2f);
							if (leftimage.GetComponent<Renderer>().material.color.a <= 0) {
								leftimage.position = new Vector3(leftimage.position.x,-0.75f,leftimage.position.z);
								// Only steps 2 to 8 give the left image a new material, since no
								// later step shows it again.
								if (imagecount < 10) {
									leftimage.GetComponent<Renderer>().material = extraimg[imagecount-1];
								}
							}
							else
							{
								leftimage.Translate(Vector3.up*Time.deltaTime*0.1f);
							}
						}
						if (credits.position.y >= -2 + imagecount*1.9)
						{
							imagecount++;
						}
						break;
					// This step never advances imagecount, so it lasts until the scene change.
					case 11:
						if (rightimage.GetComponent<Renderer>().material.color.a > 0)
						{
							rightimage.GetComponent<Renderer>().material.color = new Color(0.25f,0.25f,0.25f,rightimage.GetComponent<Renderer>().material.color.a - Time.deltaTime*0.2f);
							if (rightimage.GetComponent<Renderer>().material.color.a <= 0) {
								rightimage.position = new Vector3(rightimage.position.x,-1,rightimage.position.z);
							}
							else
							{
								rightimage.Translate(Vector3.up*Time.deltaTime*0.1f);
							}
						}
						break;
					}
					
					// At y 18, about five seconds after step 10 ends at 17, loads the epilogue
					// when the stored collect count is exactly 14 and the warning scene otherwise.
					if (credits.position.y >= 18)
					{
						if (PlayerPrefs.GetInt("collect",0) == 14)
						{
							Application.LoadLevel("epilogue");
						}
						else 
						{
							Application.LoadLevel("warning");
						}
					}
				}
			}
			else
			{
				// Outside the final story, music fades at 0.3 and narration at 0.4 per second,
				// both stopping once the music reaches zero.
				if (cutscenemusic.volume > 0)
				{
					cutscenemusic.volume-=Time.deltaTime*0.3f;
					storyteller.volume-=Time.deltaTime*0.4f;
				}
			}
		}
	}
}
