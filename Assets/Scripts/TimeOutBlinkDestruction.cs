/*
 * Counts DestructionTime down, blinks the renderer once below BlinkTime, and destroys the object
 * below zero.
 */
using UnityEngine;

public class TimeOutBlinkDestruction : MonoBehaviour {

    public float DestructionTime = 10f;
    public float BlinkTime = 3f;

    float currentTime;
    float fBlinkTime;
    bool bRender = true;

	void Start ()
    {
        currentTime = DestructionTime;
	}
	
	void Update ()
    {
        currentTime -= Time.deltaTime;

        if (currentTime < BlinkTime)
            Blink();

        if (currentTime < 0)
            Destroy(gameObject);
	}

    void Blink()
    {
        fBlinkTime -= Time.deltaTime;

        if (fBlinkTime < 0)
        {
            // The interval is 5% of the time left, so blinks quicken: 0.15 s at 3 s left, 0.05 s
            // at 1 s.
            fBlinkTime = currentTime * 0.05f;
            bRender = !bRender;
        }

        GetComponent<Renderer>().enabled = bRender;
    }
}
