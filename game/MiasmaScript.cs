/*
 * Drives a roaming enemy through a numeric state machine held in mstate: 0 inactive, 1 patrolling
 * waypoints, 2 suspicious, 4 chasing a visible player, 3 pursuing after sight is lost. Start fills
 * wps from every tagged waypoint, indexed by its wpid, and records the highest id in maxwp;
 * StartMiasma must then place the enemy and enter state 1. Each Update runs shared steps first: a
 * relief voice timer, the first-sighting check, music and ambient fades, and the kill distance
 * check. It then runs the current state's branch and finally pins the height. During a scripted
 * "forced" chase, flags on the waypoints (chasestart, chaseend, slowchase, waittobeseen, killhere)
 * steer the route instead of the player's position.
 */
using UnityEngine;

public class MiasmaScript : MonoBehaviour {
	public PlayerScript ps;
	/// <summary>
	/// Start stores each waypoint at index wpid, so every wpid must fit the array's length (15 as
	/// initialised here).
	/// </summary>
	public WaypointScript[] wps = new WaypointScript[15];
	/// <summary>
	/// -1 means no target yet; state 1 then picks the nearest waypoint.
	/// </summary>
	public int currentwp = -1;
	public float normalspeed = 3;
	public float chasespeed = 6;
	public float sightrange = 12;
	public Transform fieryeyes;
	public ParticleSystem eye1;
	public ParticleSystem eye2;
	public AudioSource mainmusic;
	public AudioSource chasemusic;
	public AudioSource miasmasound;
	/// <summary>
	/// 0 inactive, 1 patrol, 2 suspicious, 3 pursuing last known spot, 4 chasing the player in
	/// sight.
	/// </summary>
	public int mstate;
	/// <summary>
	/// Set to 0.5 on a sighting, rises 0.5 per second while the player is seen, and triggers a
	/// chase at 1. Otherwise it falls 0.075 per second, so it drops from 0.5 to 0 in about 6.7
	/// seconds.
	/// </summary>
	public float awareness;
	public Vector3 lastknown;
	/// <summary>
	/// Countdown in seconds, set to 5 when the enemy loses interest; it is cleared whenever states
	/// 2, 3 or 4 run.
	/// </summary>
	public float timeuntilrelief;
	public bool wasseen;
	public bool alreadygasped;
	public bool forcedchase;
	public bool waittobeseen;
	public bool movingslow;
	public float slowtime;
	public bool finalboss;
	public BarsScript finalbars;
	/// <summary>
	/// Highest wpid found. Loops and wraparound use 0..maxwp and read every slot, so the ids are
	/// expected to be contiguous.
	/// </summary>
	public int maxwp;
	
	/// <summary>
	/// currentwp is left unchanged, so if it is still -1 the next state-1 frame targets the nearest
	/// waypoint, which is waypoint 0.
	/// </summary>
	public void StartMiasma() {
		mstate = 1;
		transform.position = wps[0].transform.position;
	}
    
	// Use this for initialization
	void Start () {
		// Requires exactly one object tagged Player that carries a PlayerScript.
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Waypoint")) {
			WaypointScript wpscript = go.GetComponent<WaypointScript>();
			wps[wpscript.wpid] = wpscript;
			if (wpscript.wpid > maxwp) {
				maxwp = wpscript.wpid;
			}
		}
		mainmusic = gameObject.GetComponent<AudioSource>();
		// Chase music comes from the fieryeyes object, so fieryeyes must be assigned before Start
		// runs.
		chasemusic = fieryeyes.gameObject.GetComponent<AudioSource>();
	}
	
	/// <summary>
	/// Linear scan over 0..maxwp keeping the smallest distance seen. It returns -1 only if every
	/// waypoint is 99999 or more units away.
	/// </summary>
	public int NearestWP() {
		int closestwp = -1;
		float distance = 99999;
		for (int i = 0; i <= maxwp; i++) {
			if (Vector3.Distance(transform.position, wps[i].transform.position) < distance) {
				closestwp = i;
				distance = Vector3.Distance(transform.position, wps[i].transform.position);
			}
		}
		return closestwp;
	}
	
	// Update is called once per frame
	void Update () {
		// In the last 1.5 seconds of the countdown, voice clip 9 is loaded into the voice source
		// and its volume drops by 1 per second. At zero, one of the randomly chosen voice lines
		// starting at 27 plays.
		if (timeuntilrelief > 0) {
			timeuntilrelief -= Time.deltaTime;
			if (timeuntilrelief <= 0) {
				timeuntilrelief = 0;
				ps.vs.Speak(Mathf.FloorToInt(Random.value * 2) + 27,2,false,0,1);
			}
			else if (timeuntilrelief <= 1.5f) {
				AudioClip voicefile = ps.vs.voices[9];
				ps.vs.GetComponent<AudioSource>().clip = voicefile;
				if (voicefile) {
					ps.vs.GetComponent<AudioSource>().volume -= Time.deltaTime;
				}
			}
		}
		// After the first sighting, the main music fades 0.25 per second toward 1 - distance/48.
		// At 24 units the target is 0.5; beyond 48 it is negative, so the music fades out.
		if (wasseen && !waittobeseen) {
			// Clearing the flag once the enemy is off every camera lets the next sighting play a
			// gasp again.
			if (alreadygasped && !gameObject.GetComponent<Renderer>().isVisible) {
				alreadygasped = false;
			}
			if (mstate > 0 && mainmusic.volume < 1-(Vector3.Distance(ps.transform.position, transform.position)/48)) {
				mainmusic.volume += Time.deltaTime * 0.25f;
			}
			else  {
				mainmusic.volume -= Time.deltaTime * 0.25f;
			}
		}
		else {
			RaycastHit hit;
			// Counts as a sighting only if some camera renders the enemy and a ray from the enemy
			// hits the player first.
			if (gameObject.GetComponent<Renderer>().isVisible && Physics.Raycast(transform.position, ps.transform.position - transform.position, out hit)) {
				if (hit.collider.gameObject.tag == "Player") {
					if (!wasseen) {
						AudioSource.PlayClipAtPoint(ps.miasmaspot, transform.position);
						ps.vs.Speak(Mathf.FloorToInt(Random.value * 4) + 5,2,false,0,1);
						alreadygasped = true;
					}
					wasseen = true;
					if (waittobeseen) {
						ps.vs.Speak(36,3,false,0.5f,1);
						waittobeseen = false;
					}
				}
			}
		}
		// Chase music fades in at 1 per second during states 3 and 4 and fades out in the other
		// states.
		if (mstate == 3 || mstate == 4) {
			if (chasemusic.volume < 1) {
				chasemusic.volume += Time.deltaTime;
			}
			else if (chasemusic.volume > 0) {
				chasemusic.volume -= Time.deltaTime;
			}
		}
		else {
			if (chasemusic.volume > 0) {
				chasemusic.volume -= Time.deltaTime;
			}
		}
		if (mstate > 0 && miasmasound.volume < 1) {
			miasmasound.volume += Time.deltaTime;
		}
		else if (miasmasound.volume > 0) {
			miasmasound.volume -= Time.deltaTime;
		}
		// Contact radius of 2.5 units; switching to state 0 makes the kill fire only once.
		if (mstate > 0 && Vector3.Distance(ps.transform.position, transform.position) <= 2.5f) {
			ps.JustKilled();
			mstate = 0;
		}
		fieryeyes.LookAt(ps.transform.position);
		switch (mstate) {
			case 0:	//dead
				if (eye1.isPlaying) {
					eye1.Stop();
					eye1.Clear();
				}
				if (eye2.isPlaying) {
					eye2.Stop();
					eye2.Clear();
				}
				break;
			case 1:	//Reached a waypoint
				//Check if player's visible or near, change state to investigate
				//Plan: Go to next waypoint, if can see player straight to state 2
				if (eye1.isPlaying) {
					eye1.Stop();
					eye1.Clear();
				}
				if (eye2.isPlaying) {
					eye2.Stop();
					eye2.Clear();
				}
				// Base sight range of 12 becomes 18 while the player's light spell is lit.
				// Standing in sunlight hides the player entirely.
				float tempsightrange = sightrange;
				if (ps.lightspell.GetComponent<Light>().enabled) {
					tempsightrange *= 1.5f;
				}
				RaycastHit hit;
				if (!ps.insunlight && Physics.Raycast(transform.position, ps.transform.position - transform.position, out hit)) {
					if (hit.collider.gameObject.tag == "Player" && Vector3.Distance(transform.position, ps.transform.position) <= tempsightrange) {
						awareness = 0.5f;
						mstate = 2;
						ps.PlayClipReverb(ps.miasmasee,transform.position,1,true);
						if (!alreadygasped) {
							ps.vs.Speak(Mathf.FloorToInt(Random.value * 4) + 5,2,false,0,1);
						}
						lastknown = ps.transform.position;
					}
				}
				// Patrol movement runs only if detection did not just switch the state this frame.
				if (mstate == 1) {
					if (currentwp == -1) {
						currentwp = NearestWP();
					}
					// Arrival radius of 0.25. Flags are checked in the order killhere, chasestart,
					// chaseend; if none is set, the enemy moves on to the next waypoint.
					if (Vector3.Distance(transform.position, wps[currentwp].transform.position) <= 0.25f) {
						if (wps[currentwp].killhere) {
							mstate = 0;
							// Hides the enemy and stops its particles; the state 0 branch then
							// keeps its eyes cleared.
							GetComponent<Renderer>().enabled = false;
							gameObject.GetComponent<ParticleSystem>().Stop();
							if (Application.loadedLevelName == "level3") {
								ps.vs.Speak(33,3,false,0,1);
							}
							else if (Application.loadedLevelName == "level8") {
								ps.vs.Speak(37,3,false,0,1);
							}
						}
						else if (wps[currentwp].chasestart) {
							forcedchase = true;
							mstate = 2;
						}
						else if (wps[currentwp].chaseend) {
							// A slowchase waypoint drops chasespeed to 2.5 and toggles the final
							// bars. The switch happens once, guarded by movingslow.
							if (wps[currentwp].slowchase && !movingslow) {
								movingslow = true;
								chasespeed = 2.5f;
								finalbars.ToggleBars();
								if (ps.transform.position.x > -2) {
									ps.vs.Speak(36,3,false,0.25f,1);
								}
							}
							// A forced chase that is pending re-enters state 2 here; otherwise the
							// enemy patrols on, wrapping after maxwp back to 0.
							if (forcedchase) {
								forcedchase = false;
								mstate = 2;
							}
							else {
								currentwp++;
								if (currentwp > maxwp) {
									currentwp = 0;
								}
							}
						}
						else {
							currentwp++;
							if (currentwp > maxwp) {
								currentwp = 0;
							}
						}
					}
					else {	//Still moving towards next waypoint
						Vector3 whichwayplzkthx;
						whichwayplzkthx = wps[currentwp].transform.position - transform.position;
						// Moves normalspeed units per second along the normalised direction to the
						// waypoint.
						transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * normalspeed);
					}
				}
				break;
			case 2:	//Saw something
				if (timeuntilrelief > 0) {
					timeuntilrelief = 0;
				}
				if (!wasseen) {
					AudioSource.PlayClipAtPoint(ps.miasmaspot, transform.position);
					if (!alreadygasped) {
						ps.vs.Speak(Mathf.FloorToInt(Random.value * 4) + 5,2,false,0,1);
					}
					wasseen = true;
				}
				RaycastHit hit2;
				// While the player is seen, awareness climbs 0.5 per second. From 0.5 it reaches 1
				// after one second of sight, and the enemy switches to state 4.
				if (!ps.insunlight && Physics.Raycast(transform.position, ps.transform.position - transform.position, out hit2)) {
					if (hit2.collider.gameObject.tag == "Player") {
						if (!eye1.isPlaying) {
							eye1.Play();
						}
						if (!eye2.isPlaying) {
							eye2.Play();
						}
						awareness += Time.deltaTime * 0.5f;
						if (awareness >= 1) {
							awareness = 0;
							mstate = 4;
							ps.PlayClipReverb(ps.miasmachase,transform.position,1,true);
							if (Application.loadedLevelName == "level10") {
								ps.vs.Speak(Mathf.FloorToInt(Random.value * 2) + 30,2,false,0,1);
							}
							else {
								ps.vs.Speak(Mathf.FloorToInt(Random.value * 3) + 30,2,false,0,1);
							}
							lastknown = ps.transform.position;
						}
					}
					else if (forcedchase) {
						if (!eye1.isPlaying) {
							eye1.Play();
						}
						if (!eye2.isPlaying) {
							eye2.Play();
						}
						awareness += Time.deltaTime * 0.5f;
						if (awareness >= 1) {
							awareness = 0;
							mstate = 4;
							ps.PlayClipReverb(ps.miasmachase,transform.position,1,true);
							if (Application.loadedLevelName == "level10") {
								ps.vs.Speak(Mathf.FloorToInt(Random.value * 2) + 30,2,false,0,1);
							}
							else {
								ps.vs.Speak(Mathf.FloorToInt(Random.value * 3) + 30,2,false,0,1);
							}
							if (currentwp < maxwp) {
								lastknown = wps[currentwp+1].transform.position;
							}
						}
					}
					else {
						if (eye1.isPlaying) {
							eye1.Stop();
							eye1.Clear();
						}
						if (eye2.isPlaying) {
							eye2.Stop();
							eye2.Clear();
						}
						// While waittobeseen is set, awareness does not decay, so the enemy stays
						// suspicious until the player sees it. On returning to patrol, the relief
						// timer starts except in level8.
						if (!waittobeseen) {
							awareness -= Time.deltaTime * 0.075f;
							if (awareness <= 0) {
								awareness = 0;
								mstate = 1;
								if (Application.loadedLevelName != "level8") {
									timeuntilrelief = 5;
								}
							}
						}
					}
				}
				else {
					if (eye1.isPlaying) {
						eye1.Stop();
						eye1.Clear();
					}
					if (eye2.isPlaying) {
						eye2.Stop();
						eye2.Clear();
					}
					if (!waittobeseen) {
						awareness -= Time.deltaTime * 0.075f;
						if (awareness <= 0) {
							awareness = 0;
							mstate = 1;
							if (Application.loadedLevelName != "level8") {
								timeuntilrelief = 5;
							}
						}
					}
				}
				break;
			// Sight of the player switches to state 4. Otherwise a forced chase keeps following
			// waypoints, and a normal chase heads for lastknown.
			case 3:	//Chasing player here after Player went out of view of a state 4 Miasma
				if (timeuntilrelief > 0) {
					timeuntilrelief = 0;
				}
				if (eye1.isPlaying) {
					eye1.Stop();
					eye1.Clear();
				}
				if (eye2.isPlaying) {
					eye2.Stop();
					eye2.Clear();
				}
				RaycastHit hit3;
				if (!ps.insunlight && Physics.Raycast(transform.position, ps.transform.position - transform.position, out hit3)) {
					if (hit3.collider.gameObject.tag == "Player") {
						lastknown = ps.transform.position;
						mstate = 4;
					}
					else if (forcedchase) {
						// Forced chases use a looser arrival radius of 1. They add 2 to chasespeed
						// while the player is more than 12 units away, so the enemy closes the
						// gap.
						if (Vector3.Distance(transform.position, wps[currentwp].transform.position) <= 1) {
							if (wps[currentwp].waittobeseen) {
								waittobeseen = true;
							}
							if (wps[currentwp].slowchase && !movingslow) {
								movingslow = true;
								chasespeed = 2.5f;
								finalbars.ToggleBars();
								if (ps.transform.position.x > -2) {
									ps.vs.Speak(36,3,false,0.25f,1);
								}
							}
							// A chaseend waypoint ends the forced chase and drops the enemy back
							// to state 2 with awareness 0.5.
							if (wps[currentwp].chaseend) {
								forcedchase = false;
								awareness = 0.5f;
								mstate = 2;
								ps.PlayClipReverb(ps.miasmalose,transform.position,1,true);
								ps.vs.Speak(9,2,true,0,1);
							}
							else {
								currentwp++;
								if (currentwp > maxwp) {
									currentwp = 0;
								}
							}
						}
						else {
							Vector3 whichwayplzkthx;
							whichwayplzkthx = wps[currentwp].transform.position - transform.position;
							if (Vector3.Distance(ps.transform.position, transform.position) > 12) {
								transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * (chasespeed + 2));
							}
							else {
								transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * chasespeed);
							}
						}
					}
					else if (Vector3.Distance(lastknown,transform.position) < 1) {
						awareness = 0.5f;
						mstate = 2;
						ps.PlayClipReverb(ps.miasmalose,transform.position,1,true);
						ps.vs.Speak(9,2,true,0,1);
					}
					else {
						Vector3 whichwayplzkthx;
						whichwayplzkthx = lastknown - transform.position;
						transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * chasespeed);
					}
				}
				else if (forcedchase) {
					if (Vector3.Distance(transform.position, wps[currentwp].transform.position) <= 1) {
						if (wps[currentwp].waittobeseen) {
							waittobeseen = true;
						}
						if (wps[currentwp].slowchase && !movingslow) {
							movingslow = true;
							chasespeed = 2.5f;
							finalbars.ToggleBars();
							if (ps.transform.position.x > -2) {
								ps.vs.Speak(36,3,false,0.25f,1);
							}
						}
						if (wps[currentwp].chaseend) {
							forcedchase = false;
							awareness = 0.5f;
							mstate = 2;
							ps.PlayClipReverb(ps.miasmalose,transform.position,1,true);
							ps.vs.Speak(9,2,true,0,1);
						}
						else {
							currentwp++;
							if (currentwp > maxwp) {
								currentwp = 0;
							}
						}
					}
					else {
						Vector3 whichwayplzkthx;
						whichwayplzkthx = wps[currentwp].transform.position - transform.position;
						if (Vector3.Distance(ps.transform.position, transform.position) > 12) {
							transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * (chasespeed + 2));
						}
						else {
							transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * chasespeed);
						}
					}
				}
				else if (Vector3.Distance(lastknown,transform.position) < 1) {
					awareness = 0.5f;
					mstate = 2;
					ps.PlayClipReverb(ps.miasmalose,transform.position,1,true);
					ps.vs.Speak(9,2,true,0,1);
				}
				else {
					Vector3 whichwayplzkthx;
					whichwayplzkthx = lastknown - transform.position;
					transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * chasespeed);
				}
				break;
			case 4:	//Chasing player
				//If player out of line of sight, go to state 3
				if (timeuntilrelief > 0) {
					timeuntilrelief = 0;
				}
				if (!eye1.isPlaying) {
					eye1.Play();
				}
				if (!eye2.isPlaying) {
					eye2.Play();
				}
				// Any loss of sight (sunlight, a blocker, or no hit) moves the enemy to state 3
				// for the next frame. lastknown still holds the last seen position.
				if (!ps.insunlight) {
					if (Physics.Raycast(transform.position, ps.transform.position - transform.position, out hit3)) {
						if (hit3.collider.gameObject.tag == "Player") {
							lastknown = ps.transform.position;
							Vector3 whichwayplzkthx;
							whichwayplzkthx = ps.transform.position - transform.position;
							if (forcedchase && Vector3.Distance(ps.transform.position, transform.position) > 12) {
								transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * (chasespeed + 2));
							}
							else {
								transform.Translate((whichwayplzkthx).normalized * Time.deltaTime * chasespeed);
							}
						}
						else {
							mstate = 3;
						}
					}
					else {
						mstate = 3;
					}
				}
				else {
					mstate = 3;
				}
				// The slow phase lasts 8 seconds of state-4 time. When slowtime passes 8,
				// chasespeed becomes 8.
				if (forcedchase) {
					if (movingslow && slowtime < 8) {
						slowtime += Time.deltaTime;
						if (slowtime > 8) {
							chasespeed = 8;
						}
					}
					// Advances the route when the enemy comes within 2.5 units of the next
					// waypoint, so a direct chase still progresses through the route. The
					// currentwp < maxwp guard keeps the index in range.
					if (currentwp < maxwp && Vector3.Distance(wps[currentwp+1].transform.position, transform.position) < 2.5f) {
						currentwp++;
						if (wps[currentwp].chaseend) {
							forcedchase = false;
						}
						if (wps[currentwp].slowchase && !movingslow) {
							movingslow = true;
							chasespeed = 2.5f;
							finalbars.ToggleBars();
							if (ps.transform.position.x > -2) {
								ps.vs.Speak(36,3,false,0.25f,1);
							}
						}
						if (wps[currentwp].waittobeseen) {
							waittobeseen = true;
						}
					}
				}
				break;
		}
		// Translating toward targets can change height, so an active enemy is held at y = 2.
		if (mstate > 0) {
			transform.position = new Vector3(transform.position.x, 2.0f, transform.position.z);
		}
	}
}
