/*
 * Runs a lever that moves the bars sharing its barsid. ToggleSwitch starts the swing, and Update
 * turns the pivot 90 degrees up or down at 90 degrees per second, then toggles the bars and
 * releases the player's interaction state. The final switch toggles its bars at once instead, and
 * when thrown down from up it lights its beams and, if the Miasma enemy is past x -2 and z 34 with
 * mstate above 0, spawns the slay sphere and sends the enemy away, only once.
 */
using UnityEngine;

public class SwitchScript : MonoBehaviour {
	public Transform swivel;
	public bool inoperation = false;
	public bool isup = false;
	public int barsid;
	/// <summary>
	/// Filled in Start with five slots, so each barsid may be shared by at most five tagged bars.
	/// </summary>
	public BarsScript[] bs;
	public int totalbars = 0;
	public bool finalswitch = false;
	public GameObject beams1;
	public GameObject beams2;
	public Renderer lightcover;
	public bool completedit = false;
	public AudioSource slamsound;
	public PlayerScript ps;
	public MiasmaScript ms;
	public void ToggleSwitch() {
		// A throw is ignored while the lever swings or the first bar is still moving.
		if (inoperation == false && bs[0].moving == false)
		{
			inoperation = true;
			// Once completedit is set, the final switch still swings but no longer toggles bars,
			// beams or sound.
			if (finalswitch == true && completedit == false)
			{
				for (int i = 0; i < totalbars; i++)
				{
					bs[i].ToggleBars();
				}
				// isup still holds the state before this swing, so this branch runs when the lever
				// is thrown down from up.
				if (isup == true)
				{
					beams1.SetActive(true);
					beams2.SetActive(true);
					lightcover.material.color = new Color(1.0f,1.0f,1.0f,0.0f);
					if (ms.transform.position.x > -2)
					{
						if (ms.transform.position.z > 34)
						{
							if (ms.mstate > 0)
							{
								// The enemy is moved to y -2000 and its mstate set to 0, and the
								// player's reference to it is cleared.
								Instantiate(ps.slaysphere,ms.transform.position,Quaternion.identity);
								ms.mstate = 0;
								ms.transform.position = new Vector3(0,-2000,0);
								completedit = true;
								ps.ms = null;
							}
						}
					}
				}
				else
				{
					beams1.SetActive(false);
					beams2.SetActive(false);
					lightcover.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
				}
				slamsound.Play();
			}
		}
	}
	// Use this for initialization
	void Start () {
		ps = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		if (finalswitch == true)
		{
			ms = GameObject.FindGameObjectWithTag("Miasma").GetComponent<MiasmaScript>();
		}
		// The pivot is the parent transform, so this component must sit on a child object.
		swivel = transform.parent;
		BarsScript currbars = null;
		GameObject[] allbars = GameObject.FindGameObjectsWithTag("SlidingBars");
		bs = new BarsScript[5];
		foreach (GameObject g in allbars)
		{
			currbars = g.GetComponent<BarsScript>();
			if (currbars != null)
			{
				if (currbars.barsid == barsid)
				{
					bs[totalbars] = currbars;
					totalbars +=1;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (inoperation == true)
		{
			if (isup == false)
			{
				// Checking the next step's angle keeps the swing from passing 90; the last partial
				// step snaps to exactly 90.
				if (swivel.localEulerAngles.x + Time.deltaTime*90 <= 90)
				{
					swivel.Rotate(Time.deltaTime*90,0,0);
				}
				else
				{
					swivel.localEulerAngles = new Vector3(90,0,0);
					inoperation = false;
					isup = true;
					if (finalswitch == false)
					{
						for (int i = 0; i < totalbars; i++)
						{
							bs[i].ToggleBars();
						}
					}
					// Ending a swing stops and clears the levi particles and drops the reference,
					// so ps.levi must be set before each swing ends.
					ps.interacting = false;
					ps.intworld = false;
					ps.levi.GetComponent<ParticleSystem>().Stop();
					ps.levi.GetComponent<ParticleSystem>().Clear();
					ps.levi = null;
				}
			}
			else
			{
				if (swivel.localEulerAngles.x - Time.deltaTime*90 >= 0)
				{
					swivel.Rotate(Time.deltaTime*-90,0,0);
				}
				else
				{
					swivel.localEulerAngles = Vector3.zero;
					inoperation = false;
					isup = false;
					if (finalswitch == false)
					{
						for (int i = 0; i < totalbars; i++)
						{
							bs[i].ToggleBars();
						}
					}
					ps.interacting = false;
					ps.intworld = false;
					ps.levi.GetComponent<ParticleSystem>().Stop();
					ps.levi.GetComponent<ParticleSystem>().Clear();
					ps.levi = null;
				}
			}
		}
	}
}
