/*
 * Runs the title screen. It applies the saved volume, starts the menu music and keeps the
 * start-button animation object parked until the title animation ends. It then draws
 * immediate-mode GUI buttons. Start loads the Title_Start scene. Option additively loads
 * OptionWindow and sets bOptionWindow, which hides these buttons and stops Escape from quitting. A
 * corner button logs in or out through FacebookScript, depending on its login state.
 */
using UnityEngine;


public class TitleMainScript : MonoBehaviour
{
	public GUISkin TitleSkin;
	public Texture2D TitleBack;
	/// <summary>
	/// Button positions are in the 800x480 design space that OnGUI scales to the actual screen.
	/// </summary>
	private float fStartBtnPosX = 289;
	private float fStartBtnPosY = 265;
	private float fOptionBtnPosX = 724;
	private float fOptionBtnPosY = 406;
	public Transform Title_Appear_Ani;
	public GameObject Start_Btn_Ani;
	private bool bShowStartBtn;
	public AudioSource SoundClick;
	public AudioClip ClickSound;
	public Texture2D FacebookBtnTex;
	public Texture2D FacebookLogoutBtnTex;
	public bool bOptionWindow;
	
	UIButton Btn;
	
	void Start ()
	{
		// The stored int becomes the global listener volume, so a saved 0 mutes everything and the
		// default 1 plays at full volume.
		AudioListener.volume = PlayerPrefs.GetInt ("Sound", 1);
		// Kept at x=100 until Update sees the title animation finish and moves it back to the
		// origin.
		Start_Btn_Ani.transform.position = new Vector3 (100, 0, 0);
		GlobalGameData.instance.OutGameBGMStart ();
	}
	
	void CreateStartBtn ()
	{
		Btn = UIButton.create ("button_start_nor.png", "button_start_push.png", 0, 0);
		Btn.onTouchDown += onTouchDownStartBtn;
		Btn.touchDownSound = this.ClickSound;
		
		var centerBottomLayout = new UIHorizontalLayout (0);
		centerBottomLayout.addChild (Btn);
		centerBottomLayout.positionFromBottomLeft (0.2f, 0);
		centerBottomLayout.positionCenterX ();
	}
	
	void CreateCopyRightLable ()
	{
		UIButton copy = UIButton.create ("copyright.png", "copyright.png", 0, 0);
		
		var centerBottomLayout3 = new UIHorizontalLayout (0);
		centerBottomLayout3.addChild (copy);
		centerBottomLayout3.positionFromBottomLeft (0.05f, 0);
		centerBottomLayout3.positionCenterX ();
	}
	
	void Update ()
	{
		// The flag makes this a one-shot move, and it also unlocks the GUI start button in OnGUI.
		if (!Title_Appear_Ani.GetComponent<Animation> ().isPlaying && !bShowStartBtn) {
			bShowStartBtn = true;
			Start_Btn_Ani.transform.position = Vector3.zero;
		}
		
		Update_UI ();
		
		// Escape quits only while no option window has been opened from this screen.
		if (Input.GetKeyUp (KeyCode.Escape) && !bOptionWindow)
			Application.Quit ();
	}
	
	void Update_UI ()
	{
		
	}
	
	public void onTouchDownStartBtn (UIButton sender)
	{
		Application.LoadLevel ("Title_Start");
	}
	
	void OnGUI ()
	{
		
		// Scales the 800x480 layout to the screen; on 1600x960 the start button at (289, 265)
		// draws at (578, 530), with its texture size doubled.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 800f, Screen.height / 480f, 1));
		
		GUI.skin = TitleSkin;
		
		if (bOptionWindow) {
			
		} else {
			
			Texture2D texBG;
			
			
			#region LOGO - CopyRights
			
			GUIStyle copyStyle = TitleSkin.GetStyle ("CopyRight");
			texBG = copyStyle.normal.background;
			
			#endregion
			
			#region StartButton
			
			GUIStyle startStyle = TitleSkin.GetStyle ("TitleStartBtn");
			texBG = startStyle.normal.background;
			// Each button takes its size from its style's background texture.
			if (bShowStartBtn && GUI.Button (new Rect (fStartBtnPosX, fStartBtnPosY, texBG.width, texBG.height), string.Empty, startStyle)) {
				SoundClick.Play ();
				Application.LoadLevel ("Title_Start");
			}
			
			#endregion
			
			#region OptionButton
			
			GUIStyle optionStyle = TitleSkin.GetStyle ("OptionBtn");
			texBG = optionStyle.normal.background;
			if (GUI.Button (new Rect (fOptionBtnPosX, fOptionBtnPosY, texBG.width, texBG.height), string.Empty, optionStyle)) {
				SoundClick.Play ();
				Application.LoadLevelAdditive ("OptionWindow");
				bOptionWindow = true;
			}
			
			#endregion
			
			if (FacebookScript.isLogin) {
				if (GUI.Button (new Rect (10, 10, 100, 50), FacebookLogoutBtnTex)) {
					FacebookScript.LogOut ();
				}
			} else {
				if (GUI.Button (new Rect (10, 10, 100, 50), FacebookBtnTex)) {
					FacebookScript.Login ();
					
				}
			}
		}
		
		// GUI.matrix is global state, so it is restored to keep GUI drawn afterwards from being
		// scaled.
		GUI.matrix = Matrix4x4.identity;
	}
	
}
