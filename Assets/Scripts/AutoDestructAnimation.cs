using UnityEngine;

public class AutoDestructAnimation : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Meant for objects whose only job is one animation; they remove themselves once it stops.
	    if (!animation.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
