/*
 * Makes a light's intensity drift between random values and moves its local position toward random
 * points inside the bounds. Awake starts a flicker coroutine that restarts itself. Update asks for
 * a new target point while waiting is false, and otherwise eases toward it.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LightFlicker : MonoBehaviour 
{
	//x,y,z position bounds
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public float minZ;
	public float maxZ;
	
	//time to move from one point to another
	public float moveDelay;
	
	public float minFlickerSpeed = 0.3f;
	public float maxFlickerSpeed = 0.01f;
	
	public float minLightIntensity;
	public float maxLightIntensity;
	public float Light_Temp = 0.3f;
	public Vector3 randomPosition;
	public float randomizer;
	public bool waiting;
	
	public LightFlicker()
	{
		minFlickerSpeed = 0.3f;
		maxFlickerSpeed = 0.01f;
		Light_Temp = 0.3f;
		moveDelay = 1;
	}
	
	public virtual void Awake()
	{
		initiate_intensity();
	}
	
	public virtual void Update()
	{
		if (!waiting)
		{
			SendMessage("offsetPos");
		}
		else
		{
			// Slerp by deltaTime covers a share of the remaining distance each frame, so the
			// motion slows near the target.
			transform.localPosition = Vector3.Slerp(transform.localPosition, randomPosition, Time.deltaTime);
		}
	}
	
	public virtual void initiate_intensity()
	{
		StartCoroutine_Auto(flicker());
	}
	
	public virtual IEnumerator flicker()
	{
		// The target is kept in randomizer so it can become the start of the next fade.
		randomizer = Random.Range(minLightIntensity, maxLightIntensity);
		float r = Random.Range(minFlickerSpeed, maxFlickerSpeed);
		float t = 0;
		while (t < 1f)
		{
			// t grows by deltaTime/r, so each fade lasts about r seconds; with the default bounds,
			// r is between 0.01 and 0.3.
			t += Time.deltaTime / r;
			GetComponent<Light>().intensity = Mathf.Lerp(Light_Temp, randomizer, t);
			yield return null;
		}
		yield return new WaitForSeconds(r);
		Light_Temp = randomizer;
		// The coroutine restarts only after the pause, so one flicker chain keeps running.
		initiate_intensity();
	}
	
	public virtual IEnumerator offsetPos()
	{
		randomPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(minZ, maxZ));
		// waiting stays true for moveDelay seconds, and during that time Update eases toward this
		// point.
		waiting = true;
		yield return new WaitForSeconds(moveDelay);
		waiting = false;
	}
	
	public virtual void Main()
	{
	}
}
