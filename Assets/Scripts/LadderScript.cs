/*
 * Lifts bodies in the trigger along the ladder's up axis at UpSpeed per second, and turns off
 * their physics until they exit.
 */
using UnityEngine;

public class LadderScript : MonoBehaviour {
	public float UpSpeed = 1.0f;

	void Start () {
		
	}

	void Update () {
		animation.Play();
	}

	void OnTriggerStay(Collider col) {
		col.rigidbody.isKinematic = true;
		col.gameObject.transform.Translate(transform.up * UpSpeed * Time.deltaTime, Space.World) ;
	}

	void OnTriggerExit(Collider col) {
		col.rigidbody.isKinematic = false;
	}
}
