/*
 * Plays voice clips from the voices array by index after a delay and, when subtitles are enabled,
 * shows matching text for them. Speak only queues a clip, storing its priority, volume and delay;
 * Update counts playtime up to stoptime, then plays the clip and calls ShowSubtitle once. playtime
 * acts as the pending flag, where a value of at least 0 means a clip is waiting and -1 means none
 * is. A subtitle set by ShowSubtitle is cleared by the subdelay countdown in Update. Start must
 * run first, because it finds the object tagged "Subtitle" that holds the TextMesh.
 */
using UnityEngine;

public class VoiceScript : MonoBehaviour {
	//0 = no voice
	//1-4 = generic message
	//5-8 = classic "gasp"
	//9 = "frightened breathing"
	//10 = "Locked..."
	//11 = "It won't open"
	//12 = "It's locked!"
	//27-29 = "sigh of relief"
	//30 = "Oh no!!"
	//31 = "Nooo!!!"
	//32 = "No-no-no-no-no-no-noooo!!"
	//33-39 = Big things, subtitles
	//33 = starting point
	//34 = horizontal hallway
	//35 = corner hallway
	//36 = vertical hallway
	//37 = crystal open fail
	//38 = crystal success 1
	//39 = final (no escape)


	public int importance = 0;			//0 = speak anyways
										//1 = something unimportant
										//2 = pretty important
										//3 = crucial


	//clips available in game
	public AudioClip[] voices = new AudioClip[40];


	public float playtime = -1f;
	public float stoptime = 0f;
	public TextMesh subtitle;
	public bool willsub = false;
	public int lastsaying = 0;
	public float subdelay = 0f;

	public void Speak(int saying, int relevance, bool looping, float delay, float vol) {
		// A new saying replaces the current one if its relevance is at least the stored
		// importance, or if the source is silent and no clip is pending. For example, with
		// importance 3 and a clip playing, Speak(30, 1, ...) is ignored. importance is only
		// changed here, so after a crucial clip ends, lower relevance calls get through only while
		// the source stays idle.
		if (relevance >= importance || (!(GetComponent<AudioSource>().isPlaying) && playtime < 0f)) {
			GetComponent<AudioSource>().Stop();
			importance = relevance;
			// An index outside the voices array throws here.
			GetComponent<AudioSource>().clip = voices[saying];
			GetComponent<AudioSource>().loop = looping;
			GetComponent<AudioSource>().volume = vol;
			// The clip is not played here: setting playtime to 0 starts the countdown in Update,
			// which plays it once playtime reaches stoptime. For example, a delay of 0.5 starts
			// the clip about half a second later.
			playtime = 0;
			stoptime = delay;
			// lastsaying is what ShowSubtitle later reads to choose the text.
			lastsaying = saying;
		}
	}

	/// <summary>
	/// Only the audio stops. A clip still pending (playtime &gt;= 0) will still be started by
	/// Update, and importance keeps its value.
	/// </summary>
	public void StopSpeak() {
		GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Picks text from lastsaying, and for 33 to 37 also from the loaded scene index. Sayings or
	/// scenes with no case, such as 1 to 4 or saying 36 in scene 6, leave both the text and
	/// subdelay unchanged.
	/// </summary>
	void ShowSubtitle() {
		switch (lastsaying) {
			case 5:
			case 6:
			case 7:
			case 8:
				subtitle.text = "*gasp*";
				subdelay = .5f;
				break;
			case 9:
				subtitle.text = "*frightened breathing*";
				subdelay = .5f;
				break;
			case 10:
				subtitle.text = "Locked...";
				subdelay = .5f;
				break;
			case 11:
				subtitle.text = "It won't open.";
				subdelay = .5f;
				break;
			case 12:
				subtitle.text = "It's locked!";
				subdelay = .5f;
				break;
			case 27:
			case 28:
			case 29:
				subtitle.text = "*sigh of relief*";
				subdelay = .5f;
				break;
			case 30:
				subtitle.text = "Oh no!!";
				subdelay = .5f;
				break;
			case 31:
				subtitle.text = "Nooo!!!";
				subdelay = .5f;
				break;
			case 32:
				subtitle.text = "No-no-no-no-no-no-noooo!!";
				subdelay = .5f;
				break;
			case 33:
				switch (Application.loadedLevel) {
					case 4:
						subtitle.text = "Where am I?  How... how did I get here?";
						subdelay = .5f;
						break;
					case 6:
						subtitle.text = "Alright, stay calm.  There HAS to be a way out of here.";
						subdelay = .5f;
						break;
					case 8:
						subtitle.text = "Wha... what WAS that?!";
						subdelay = .5f;
						break;
					case 10:
						subtitle.text = "This crystal... I can feel my magic returning!";
						subdelay = .5f;
						break;
					case 12:
						subtitle.text = "Gotta hide, gotta hide!!";
						subdelay = .5f;
						break;
					case 14:
						subtitle.text = "Oh my goodness...";
						subdelay = .5f;
						break;
					case 16:
						subtitle.text = "So... dark in here...";
						subdelay = .5f;
						break;
					case 18:
						subtitle.text = "Go, go, go!!";
						subdelay = .5f;
						break;
					case 22:
						subtitle.text = "Ok... sunlight.  I can run back here if I need to.";
						subdelay = .5f;
						break;
				}
				break;
			case 34:
				switch (Application.loadedLevel) {
					case 4:
						subtitle.text = "It's so... dark.  What IS this place?";
						subdelay = .5f;
						break;
					case 6:
						subtitle.text = "How many others WERE there?";
						subdelay = .5f;
						break;
					case 10:
						subtitle.text = "Careful... careful...";
						subdelay = .5f;
						break;
					case 16:
						subtitle.text = "*gasp*  Is that... sunlight?";
						subdelay = .5f;
						break;
					case 18:
						subtitle.text = "Too far to jump!!";
						subdelay = .5f;
						break;
					case 22:
						subtitle.text = "Probably a switch to open these bars...";
						subdelay = .5f;
						break;
				}
				break;
			case 35:
				switch (Application.loadedLevel) {
					case 4:
						subtitle.text = "Hello?  Is anypony there?";
						subdelay = .5f;
						break;
					case 6:
						subtitle.text = "More darkness... I'd better watch my step...";
						subdelay = .5f;
						break;
					case 10:
						subtitle.text = "Got it!";
						subdelay = .5f;
						break;
					case 16:
						subtitle.text = "Oh no...";
						subdelay = .5f;
						break;
					case 18:
						subtitle.text = "No!  Dead end!!";
						subdelay = .5f;
						break;
					case 22:
						subtitle.text = "Whoa... I AM near the surface!";
						subdelay = .5f;
						break;
				}
				break;
			case 36:
				switch (Application.loadedLevel) {
					case 4:
						subtitle.text = "Looks like I wasn't the only one...";
						subdelay = .5f;
						break;
					case 18:
						subtitle.text = "H-... Huh?";
						subdelay = .5f;
						break;
					case 22:
						subtitle.text = "That's it!  Come on!  COME ON!";
						subdelay = .5f;
						break;
				}
				break;
			case 37:
				switch (Application.loadedLevel) {
					case 4:
						subtitle.text = "What's that... crystal?  I... I can't teleport across!";
						subdelay = .5f;
						break;
					case 18:
						subtitle.text = "Was it... the sunlight?";
						subdelay = .5f;
						break;
					case 22:
						subtitle.text = "I... I did it...";
						subdelay = .5f;
						break;
				}
				break;
			case 38:
				subtitle.text = "I was right!  It doesn't like the sunlight!";
				subdelay = .5f;
				break;
			case 39:
				subtitle.text = "NOOO--";
				subdelay = .5f;
				break;
		}
	}

	void Start() {
		GameObject subscreen = GameObject.FindGameObjectWithTag("Subtitle");
		subtitle = subscreen.GetComponent<TextMesh>();
		// Subtitles are on only when the stored preference is exactly 1; when the key is absent it
		// defaults to 0, so they are off.
		if (PlayerPrefs.GetInt("subtitle", 0) == 1) willsub = true;
	}
	
	void Update() {
		// A playtime of 0 or more means a clip set by Speak is still waiting out its delay.
		if (playtime >= 0) {
			//count how long this has been playing
			playtime += Time.deltaTime;
			//for time stoptime, just store the delay, but don't make a sound
			if (playtime >= stoptime) {
				// Resetting to -1 makes the clip play and the subtitle appear only once per Speak
				// call.
				playtime = -1;
				stoptime = 0f;
                GetComponent<AudioSource>().Play();
				if (willsub) ShowSubtitle();
			}
		}
		// For importance 2 or 3, the countdown is held while the clip is audible, so a 3 second
		// crucial line keeps its subtitle for the full 3 seconds and then about 0.5 seconds more.
		// For importance 0 or 1, the text clears about 0.5 seconds after it appears, even if the
		// clip is still playing.
		if (!(GetComponent<AudioSource>().isPlaying) || importance < 2) {	//only removing if it's not really important
			if (subdelay > 0f) {
				subdelay -= Time.deltaTime;
				if (subdelay <= 0) {
					subdelay = 0f;
					subtitle.text = string.Empty;
				}
			}
		}
	}
}
