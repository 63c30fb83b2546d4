/*
 * Options popup for control mode (joystick or gyro) and sound (on or mute). Start reads both
 * settings from PlayerPrefs into pairs of flags. OnGUI draws each pair as two toggles that are
 * kept mutually exclusive and applies the sound choice to the master volume every frame. Escape,
 * the Back button or destroying the object all lead to ExitOptionWindow. That method writes the
 * choices back to PlayerPrefs, notifies whichever of the GameMain, SelectStage and TitleMain scene
 * objects is present, and destroys the popup. CreateUI holds a sprite-button version of the same
 * controls.
 */
using UnityEngine;

public class OptionWindow : MonoBehaviour 
{
	GameMainScript gMain;
	TitleMainScript gTitle;
	SelectStageScript gSelect;
	
	private Texture2D OptionWindowBG;
	
	public GUISkin mySkin;
	
	private int iCurrentController;
	private bool bUseJoyStic = true;
	private bool bUseGyro;
	
	private bool bSound = true;
	private bool bMute;
	private int iCurrentSound;
	
	public AudioSource SoundClick;
	public AudioClip ClickSound;

	float fScale_X;
	float fScale_Y;

	UIStateButton Btn_Gyro;
	UIStateButton Btn_Joystic;
	UIStateButton Btn_Sound;
	UIStateButton Btn_Mute;
	
	// Use this for initialization
	void Start () 
	{
		// Each scene controller is optional. The popup can be opened from the title, stage select
		// or game scene, and ExitOptionWindow notifies only those found here.
		if(GameObject.Find("GameMain"))
		{
			gMain = GameObject.Find("GameMain").GetComponent<GameMainScript>();
		}
		if(GameObject.Find("TitleMain"))
		{
			gTitle = GameObject.Find("TitleMain").GetComponent<TitleMainScript>();
		}
		if(GameObject.Find("SelectStage"))
		{
			gSelect = GameObject.Find("SelectStage").GetComponent<SelectStageScript>();
		}
		
		// Controller 0 means joystick, and any other stored value means gyro. The default is
		// joystick.
		iCurrentController = PlayerPrefs.GetInt("Controller",0);
		bUseJoyStic = (iCurrentController==0);
		bUseGyro = !bUseJoyStic;
		
		// Sound 0 means mute, and any other value means sound on. The default is sound on.
		iCurrentSound = PlayerPrefs.GetInt("Sound",1);
		bMute = (iCurrentSound==0);
		bSound = !bMute;

		fScale_X = (float)Screen.width/800;
		fScale_Y = (float)Screen.height/480;
	}

	void CreateUI()
	{
		_UI_Common_BG();
		_UI_Option_BG();

		_UI_Gyro_Btn();
		_UI_Joystic_Btn();

		_UI_Sound_Btn();
		_UI_Mute_Btn();

		// Close button, placed by screen fractions from the top-right corner.
		UIButton UIColseBtn = UIButton.create("Popup_button_ClosePopup_nor.png","Popup_button_ClosePopup_push.png",0,0);						
		float fWidth = UIColseBtn.width * fScale_X;
		float fHeight = UIColseBtn.height * fScale_Y;
		UIColseBtn.setSize((int)fWidth,(int)fHeight);
		UIColseBtn.positionFromTopRight(0.5f,0.16f);	
	}

	void _UI_Gyro_Btn()
	{
		string[] aNormal = new string[]{"Popup_Option_control_gyro_enabled.png","Popup_Option_control_gyro_disabled.png"};
		string[] aDown = new string[]{"Popup_Option_control_gyro_enabled.png","Popup_Option_control_gyro_disabled.png" };
		
		Btn_Gyro = UIStateButton.create(aNormal, aDown, 0,0);
		float fWidth = Btn_Gyro.width * fScale_X;
		float fHeight = Btn_Gyro.height * fScale_Y;
		Btn_Gyro.setSize((int)fWidth,(int)fHeight);
		Btn_Gyro.positionFromTopLeft(0.35f,0.3f);
		Btn_Gyro.onTouchUpInside += onButtonTouched_Gyro;
		
		// State index 1 when this option is active and 0 otherwise. Convert.ToInt32 maps true to
		// 1.
		Btn_Gyro.state = System.Convert.ToInt32(bUseGyro);
	}

	void onButtonTouched_Gyro(UIButton sender)
	{
		// The pressed button is disabled so it can't be pressed again, and its partner is
		// re-enabled and reset. This keeps exactly one of the pair active.
		Btn_Gyro.disabled = true;
		Btn_Gyro.state = 1;
		Btn_Joystic.disabled = false;
		Btn_Joystic.state = 0;
		bUseGyro = true;
		bUseJoyStic  = false;
	}

	void _UI_Joystic_Btn()
	{
		string[] aNormal = new string[]{"Popup_Option_control_joystick_enabled.png","Popup_Option_control_joystick_disabled.png"};
		string[] aDown = new string[]{"Popup_Option_control_joystick_enabled.png","Popup_Option_control_joystick_disabled.png" };
		
		Btn_Joystic = UIStateButton.create(aNormal, aDown, 0,0);
		float fWidth = Btn_Joystic.width * fScale_X;
		float fHeight = Btn_Joystic.height * fScale_Y;
		Btn_Joystic.setSize((int)fWidth,(int)fHeight);
		Btn_Joystic.positionFromTopRight(0.35f,0.3f);
		Btn_Joystic.onTouchUpInside += onButtonTouched_Joystic;
		
		Btn_Joystic.state = System.Convert.ToInt32(bUseJoyStic);
	}
	
	void onButtonTouched_Joystic(UIButton sender)
	{
		Btn_Joystic.disabled = true;
		Btn_Joystic.state = 1;
		Btn_Gyro.disabled = false;
		Btn_Gyro.state = 0;
		bUseJoyStic = true;
		bUseGyro = false;
	}

	void _UI_Sound_Btn()
	{
		string[] aNormal = new string[]{"Popup_Option_sound_on_enabled.png","Popup_Option_sound_on_disabled.png"};
		string[] aDown = new string[]{"Popup_Option_sound_on_enabled.png","Popup_Option_sound_on_disabled.png" };
		
		Btn_Sound = UIStateButton.create(aNormal, aDown, 0,0);
		float fWidth = Btn_Sound.width * fScale_X;
		float fHeight = Btn_Sound.height * fScale_Y;
		Btn_Sound.setSize((int)fWidth,(int)fHeight);
		Btn_Sound.positionFromTopLeft(0.65f,0.3f);
		Btn_Sound.onTouchUpInside += onButtonTouched_Sound;
		
		Btn_Sound.state = System.Convert.ToInt32(bSound);
	}
	
	void onButtonTouched_Sound(UIButton sender)
	{
		Btn_Sound.disabled = true;
		Btn_Sound.state = 1;
		Btn_Mute.disabled = false;
		Btn_Mute.state = 0;
		bSound = true;
		bMute = false;
	}
	
	void _UI_Mute_Btn()
	{
		string[] aNormal = new string[]{"Popup_Option_sound_off_enabled.png","Popup_Option_sound_off_disabled.png"};
		string[] aDown = new string[]{"Popup_Option_sound_off_enabled.png","Popup_Option_sound_off_disabled.png" };
		
		Btn_Mute = UIStateButton.create(aNormal, aDown, 0,0);
		float fWidth = Btn_Mute.width * fScale_X;
		float fHeight = Btn_Mute.height * fScale_Y;
		Btn_Mute.setSize((int)fWidth,(int)fHeight);
		Btn_Mute.positionFromTopRight(0.65f,0.3f);
		Btn_Mute.onTouchUpInside += onButtonTouched_Mute;
		
		Btn_Mute.state = System.Convert.ToInt32(bMute);
	}
	
	void onButtonTouched_Mute(UIButton sender)
	{
		Btn_Mute.disabled = true;
		Btn_Mute.state = 1;
		Btn_Sound.disabled = false;
		Btn_Sound.state = 0;
		bMute = true;
		bSound = false;
	}
	void _UI_Common_BG()
	{		
		// Created off-screen, then enlarged past the screen by 1000 on each axis and centred, so
		// it covers the whole view behind the popup.
		UITexture UITexture = UITexture.create("Popup_bg_common.png",-1000,-1000);
		UITexture.setSize(Screen.width + 1000, Screen.height + 1000);
		UITexture.positionCenter();
	}
	
	void _UI_Option_BG()
	{		
		UITexture UITexture = UITexture.create("Popup_bg_OptionLevelstart.png",0,0);						
		float fWidth = UITexture.width * fScale_X;
		float fHeight = UITexture.height * fScale_Y;
		UITexture.setSize((int)fWidth,(int)fHeight);
		UITexture.positionCenter();					
	}

	void Update()
	{
		// Escape also matches the Android back key, so back closes the popup and saves.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			ExitOptionWindow();
		}
	}

	void OnDestroy()
	{
		// Saving here too means the choices are stored however the object gets destroyed.
		ExitOptionWindow();
	}
	
	void OnGUI()
	{
		// Layout coordinates below are in 800x480 units and are scaled to the real screen.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 800.0f, Screen.height / 480.0f, 1));
		GUI.depth = -1;
		GUI.skin = mySkin;
		GUI.Box(new Rect(0,0,800,480), string.Empty, "popupCommonBG");
		
		Texture2D BGimage;
		GUIStyle style = mySkin.FindStyle("OptionDLGBg");
		BGimage = style.normal.background;
		float fWidth = BGimage.width;
		float fHeight = BGimage.height;
		GUI.Box(new Rect(115, 15, fWidth, fHeight), string.Empty, style);

		
		// Only the toggle that is currently off takes its return value. Clicks on the active one
		// are drawn but ignored, so a press can never leave both options off. For example, with
		// the joystick active, clicking gyro returns true, plays the click and clears the joystick
		// flag.
		if(bUseJoyStic)
		{
			
			style = mySkin.FindStyle("OptionBtn_Joystic");
			BGimage = style.normal.background;
			GUI.Toggle(new Rect(255, 150, BGimage.width, BGimage.height), bUseJoyStic,string.Empty,style);
			
			style = mySkin.FindStyle("OptionBtn_Gyro");
			BGimage = style.normal.background;
			bUseGyro =GUI.Toggle(new Rect(410, 150, BGimage.width, BGimage.height), bUseGyro,string.Empty,style);
			if(bUseGyro)
			{
				SoundClick.Play();
				bUseJoyStic = false;
			}
		}
		else
		{
			style = mySkin.FindStyle("OptionBtn_Joystic");
			BGimage = style.normal.background;
			bUseJoyStic = GUI.Toggle(new Rect(255, 150, BGimage.width, BGimage.height), bUseJoyStic,string.Empty,style);
			
			style = mySkin.FindStyle("OptionBtn_Gyro");
			BGimage = style.normal.background;
			GUI.Toggle(new Rect(410, 150, BGimage.width, BGimage.height), bUseGyro,string.Empty,style);
			if(bUseJoyStic)
			{
				SoundClick.Play();
				bUseGyro = false;
			}
		}
		
		// Same exclusive-pair rule as the controller toggles, applied to mute and sound.
		if(bSound)
		{
			style = mySkin.FindStyle("OptionBtn_Mute");
			BGimage = style.normal.background;
			bMute =GUI.Toggle(new Rect(255, 295, BGimage.width, BGimage.height), bMute,string.Empty,style);
			
			style = mySkin.FindStyle("OptionBtn_Sound");
			BGimage = style.normal.background;
			GUI.Toggle(new Rect(410, 295, BGimage.width, BGimage.height), bSound,string.Empty,style);
			if(bMute)
			{
				SoundClick.Play();
				bSound = false;
			}
		}
		else
		{
			style = mySkin.FindStyle("OptionBtn_Mute");
			BGimage = style.normal.background;
			GUI.Toggle(new Rect(255, 295, BGimage.width, BGimage.height), bMute,string.Empty,style);
			
			style = mySkin.FindStyle("OptionBtn_Sound");
			BGimage = style.normal.background;
			bSound = GUI.Toggle(new Rect(410, 295, BGimage.width, BGimage.height), bSound,string.Empty,style);
			if(bSound)
			{
				SoundClick.Play();
				bMute = false;
			}
		}
		
		// Applied on every GUI pass, so muting is heard at once while the popup is still open.
		if(!bSound)
		{
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.volume = 1;
		}
		
		// Back button, placed in layout units beside the dialog.
		if(GUI.Button(new Rect(583,205,88,88),string.Empty,"OptionBtn_Back"))	
		{
			SoundClick.Play();				
			ExitOptionWindow();
		}
		
		GUI.matrix = Matrix4x4.identity;
	}
	
	
	/// <summary>
	/// Maps the flag pairs back to the stored codes: gyro gives 1, joystick 0, mute 0, sound 1.
	/// </summary>
	void ExitOptionWindow()
	{
		if(bUseGyro)
		{
			iCurrentController = 1;
		}
		else
		{
			iCurrentController = 0;
		}
		
		PlayerPrefs.SetInt("Controller",iCurrentController);
		
		if(bMute)
		{
			iCurrentSound = 0;
		}
		else
		{
			iCurrentSound = 1;
		}
		PlayerPrefs.SetInt("Sound",iCurrentSound);
		
		if(gMain) 
		{
			// In the game scene, the new control mode is passed on before play resumes.
			gMain.ChangeController(iCurrentController);
			gMain.ReplayGame();
		}
		
		if(gSelect)
		{
			gSelect.HidedOptionWindow();
		}
		
		if(gTitle)
		{
			gTitle.bOptionWindow = false;
		}
				
		// Removes the popup after the settings are stored and the owning scene has been told.
		Destroy(this.gameObject);
	}
}
