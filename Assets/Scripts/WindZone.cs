/*
 * A wind strip that enters from a random side and drifts across. It pulses its alpha, pushes
 * rigidbodies inside it sideways, and destroys itself once it is no longer visible.
 */
using UnityEngine;

public class WindZone : MonoBehaviour {
    public int iDir = 1; // -1 is Left 1 is Right
    public float iWidyForce = 3;

    public int MoveSpeed = 1;
    float fAlphaValue;
    int iAddValue = 1;

    public float fLifeTime = 5; // 5 Sec

	void Start () 
    {
        DecisionNewDirection();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!audio.isPlaying)
        {
            audio.Play();
        }

        if (fAlphaValue > 1)
        {
            iAddValue = -1;
        }
        else if (fAlphaValue < 0.5f)
        {
            iAddValue = +1;
        }

        // Alpha rises at 0.5 per second from 0 until it passes 1, which takes about 2 s. It then
        // falls back to 0.5 and keeps bouncing between roughly 0.5 and 1.
        fAlphaValue += Time.deltaTime * 0.5f * iAddValue;
        renderer.material.color = new Color(1, 1, 1, fAlphaValue);

        // Translate works in local space, so the 180-degree turn given to leftward wind makes this
        // move toward -x.
        transform.Translate(Time.deltaTime * MoveSpeed, 0, 0);
	}

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.rigidbody)
        {
            col.gameObject.rigidbody.AddForce(new Vector3(iWidyForce * iDir, 0, 0));
        }
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    void DecisionNewDirection()
    {
        int iRand = Random.Range(0, 2);
        // Random.Range(0, 2) returns 0 or 1, so iDir becomes 1 or -1.
        iDir = 1 + -2 * iRand;

        if (iDir == 1) // Left to right
        {
            transform.position = new Vector3(-10f, 2.3f, 0);
            transform.Rotate(0, 0, 0);
        }
        else
        {
            transform.position = new Vector3(10, 2.3f, 0);
            transform.Rotate(0, 180, 0);
        }
    }
}
