using UnityEngine;

/// <summary>
/// Boot scene that hands straight over to the title scene.
/// </summary>
public class GameStartScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Application.LoadLevel("Title");
	}
}
