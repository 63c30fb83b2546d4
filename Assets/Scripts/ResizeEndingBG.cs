/*
 * At startup, sizes this object's GUITexture to fill the whole screen, centred.
 */
using UnityEngine;

public class ResizeEndingBG : MonoBehaviour {

	// Use this for initialization
	void Start () {
        guiTexture.pixelInset = new Rect(Screen.width / 2 * -1, Screen.height / 2 * -1, Screen.width, Screen.height);
	}
}
