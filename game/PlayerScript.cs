/*
 * Runs the first-person player: each frame Update reads input to toggle the light spell, lift
 * bodies, work door and switch handles, charge a teleport onto a Floor-tagged surface and trade
 * stamina for magic by focusing, then redraws the magic and stamina meters. Start finds the voice,
 * enemy and the read and HUD cameras by tag, loads mouse and subtitle settings from PlayerPrefs
 * and takes control away until Update's menabletime countdown gives it back. Magic, stamina,
 * teletime, levi, interacting and intworld carry state between the branches of Update from one
 * frame to the next. FixedUpdate pages the popup text and plays footstep and landing sounds.
 * JustKilled swaps to a falling death camera, and the escape key pauses time until LeaveOpt
 * restores it.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	/// <summary>
	/// Start sets this false; Update sets it true when menabletime runs out, and all in-play input
	/// is read only while it is true and died is false.
	/// </summary>
	public bool ingame = true;
	public bool died = false;
	public bool reading = false;

	/// <summary>
	/// Taken in Start from the Parchcam-tagged object; it is enabled only while a parchment is
	/// being read.
	/// </summary>
	public Camera readcam;

	public GameObject[] finalcrystal = new GameObject[3];

	public LightSpellScript lightspell;
	public Camera cam;
	/// <summary>
	/// Phase of the gallop camera bob, kept in 0 to 1; one unit is one dip of the camera.
	/// </summary>
	public float bobtimer;
	public GameObject deathcam;
	public Transform dcredness;
	public GameObject fadeoutcam;
	/// <summary>
	/// Taken in Start from the HudCam-tagged object; shown only while Teleport is held standing
	/// still with enough magic.
	/// </summary>
	public Camera hudcam;

	public MiasmaScript ms;

	public GameObject slaysphere;
	public GameObject crysbreak;
	public GameObject finalfloor;
	public GameObject newfloor;
	public Renderer whitefade;
	public bool theend = false;

	/// <summary>
	/// Fixed steps left until the next footstep; laststep is the index of the clip just played, so
	/// the next clip always differs from it.
	/// </summary>
	public int steptime;
	public int laststep;
	public VoiceScript vs;

	public AudioClip[] stepsound = new AudioClip[5];
	public AudioClip[] gallopsound = new AudioClip[5];
	public AudioClip[] keysound = new AudioClip[5];
	public AudioClip jumpsound;
	public AudioClip spellstart;
	public AudioClip spellstop;
	public AudioClip spellbig;
	public AudioSource spellloop;
	public AudioClip locksound;
	public AudioClip deathfall;
	public AudioClip landfall;
	public AudioClip dooropen;
	public AudioClip miasmasee;
	public AudioClip miasmachase;
	public AudioClip miasmalose;
	/// <summary>
	/// Seconds until the next breath sound is due; setting it to 0 makes Update check again on the
	/// next frame.
	/// </summary>
	public float breathcycle;
	/// <summary>
	/// Seconds left on the cooldown after trying a locked door, so the locked-door line is spoken
	/// at most once every 2 s.
	/// </summary>
	public float lockclicked;
	/// <summary>
	/// Set the first time the player drops below y 0.5, so that voice line plays only once per
	/// level load.
	/// </summary>
	public bool ifell;

	/// <summary>
	/// The player's own AudioSource, taken in Start; Update fades it toward full volume, or toward
	/// silence once theend is set.
	/// </summary>
	public AudioSource musicloop;
	public AudioClip interest1;
	public AudioClip interest2;
	public AudioClip miasmaspot;
	public AudioClip deathtone;

	public CharacterMotor cm;
	public MouseLook ml1;
	public MouseLook ml2;
	
	/// <summary>
	/// Seconds before Update hands control over; at 0 or below the countdown never runs, so Update
	/// never hands control over itself.
	/// </summary>
	public float menabletime = 1.0f;
	/// <summary>
	/// Wait before stamina starts to refill after galloping or focusing; it decays at half speed,
	/// so 1.0 lasts 2 s.
	/// </summary>
	public float restdelay;
	
	/// <summary>
	/// Kept in 0 to 1 by the clamp near the end of Update; lifting, teleporting and handle use
	/// spend it.
	/// </summary>
	public float magic = 1.0f;
	public bool isfocusing;
	/// <summary>
	/// After a focus ends this is set to 1 s, and a new focus cannot start until it counts down to
	/// 0.
	/// </summary>
	public float focusdelay;
	public float stamina = 1.0f;

	public Transform magicmeter;
	public Transform staminameter;
	
	/// <summary>
	/// Counted in fixed steps by FixedUpdate; textdisplay is shown on the step where the count
	/// equals 200, and textdisplay2, if not empty, follows as a second page.
	/// </summary>
	public int texttime = 0;
	public TextMesh popuptext;
	public string textdisplay = "";
	public string textdisplay2 = "";
	
	/// <summary>
	/// The lifted body, or the door or switch handle being worked; null when nothing is held.
	/// </summary>
	public GameObject levi;
	public Transform levpoint;
	public bool interacting;
	/// <summary>
	/// Set together with interacting when a door or switch handle is used; a handle is not pulled
	/// toward levpoint and magic is not drained per frame for it.
	/// </summary>
	public bool intworld;
	public bool insunlight;
	
	public Transform teleguide;
	public ParticleSystem teleview;
	public ParticleSystem teleburst;
	public ParticleSystem telecharge;
	/// <summary>
	/// 0 means no teleport is charging; a charge starts at 0.1 and grows with time, and the jump
	/// happens when it reaches 2.5, about 2.4 s later.
	/// </summary>
	public float teletime = 0.0f;
	
	/// <summary>
	/// Last grounded state seen in FixedUpdate, so the landing sound plays only on the change from
	/// airborne to grounded.
	/// </summary>
	public bool grounded = true;
	
	public GameObject optmenu;
	public UnityEngine.UI.Slider msense;
	public UnityEngine.UI.Toggle minvert;
	public UnityEngine.UI.Toggle ssubt;
	
	public GameObject restmenu;
	public Camera restcam;
	
	/// <summary>
	/// Undoes the escape pause: hides the menu, restores normal time, relocks the cursor and gives
	/// back movement and look.
	/// </summary>
	public void LeaveOpt() {
		optmenu.SetActive(false);
	
		Time.timeScale = 1.0f;
		
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		cm.canControl = true;
		ml1.enabled = true;
		ml2.enabled = true;
	}
	
	public void ReturnToMenu() {
		// Time.timeScale is global and keeps its value across scene loads, so a paused value of 0
		// would otherwise carry into the menu scene.
		Time.timeScale = 1.0f;
	
		Application.LoadLevel("menu");
	}
	
	/// <summary>
	/// Clears the collect count in PlayerPrefs, then reloads the current level index.
	/// </summary>
	public void RestartLevel() {
		PlayerPrefs.SetInt("collect",0);
		
		Time.timeScale = 1.0f;
		
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// The slider value is cut to an int and stored; horizontal look gets half of it, and vertical
	/// gets all of it times the stored invert sign. For example, value 10 with invert on gives X 5
	/// and Y -10.
	/// </summary>
	public void AdjMsense() {
		PlayerPrefs.SetInt("msense",(int)msense.value);
		
		ml1.sensitivityX = ((int)msense.value) * 0.5f;
		ml2.sensitivityY = ((int)msense.value) * PlayerPrefs.GetInt("minvert",1);
	}
	
	/// <summary>
	/// Stores the sign (-1 or 1) and applies it at once to the stored sensitivity, which defaults
	/// to 10; vertical look is not halved.
	/// </summary>
	public void ToggleMinvert() {
		if (minvert.isOn) {
			PlayerPrefs.SetInt("minvert",-1);
			
			ml2.sensitivityY = PlayerPrefs.GetInt("msense",10) * -1;
		}
		else {
			PlayerPrefs.SetInt("minvert",1);
			
			ml2.sensitivityY = PlayerPrefs.GetInt("msense",10);
		}
	}
	
	/// <summary>
	/// Stores 1 or 0 under "subtitle" and sets the voice's willsub to match.
	/// </summary>
	public void ToggleSubtitle() {
		if (ssubt.isOn) {
			PlayerPrefs.SetInt("subtitle",1);
			
			vs.willsub = true;
		}
		else {
			PlayerPrefs.SetInt("subtitle",0);
			
			vs.willsub = false;
		}
	}

	/// <summary>
	/// Plays a clip once on a temporary object with cave reverb; is3d picks a full 3D or a flat 2D
	/// blend. The object is destroyed one second after the clip length, which leaves room for the
	/// reverb tail.
	/// </summary>
	public void PlayClipReverb(AudioClip clip, Vector3 pos, float vol, bool is3d)
	{
		GameObject tempAudio = new GameObject("TempAudio");

		tempAudio.transform.position = pos;
		AudioSource aSource = tempAudio.AddComponent<AudioSource>();

		aSource.clip = clip;

		tempAudio.AddComponent<AudioReverbFilter>();
		var reverb = tempAudio.GetComponent<AudioReverbFilter>();
		reverb.reverbPreset = AudioReverbPreset.Cave;

		aSource.volume = vol;
		if (is3d)
			aSource.spatialBlend = 1.0f;
		else
			aSource.spatialBlend = 0.0f;
		aSource.Play();

		GameObject.Destroy(tempAudio, clip.length + 1);
	}

	/// <summary>
	/// Ends play: it blocks further input, drops any lifted body, stops the spell loop and voice,
	/// moves the view to the death camera and spawns the fade-out.
	/// </summary>
	public void JustKilled()
	{
		died = true;

		// The camera is a child of the player, so its position has to be read before the body is
		// moved away.
		Vector3 campos = cam.transform.position;

		cm.canControl = false;
		ml1.enabled = false;
		ml2.enabled = false;
		
		transform.position = new Vector3(0.0f,0.0f,-200.0f);

		cam.enabled = false;
		hudcam.enabled = false;
		deathcam.transform.position = campos;
		deathcam.GetComponent<Camera>().enabled = true;
		// The death camera keeps the camera's pitch and the body's yaw, with a roll of 285 degrees
		// that tips the view sideways.
		deathcam.transform.eulerAngles = new Vector3(cam.transform.eulerAngles.x, transform.eulerAngles.y, 285.0f);

		// Only a lifted body is released; a door or switch handle (intworld) is left alone.
		if (levi != null && !intworld)
		{
			levi.GetComponent<Rigidbody>().velocity = Vector3.zero;
			levi.GetComponent<Rigidbody>().useGravity = true;
			levi.GetComponent<ParticleSystem>().Stop();
			levi.GetComponent<ParticleSystem>().Clear();
			levi.GetComponent<Rigidbody>().WakeUp();
			levi = null;
		}
		spellloop.Stop();
		intworld = false;

		Instantiate(fadeoutcam, new Vector3(-25.0f, -50.0f, -50.0f), Quaternion.identity);

		PlayClipReverb(deathfall, transform.position, 1, true);
		AudioSource.PlayClipAtPoint(deathtone, transform.position);
		vs.StopSpeak();
	}

	/// <summary>
	/// Must run before Update uses the voice, cameras or settings; it also pauses nothing, because
	/// it resets the time scale to 1.
	/// </summary>
	void Start() {
		Time.timeScale = 1.0f;

		GameObject maobj = GameObject.FindGameObjectWithTag("Miasma");
		if (maobj != null)
		{
			ms = maobj.GetComponent<MiasmaScript>();
		}
		// FindGameObjectWithTag returns null when no object has the tag, so the Parchcam, HudCam
		// and Voice objects must exist or these lines throw.
		readcam = GameObject.FindGameObjectWithTag("Parchcam").GetComponent<Camera>();
		hudcam = GameObject.FindGameObjectWithTag("HudCam").GetComponent<Camera>();

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		cm.canControl = false;
		ml1.enabled = false;
		ml2.enabled = false;
		ingame = false;

		// Keeps the teleport guide from colliding with the player. The loop below does the same
		// for every object tagged Interactable at Start, against both the player and the guide, so
		// held bodies never push either one.
		Physics.IgnoreCollision(GetComponent<Collider>(), teleguide.GetComponent<Collider>());
		Physics.IgnoreCollision(teleguide.GetComponent<Collider>(), GetComponent<Collider>());
		
		GameObject[] interacts = GameObject.FindGameObjectsWithTag("Interactable");
		foreach (GameObject g in interacts)
		{
			Physics.IgnoreCollision(GetComponent<Collider>(), g.GetComponent<Collider>());
			Physics.IgnoreCollision(teleguide.GetComponent<Collider>(), g.GetComponent<Collider>());
		}
		
		musicloop = gameObject.GetComponent<AudioSource>();
		
		// The continue value keeps the highest level index reached; it is only ever raised, never
		// lowered.
		if (PlayerPrefs.GetInt("continue",0) < Application.loadedLevel)
		{
			PlayerPrefs.SetInt("continue",Application.loadedLevel);
		}
		
		vs =  GameObject.FindGameObjectWithTag("Voice").GetComponent<VoiceScript>();
		
		// The same formula as AdjMsense, with 10 as the default sensitivity and 1 as the default
		// invert sign.
		ml1.sensitivityX = PlayerPrefs.GetInt("msense",10) * 0.5f;
		ml2.sensitivityY = PlayerPrefs.GetInt("msense",10) * PlayerPrefs.GetInt("minvert",1);
		
		msense.value = PlayerPrefs.GetInt("msense",10);
		
		if (PlayerPrefs.GetInt("minvert",1) == -1) {
			minvert.isOn = true;
		}
		else {
			minvert.isOn = false;
		}
		if (PlayerPrefs.GetInt("subtitle",0) == 0) {
			ssubt.isOn = false;
		}
		else {
			ssubt.isOn = true;
		}
		
	}
	void Update()
	{
		// Counts the locked-door cooldown down to 0 and holds it there.
		if (lockclicked > 0.0f)
		{
			lockclicked -= Time.deltaTime;
			if (lockclicked <= 0.0f) { lockclicked = 0.0f; }
		}

		// When a white fade is assigned, it fades in over z 56 to 62 and the next level index
		// loads past 62. For example, at z 59 the alpha is (59 - 56) / 6 = 0.5.
		if (whitefade != null)
		{
			if (transform.position.z > 62)
			{
				Application.LoadLevel(Application.loadedLevel+1);
			}
			else if (transform.position.z > 56) {
				whitefade.material.color = new Color(1,1,1,(transform.position.z - 56) / 6);
			}
		}

		if (menabletime > 0.0f)
		{
			menabletime -= Time.deltaTime;
			if (menabletime <= 0.0f)
			{
				cm.canControl = true;
				ml1.enabled = true;
				ml2.enabled = true;
				ingame = true;
			}
		}

		if (ingame && !died)
		{
			// Breath sounds run only when not effectively focusing: Focus is up, magic is full or
			// stamina is empty. While focusing the timer is held at 0.
			if (!Input.GetButton("Focus") || magic >= 1.0f || stamina <= 0)
			{
				breathcycle -= Time.deltaTime;
				if (breathcycle <= 0.0f)
				{
					float volmult;
					if (ms != null)
					{
						// An enemy in a state above 2 gives full volume. Otherwise the volume
						// falls from 1 at stamina 0.2 to 0 at stamina 0.5; for example, stamina
						// 0.35 gives 1 - (1.1667 - 0.6667) = 0.5, and the result is then clamped
						// to 0 to 1.
						if (ms.mstate > 2) { volmult = 1.0f; }
						else { volmult = 1.0f - (stamina * 3.3333333f - 0.6666667f); }
					}
					else { volmult = 1.0f - (stamina * 3.3333333f - 0.6666667f); }
					
					if (volmult < 0.0f) { volmult = 0.0f; }
					else if (volmult > 1.0f) { volmult = 1.0f; }
				
					// A low-stamina gallop breathes every 0.75 s from voice index 18 upward, as
					// does an enemy state above 2. Low stamina otherwise breathes every 1.5 s from
					// index 13 upward. When neither holds, the timer is zeroed, so it is checked
					// again on the next frame.
					if (stamina > 0 && stamina < 0.4f && Input.GetButton("Gallop") && Input.GetAxis("Vertical") > 0 && Input.GetAxis("Horizontal") == 0)
					{
						breathcycle += 0.75f;
						vs.Speak((int)(Random.value*5) + 18,0,false,0.0f,volmult);
					}
					else if (ms != null)
					{
						if (ms.mstate > 2)
						{
							breathcycle += 0.75f;
							vs.Speak((int)(Random.value*5) + 18,0,false,0.0f,1.0f);
						}
						else if (stamina < 0.4f)
						{
							breathcycle += 1.5f;
							vs.Speak((int)(Random.value*5) + 13,0,false,0.0f,volmult);
						}
						else { breathcycle = 0.0f; }
					}
					else if (stamina < 0.4f)
					{
						breathcycle += 1.5f;
						vs.Speak((int)(Random.value*5) + 13,0,false,0.0f,volmult);
					}
					else { breathcycle = 0.0f; }
				}
			}
			else
			{
				breathcycle = 0.0f;
			}
			
			if (transform.position.y < 0.5f && !ifell) { ifell = true;
				vs.Speak(39,3,false,0.0f,1.0f);
			}

			// Falling below y -5.5 kills the player; the else branch carries all the other in-play
			// input.
			if (transform.position.y < -5.5)
			{
				JustKilled();
			}
			else
			{
				// Maximum length of the teleport raycast.
				int dist = 255;

				GameObject interobj = null;
				if (Input.GetButtonDown("Light"))
				{
					// The start or stop sound is picked from the light's state before LightToggle
					// flips it.
					if (lightspell.GetComponent<Light>().enabled)
					{
						AudioSource.PlayClipAtPoint(spellstop, transform.position);
					}
					else
					{
						AudioSource.PlayClipAtPoint(spellstart, transform.position);
					}
					lightspell.LightToggle();
				}

				// A target is picked only when nothing is held, and it is the nearest visible
				// candidate within 2.5 of the camera. minrange shrinks as candidates are found, so
				// handles have to beat any closer body; for example, a key at 2.0 loses to a
				// handle at 1.8. Every tagged object needs a Renderer for isVisible.
				if (!interacting)
				{
					float minrange = 2.5f;
					
					GameObject[] objects = GameObject.FindGameObjectsWithTag("Interactable");
					foreach (GameObject g in objects)
					{
						if (g.GetComponent<Renderer>().isVisible)
						{
							// A parchment counts only on the frame Interact goes down and only
							// within 1.5; other bodies count within the current minrange.
							if (Vector3.Distance(cam.transform.position, g.transform.position) < minrange
								&& (g.name != "Parchment" || ((Input.GetButtonDown("Interact") && Vector3.Distance(cam.transform.position, g.transform.position) < 1.5f))))
							{
								interobj = g;
								minrange = Vector3.Distance(cam.transform.position, g.transform.position);
							}
						}
					}

					GameObject[] doorhandles = GameObject.FindGameObjectsWithTag("DoorHandle");
					foreach (GameObject g in doorhandles)
					{
						if (g.GetComponent<Renderer>().isVisible)
						{
							if (Vector3.Distance(cam.transform.position, g.transform.position) < minrange)
							{
								if (Vector3.Distance(cam.transform.position, g.transform.position) < 2.5f)
								{
									interobj = g;
								}
								minrange = Vector3.Distance(cam.transform.position, g.transform.position);
							}
						}
					}

					GameObject[] switchhandles = GameObject.FindGameObjectsWithTag("SwitchHandle");
					foreach (GameObject g in switchhandles)
					{
						if (g.GetComponent<Renderer>().isVisible)
						{
							if (Vector3.Distance(cam.transform.position, g.transform.position) < minrange)
							{
								if (Vector3.Distance(cam.transform.position, g.transform.position) < 2.5f)
								{
									interobj = g;
								}
								minrange = Vector3.Distance(cam.transform.position, g.transform.position);
							}
						}
					}
				}

				// Pressing Interact while reading closes the parchment and returns control; the
				// else-if keeps the same press from also starting an interaction.
				if (Input.GetButtonDown("Interact") && reading)
				{
					reading = false;

					cm.canControl = true;
					ml1.enabled = true;
					ml2.enabled = true;
					readcam.enabled = false;

					AudioSource.PlayClipAtPoint(spellstop,transform.position);
				}
				else if (Input.GetButton("Interact") && teletime == 0.0f && !reading) {
					if (!interacting && magic > 0.1f)
					{
						if (interobj != null)
						{
							if (interobj.tag == "Interactable")
							{
								if (interobj.name == "Parchment")
								{
									// The first read of each parchment plays the interest sound
									// and adds 1 to the collect count; readonce stops repeats.
									if (Input.GetButtonDown("Interact"))
									{
										ParchmentScript parchscr = interobj.GetComponent<ParchmentScript>();

										reading = true;
										cm.canControl = false;
										ml1.enabled = false;
										ml2.enabled = false;

										parchscr.SetAllText();

										readcam.enabled = true;
										AudioSource.PlayClipAtPoint(spellstart,transform.position);
										
										if (!parchscr.readonce)
										{
											AudioSource.PlayClipAtPoint(interest1,transform.position);
											PlayerPrefs.SetInt("collect",PlayerPrefs.GetInt("collect",0)+1);
										}

										parchscr.readonce = true;
									}
								}
								else if (!interobj.GetComponent<Rigidbody>().isKinematic)
								{
									interacting = true;
									levi = interobj;
									
									levi.GetComponent<Rigidbody>().useGravity = false;
									
									levi.GetComponent<ParticleSystem>().Play();
									
									AudioSource.PlayClipAtPoint(spellstart,transform.position);
									
									spellloop.Play();
								}
							}
							else if (Input.GetButtonDown("Interact") && interobj.tag == "DoorHandle") {
								levi = interobj;
								DoorScript doorscr = levi.transform.parent.GetComponent<DoorScript>();
								// A locked door speaks one of three lines, limited by the 2 s
								// cooldown; an open door does nothing. A closed, unlocked door is
								// toggled for a one-time 0.1 magic.
								if (doorscr.locked)
								{
									if (lockclicked <= 0.0f)
									{
										vs.Speak((int)(Random.value * 3) + 10,2,false,0.0f,1.0f);
										lockclicked = 2.0f;
									}
									levi = null;
								}
								else if (doorscr.dooropen)
								{
									levi = null;
								}
								else
								{
									interacting = true;
									intworld = true;
	
									levi.GetComponent<ParticleSystem>().Play();
									
									doorscr.DoorToggle();
	
									magic -= 0.1f;
									
									AudioSource.PlayClipAtPoint(spellstart,transform.position);
								}
							}
							else if (Input.GetButtonDown("Interact") && interobj.tag == "SwitchHandle") {
								levi = interobj;
								SwitchScript swscr = levi.GetComponent<SwitchScript>();
								// The switch is refused while it is operating or while the first
								// bars in its bs array are moving, so bs must have at least one
								// entry.
								if (swscr.inoperation || swscr.bs[0].moving)
								{
									levi = null;
								}
								else
								{
									interacting = true;
									intworld = true;
	
									levi.GetComponent<ParticleSystem>().Play();
									
									swscr.ToggleSwitch();
	
									magic -= 0.1f;
									
									AudioSource.PlayClipAtPoint(spellstart,transform.position);
								}
							}
						}
					}
					else if (magic <= 0.0f)
					{
						if (levi != null) {
							levi.GetComponent<Rigidbody>().velocity = Vector3.zero;
							levi.GetComponent<Rigidbody>().useGravity = true;
							
							levi.GetComponent<ParticleSystem>().Stop();
							levi.GetComponent<ParticleSystem>().Clear();
							levi.GetComponent<Rigidbody>().WakeUp();
							
							levi = null;
						}
						if (interacting && !intworld)
						{
							interacting = false;
							
							AudioSource.PlayClipAtPoint(spellstop,transform.position);
							spellloop.Stop();
						}
					}
					else if (levi != null && !intworld) {
						// The body's velocity is ten times its offset from levpoint, so a body 0.5
						// away moves at 5 per second, and its spin is cut by a quarter each frame.
						Vector3 levvec = levpoint.position - levi.transform.position;

						levi.GetComponent<Rigidbody>().velocity = levvec * 10;
						levi.GetComponent<Rigidbody>().angularVelocity *= 0.75f;
					}
				}
				// Releasing Interact drops a lifted body; handles (intworld) are not touched here.
				if (Input.GetButtonUp("Interact") && !intworld && levi != null) {
					levi.GetComponent<Rigidbody>().velocity = Vector3.zero;
					levi.GetComponent<Rigidbody>().useGravity = true;
					
					levi.GetComponent<ParticleSystem>().Stop();
					levi.GetComponent<ParticleSystem>().Clear();
					levi.GetComponent<Rigidbody>().WakeUp();
					
					levi = null;
					interacting = false;

					AudioSource.PlayClipAtPoint(spellstop,transform.position);

					// The spell loop keeps playing while a focus is still going on or a teleport
					// is charging.
					if (!Input.GetButton("Focus") || stamina == 0 || magic == 1.0f)
					{
						if (teletime == 0.0f) { spellloop.Stop(); }
					}
				}

				if (Input.GetButton("Teleport"))
				{
					if (!Input.GetButton("Focus") || teletime > 0.0f)
					{
						// The HUD camera shows only while standing still with look enabled and at
						// least 0.75 magic.
						if (Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0 && ml1.enabled && magic >= 0.75f)
						{
							if (!hudcam.enabled)
							{
								hudcam.enabled = true;
							}
						}
						else
						{
							if (hudcam.enabled)
							{
								hudcam.enabled = false;
							}
						}
					}
					else
					{
						if (hudcam.enabled)
						{
							hudcam.enabled = false;
						}
					}
				}
				else
				{
					if (hudcam.enabled)
					{
						hudcam.enabled = false;
					}
				}
				
				if (Input.GetButton("Teleport"))
				{
					if (!Input.GetButton("Focus") || teletime > 0.0f)
					{
						// Starting a charge needs more than 0.75 magic, Interact not held and no
						// movement. The ray from the camera must hit a Floor-tagged collider, and
						// the guide goes 1.2 above that object's origin, not above the hit point.
						if (!Input.GetButton("Interact") && magic > 0.75f && Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0)
						{
							if (teletime == 0.0f)
							{
								RaycastHit hit;
								
								if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, dist) && hit.collider.gameObject.tag == "Floor")
								{
									teleguide.position = new Vector3(hit.collider.gameObject.transform.position.x,hit.collider.gameObject.transform.position.y+1.2f,hit.collider.gameObject.transform.position.z);
									if (!teleview.isPlaying) { teleview.Play(); }
									if (!telecharge.isPlaying) { telecharge.Play(); }
									teletime = 0.1f;
									
									AudioSource.PlayClipAtPoint(spellstart,transform.position);
									spellloop.Play();
								}
							}
							else if (teletime < 2.5f)
							{
								teletime += Time.deltaTime;
								if (teletime >= 2.5f)
								{
									// The position is read before the guide is parked back at y
									// -50, where it waits between teleports.
									var telepos = teleguide.position;
									teleguide.position = new Vector3(0,-50,0);
									teleview.Stop();
									teleview.Clear();
									if (!teleburst.isPlaying) { teleburst.Play(); }
									telecharge.Stop();
									telecharge.Clear();
									if (!interacting || intworld) { spellloop.Stop(); }
									transform.position = telepos;
									magic -= 0.75f;
									
									AudioSource.PlayClipAtPoint(spellbig,transform.position);
									
									// Teleporting away from an enemy in state 4 drops it to state
									// 2 with awareness 0.25.
									if (ms != null && ms.mstate == 4) { ms.awareness = 0.25f; ms.mstate = 2; }
								}
							}
						}
					}
				}
				if (teletime > 0.0f) {
					// Releasing Teleport or moving cancels a charge at any stage and refunds
					// nothing.
					if (Input.GetButtonUp("Teleport") ||
					Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
						teleguide.position = new Vector3(0,-50,0);
						teleview.Stop();
						teleview.Clear();
						telecharge.Stop();
						telecharge.Clear();
						if (!interacting || intworld) { spellloop.Stop(); }
						teletime = 0.0f;

						AudioSource.PlayClipAtPoint(spellstop,transform.position);
					}
				}

				if (Input.GetButton("Gallop") && Input.GetAxis("Vertical") > 0 && Input.GetAxis("Horizontal") == 0)
				{
					// Galloping straight forward drains 0.05 stamina per second, so a full bar
					// lasts 20 s. After restdelay runs out, stamina refills at 0.035 per second
					// standing still or 0.025 per second moving.
					stamina -= (Time.deltaTime * 0.05f);
					if (stamina <= 0.0f) { stamina = 0.0f; }

					restdelay = 1.0f;
				}
				else
				{
					if (restdelay > 0.0f)
					{
						restdelay -= (Time.deltaTime * 0.5f);
						if (restdelay <= 0.0f) { restdelay = 0.0f; }
					}
					else
					{
						if (stamina < 1.0f)
						{
							if (Input.GetAxis("Vertical") == 0 && Input.GetAxis("Horizontal") == 0)
							{ stamina += (Time.deltaTime * 0.035f); }
							else
							{ stamina += (Time.deltaTime * 0.025f); }
							if (stamina >= 1.0f) { stamina = 1.0f; }
						}
					}
				}

				// With the light off, magic refills at 0.025 per second; lifting a body drains
				// 0.05 per second. With both, the net change is -0.025 per second.
				float magicchange = 0.0f;

				if (!lightspell.GetComponent<Light>().enabled)
				{ magicchange += (Time.deltaTime * 0.025f); }
				if (interacting && !intworld)
				{ magicchange -= (Time.deltaTime * 0.05f); }
				
				magic += magicchange;

				// A focus starts only when stamina and magic have room, no teleport is charging
				// and the 1 s lockout is over; releasing Focus ends it and starts the lockout.
				if (Input.GetButton("Focus") && stamina > 0.0f && magic < 1.0f && teletime == 0.0f && focusdelay <= 0.0f && !isfocusing)
				{
					AudioSource.PlayClipAtPoint(spellstart,transform.position);
					vs.Speak((int)(Random.value*5) + 0, 1,false,0.0f,1.0f);
					isfocusing = true;
				}
				if (Input.GetButtonUp("Focus") && stamina > 0.0f && magic < 1.0f && teletime == 0.0f && isfocusing)
				{
					AudioSource.PlayClipAtPoint(spellstop,transform.position);
					vs.Speak((int)(Random.value*4) + 23, 1,false,0.0f,1.0f);
					isfocusing = false;
					focusdelay = 1.0f;
				}
				if (Input.GetButton("Focus") && teletime == 0.0f && isfocusing)
				{
					if (stamina > 0.0f && magic < 1.0f)
					{
						if (!telecharge.isPlaying) { telecharge.Play(); }
						if (!spellloop.isPlaying) { spellloop.Play(); }

						// Focusing turns stamina into magic one for one at 0.25 per second; for
						// example, 0.5 stamina lasts 2 s. Running dry ends the focus with the
						// lockout.
						stamina -= Time.deltaTime * 0.25f;
						magic += Time.deltaTime * 0.25f;

						if (stamina <= 0.0f)
						{
							stamina = 0.0f;

							AudioSource.PlayClipAtPoint(spellstop,transform.position);

							if (telecharge.isPlaying) { telecharge.Stop(); telecharge.Clear(); }
							if (!interacting || intworld) { spellloop.Stop(); }
							vs.Speak((int)(Random.value*4) + 23, 2,false,0.0f,1.0f);
							isfocusing = false;
							focusdelay = 1.0f;
						}
					}
					else if (stamina > 0.0f) {
						if (telecharge.isPlaying) {
							vs.Speak((int)(Random.value*4) + 23, 2,false,0.0f,1.0f);
							isfocusing = false;
							focusdelay = 1.0f;

							AudioSource.PlayClipAtPoint(spellstop,transform.position);
							telecharge.Stop(); telecharge.Clear();
						}
						if (!interacting || intworld) { spellloop.Stop(); }
					}
					// Pinned while Focus is held, so stamina cannot start to refill during a
					// focus.
					restdelay = 1.0f;
				}
				else if (teletime == 0.0f)
				{
					if (telecharge.isPlaying) { telecharge.Stop(); telecharge.Clear(); }
					if (!interacting || intworld) { spellloop.Stop(); }
				}

				if (magic > 1.0f) { magic = 1.0f; }
				else if (magic < 0.0f) { magic = 0.0f; }

				// The meters scale linearly with their values; for example, magic 0.5 gives a
				// scale of (0.075, 0.00375, 1).
				magicmeter.localScale = new Vector3((0.15f * magic), (0.0075f * magic), 1);
				staminameter.localScale = new Vector3((0.15f * stamina), (0.0075f * stamina), 1);

				if (focusdelay > 0.0f)
				{
					focusdelay -= Time.deltaTime;
					if (focusdelay <= 0.0f) { focusdelay = 0.0f; }
				}
			}
			
			// While galloping, the camera dips up to 0.1 below its rest height of 0.5, once every
			// 1/2.4 s (about 0.42 s). Otherwise it eases back at 1 unit per second and snaps once
			// it is within one frame's step.
			if (Input.GetButton("Gallop") && Input.GetAxis("Vertical") > 0 && Input.GetAxis("Horizontal") == 0 && stamina > 0.0f)
			{
				bobtimer += Time.deltaTime * 2.4f;
				if (bobtimer > 1.0f) { bobtimer -= 1.0f; }
				cam.transform.localPosition = new Vector3(0.0f,0.5f-Mathf.Sin(bobtimer*Mathf.PI)*0.1f,0.0f);
			}
			else
			{
				bobtimer = 0.0f;
				if (cam.transform.localPosition.y < 0.5f-Time.deltaTime) {
					cam.transform.localPosition = new Vector3(0.0f,cam.transform.localPosition.y+Time.deltaTime,0.0f);
				}
				else if (cam.transform.localPosition.y > 0.5f+Time.deltaTime) {
					cam.transform.localPosition = new Vector3(0.0f,cam.transform.localPosition.y-Time.deltaTime,0.0f);
				}
				else
				{
					cam.transform.localPosition = new Vector3(0.0f,0.5f,0.0f);
				}
			}

			if (Input.GetButtonDown("Jump") && cm.grounded) {
				PlayClipReverb(jumpsound,transform.position,1,false);
			}
			
		}
		else if (died)
		{
			// After death, the death camera's body is let fall under physics, and the red overlay
			// grows by the frame time on each axis.
			deathcam.GetComponent<Rigidbody>().isKinematic = false;
			dcredness.localScale = new Vector3(dcredness.localScale.x + Time.deltaTime, dcredness.localScale.y + Time.deltaTime, 1.0f);
		}
		
		if (Input.GetKeyDown("escape"))
		{
			// Pauses only while the player has control. It resumes only when paused, so escape
			// does nothing while reading or during the start-up delay.
			if (cm.canControl)
			{
				Time.timeScale = 0.0f;
				optmenu.SetActive(true);
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
				cm.canControl = false;
				ml1.enabled = false;
				ml2.enabled = false;
			
			}
			else if (Time.timeScale == 0.0f) { LeaveOpt(); }
		}
		
		// Both fades run at 0.25 per second, so a full fade takes 4 s; after death the music does
		// not rise again.
		if (theend && musicloop.volume > 0.0f)
		{
			musicloop.volume -= Time.deltaTime * 0.25f;
		}
		else if (musicloop.volume < 1.0f && !died)
		{
			musicloop.volume += Time.deltaTime * 0.25f;
		}

		// F12 deactivates every object with one of the three named cone names.
		if (Input.GetKeyDown("f12"))
		{
			GameObject[] all = FindObjectsOfType<GameObject>();
			foreach (GameObject r in all)
			{
				if (r.name == "lightcone_long" || r.name == "lightcone_medium" || r.name == "lightcone_short")
				{
					r.SetActive(false);
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		if (texttime > 0)
		{
			// Text changes only when the count is exactly 200, so any other starting count just
			// runs the timer down. The second page restarts the count at 200; at the default 0.02
			// s fixed step, each page lasts about 4 s.
			if (texttime == 200)
			{
				popuptext.text = textdisplay;
			}
				
			texttime--;
			if (texttime <= 0)
			{
				if (textdisplay2 != "") {
					texttime = 200;
					textdisplay = textdisplay2;
					textdisplay2 = "";
				}
				else {
					texttime = 0;
					popuptext.text = "";
				}
			}
		}

		if (cm.canControl) {
			if (cm.grounded) {
				// Standing still or airborne resets the wait to 5, so the first step comes shortly
				// after moving starts.
				if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
					if (steptime <= 0) {
						int nextstep = laststep;
						// Draws until the index differs from the last one, so the same clip never
						// plays twice in a row.
						do
						{
							nextstep = (int)(Random.value * 5);
						} while (nextstep == laststep);
						laststep = nextstep;
						
						if (Input.GetButton("Gallop") && Input.GetAxis("Vertical") > 0 && Input.GetAxis("Horizontal") == 0 && stamina > 0.0f) {
							PlayClipReverb(gallopsound[laststep],transform.position,1.0f,false);
							steptime = 20;
						}
						else {
							// A walking step's volume is the largest absolute axis value. Steps
							// come every 17 fixed steps sideways or backward and every 13 forward;
							// gallop steps come every 20.
							float volrator = 0.0f;

							if (Input.GetAxis("Vertical") < 0)
							{
								if (Input.GetAxis("Vertical") * -1 > volrator)
								{
									volrator = Input.GetAxis("Vertical") * -1;
								}
							}
							else if (Input.GetAxis("Vertical") > volrator)
							{
								volrator = Input.GetAxis("Vertical");
							}

							if (Input.GetAxis("Horizontal") < 0)
							{
								if (Input.GetAxis("Horizontal") * -1 > volrator)
								{
									volrator = Input.GetAxis("Horizontal") * -1;
								}
							}
							else if (Input.GetAxis("Horizontal") > volrator)
							{
								volrator = Input.GetAxis("Horizontal");
							}

							PlayClipReverb(stepsound[laststep],transform.position,volrator,false);
							if (Input.GetAxis("Horizontal") != 0) {
								steptime = 17;
							}
							else {
								if (Input.GetAxis("Vertical") < 0) { steptime = 17; }
								else { steptime = 13; }
							}
						}
					}
					else {
						steptime--;
					}
				}
				else {
					steptime = 5;
				}
			}
			else {
				steptime = 5;
			}
		}
		
		// The first second after load is skipped, so being placed on the floor at spawn plays no
		// landing sound.
		if (!died && Time.timeSinceLevelLoad > 1.0f)
		{
			if (cm.grounded && !grounded) {
				grounded = true;
				PlayClipReverb(landfall,transform.position,1,false);
			}
			else if (!cm.grounded && grounded) {
				grounded = false;
			}
		}
	}
}
