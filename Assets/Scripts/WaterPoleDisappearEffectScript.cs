/*
 * Destroys its object once the W_post_disappear2 clip has been seen playing and all animation on
 * the child has stopped.
 */
using UnityEngine;

public class WaterPoleDisappearEffectScript : MonoBehaviour
{
    Animation Ani;
    bool bClearReady;
	void Start ()
    {
        Ani = this.GetComponentInChildren<Animation>();

	}
	
	void Update ()
	{
        if (Ani.IsPlaying("W_post_disappear2")) 
        {
            bClearReady = true;
        }

        if (bClearReady && !Ani.isPlaying)
        {
            Destroy(this.gameObject);
            return;
        }
	}
}
