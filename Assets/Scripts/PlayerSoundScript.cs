/*
 * Plays audioWalk at the world origin whenever PlayWalkSound is called.
 */
using UnityEngine;

public class PlayerSoundScript : MonoBehaviour {
    public AudioClip audioWalk;
    
	// Use this for initialization
	void Start () {
	
	}

    
    void PlayWalkSound()
    {
       
        AudioSource.PlayClipAtPoint(audioWalk, Vector3.zero);
    }

}
