/*
 * Loads the Title scene into this one in the background and removes the logo once its animation
 * has ended and the load is done.
 */
using UnityEngine;

/// <summary>
/// Logo 매니저
/// </summary>
public class LogoScript : MonoBehaviour 
{


	#region Private

	private AsyncOperation async ;
	
	#endregion
	
	#region MonoBehaviour

	// Use this for initialization
	void Start () 
	{
		async = Application.LoadLevelAdditiveAsync("Title"); // 메모리에 로드만 해놓는 상태.				
		// Applies the saved Sound preference to the master volume. The value is 1 when unset, and
		// 0 mutes.
		AudioListener.volume = PlayerPrefs.GetInt("Sound",1);
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(!animation.isPlaying)
		{			
			if(async.isDone)
			{
				Destroy(this.gameObject);	
			}			
		}
	}
	
	#endregion
	
}
