/*
 * Plays a fireman animation clip or loads the ending scene when called.
 */
using UnityEngine;
using System;

[Serializable]
public class endingScript : MonoBehaviour {
	public virtual void playfiremanmoveL () {
		animation.Play ("fireman_move_L");
	}
	
	public virtual void end () {
		// Replaces the current scene, so this object is unloaded afterwards.
		Application.LoadLevel ("ending");
	}
	
	public virtual void Main () {
	}
}
