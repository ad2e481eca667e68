/*
 * Spins the object around its Y axis at rotationSpeed degrees per second, scaled by frame time.
 */
using UnityEngine;

[System.Serializable]
public class RotateCam : MonoBehaviour 
{
	public float rotationSpeed;
	
	public RotateCam()
	{
		rotationSpeed = 90f;
	}
	
	public virtual void Update()
	{
		transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
	}
	
	public virtual void Main()
	{
	}
}
