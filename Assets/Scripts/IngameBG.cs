using UnityEngine;

public class IngameBG : MonoBehaviour {
	public Texture2D Texture;

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}
	
	
	/// <summary>
	/// Draws the background over the full 800x480 design area, scaled to the screen.
	/// </summary>
	void OnGUI () {
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
		       new Vector3(Screen.width / 800.0f, Screen.height / 480.0f, 1 ));
        GUI.DrawTexture(new Rect(0, 0, 800, 480), Texture);
		GUI.matrix = Matrix4x4.identity;
		
		print ("OnGUI()============================================");
	}
}
