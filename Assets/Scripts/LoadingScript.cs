using UnityEngine;

/// <summary>
/// The "Loading" scene: loads the stage that GlobalGameData.StartStage stored.
/// </summary>
public class LoadingScript : MonoBehaviour {
	
	void Start () {
		Application.LoadLevel(GlobalGameData.instance.GetStageName());
	}
}
