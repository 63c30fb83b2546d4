/*
 * Spins its object every frame by rotateSpeed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour 
{
	public Vector3 rotateSpeed = new Vector3(0f, 0f, 1f);
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(rotateSpeed * Time.deltaTime);
	}
}
