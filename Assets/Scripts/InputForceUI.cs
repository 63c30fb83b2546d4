/*
 * Draws a force gauge at this object's x and y in GUI coordinates: first the background, then the
 * foreground in a group inset 5 px left and 6 px top.
 */
using UnityEngine;

public class InputForceUI : MonoBehaviour {
	public Texture2D UIBG;
	public Texture2D UIFG;
	

	
	float fForceRate;
	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}
	
	
	void OnGUI () {
	
		Rect bg = new Rect(this.transform.position.x, this.transform.position.y, UIBG.width, UIBG.height);
		// Rate 0.5 on a 110 px background gives (110 - 10) × 0.5 = 50 px; the group crops the
		// full-width foreground rather than scaling it.
		Rect fg = new Rect(5, 6, (UIBG.width-10)*fForceRate, UIBG.height-12);
		
		GUI.BeginGroup(bg);
		GUI.DrawTexture (  new Rect(0, 0, UIBG.width, UIBG.height), UIBG);
        
        GUI.BeginGroup(fg);
        GUI.DrawTexture (  new Rect(0, 0, UIFG.width, UIBG.height), UIFG);
        GUI.EndGroup();
        GUI.EndGroup();
		
		print ("OnGUI()============================================");
	}
	
	public void SetForceRate(float rate)
	{
		fForceRate = rate;
	}
}
