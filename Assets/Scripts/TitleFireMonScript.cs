/*
 * Spawns a BGSmoke copy at this object's position on every collision.
 */
using UnityEngine;

public class TitleFireMonScript : MonoBehaviour {

    public Transform BGSmoke;

    void Start () {
	
	}
	
	void Update () {

	}

	void OnCollisionEnter(Collision col)
	{
		Instantiate(BGSmoke, transform.position, Quaternion.identity);
	}
}
