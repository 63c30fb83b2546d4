/*
 * Draws the oxygen gauge with immediate-mode GUI. The remaining time comes from the Timer object
 * and is split into whole ten-second units plus a fraction. Each whole unit is drawn as a pip, and
 * the fraction is drawn as the height of the gauge fill. When the unit count drops, a tank-drop
 * effect is spawned just in front of the player. Start must run before OnGUI, because OnGUI reads
 * gTimer, pPlayer and the positions set there. CreateUI and UpdateS hold a sprite-button version
 * of the same gauge and effect logic.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 체력 게이지
/// </summary>
public class LifeGageScript : MonoBehaviour {

	public Texture2D LifeGageBG;
	public Texture2D LifeGage;
	public Texture2D LifeGageUp;

	/// <summary>
	/// Number of ten-second units in the full game time, taken from StageMain in Start.
	/// </summary>
	private int LifeGageDisplayStep = 10;

	public Transform OxgenTankDropEffet;

	public GUISkin skin;
	public Texture2D RemainLifeImage;

	private Transform pPlayer;
	private Vector2 LifeGagePos;
	private Vector2 LifeGageBGPos;
	private Vector2 RemainLifeImagePos;

	private TimerScript gTimer;
	private GameMainScript gMain;
	/// <summary>
	/// Unit count from an earlier frame; a spawned drop effect marks a change against this value.
	/// </summary>
	private int BeforeTimeQuot; // 이전 프레임 초 값

	UIButton UILifeGage;
	/// <summary>
	/// Scaled height of the fill sprite at full charge; UpdateS shrinks it from this value.
	/// </summary>
	float OriginalGageSize;

	float fScale_X;
	float fScale_Y;

	ArrayList Life;

	// Use this for initialization
	void Start () 
	{
		SettingUIPos();

		gTimer = GameObject.Find("Timer").GetComponent<TimerScript>();
		float fMaxGameTime = GameObject.Find("StageMain").GetComponent<StageMainScript>().m_fGameTime;
		// The cast applies before the division, so a game time of 60.7 gives 60/10 = 6 units.
		LifeGageDisplayStep = (int)fMaxGameTime/10;
		// Starting one below the full count stops OnGUI from spawning an effect before the first
		// unit is used up: with 6 units it waits for the count to reach 4.
		BeforeTimeQuot = LifeGageDisplayStep-1;
		if(!gTimer)
		{
			Debug.LogError(gTimer);
		}

		gMain = GlobalGameData.instance.gGameMain;
		
		pPlayer = GameObject.Find("Player").GetComponent<Transform>();

		// Ratios of the real screen to the 800x480 layout that the sprite sizes are designed for.
		fScale_X = (float)Screen.width/800;
		fScale_Y = (float)Screen.height/480;
	}

	void Awake()
	{
	}

	/// <summary>
	/// Chooses layout positions by exact camera aspect: one set for 4/3, one for 3/2, and a third
	/// set for every other aspect.
	/// </summary>
	void SettingUIPos()
	{
		float fScale_4_3 = 4f/3f;
		float fScale_3_2 = 3f/2f;

		if(Camera.mainCamera.aspect == fScale_4_3)
		{
			LifeGagePos = new Vector2(12,60);
			LifeGageBGPos = new Vector2(10,48);
			RemainLifeImagePos = new Vector2(43,53);
		}
		else if(Camera.mainCamera.aspect == fScale_3_2)
		{
			LifeGagePos = new Vector2(12,42);
			LifeGageBGPos = new Vector2(10,30);
			RemainLifeImagePos = new Vector2(43,35);
		}
		else
		{
			LifeGagePos = new Vector2(12,17);
			LifeGageBGPos = new Vector2(10,5);
			RemainLifeImagePos = new Vector2(43,10);
		}
	}

	/// <summary>
	/// Builds the fill, cap and overlay sprites, then one life sprite for each whole ten seconds
	/// left.
	/// </summary>
	void CreateUI()
	{
		CreateUI_LifeGage();		
		CreateUI_LifeGageUp();
		CreateUI_LifeGageOver();

		int RemainLife = (int)gTimer.RemainTime()/10;

		Life = new ArrayList();
		for(int i=0; i<RemainLife; i++)
		{
			UIButton UILife = UIButton.create("Life.png","Life.png",0,0);						
			float fWidth = UILife.width * fScale_X;
			float fHeight = UILife.height * fScale_Y;
			UILife.setSize((int)fWidth,(int)fHeight);
			// Life sprites stack downward, 5 pixels apart.
			UILife.pixelsFromTopLeft(10,43 + i * 5);
			UILife.disabled = true;
			
			Life.Add(UILife);
		}
	}
	void CreateUI_LifeGage()
	{
		UILifeGage = UIButton.create("Life_gage.png","Life_gage.png",0,0);						
		float fWidth = UILifeGage.width * fScale_X;
		float fHeight = UILifeGage.height * fScale_Y;
		OriginalGageSize = fHeight;
		UILifeGage.setSize((int)fWidth,(int)fHeight);
		UILifeGage.pixelsFromTopLeft(12,12);
		UILifeGage.disabled = true;
	}
	void CreateUI_LifeGageOver()
	{
		UIButton UILifeGageOver = UIButton.create("Life_over.png","Life_over.png",0,0);						
		float fWidth = UILifeGageOver.width * fScale_X;
		float fHeight = UILifeGageOver.height * fScale_Y;
		UILifeGageOver.setSize((int)fWidth,(int)fHeight);
		UILifeGageOver.pixelsFromTopLeft(5,11);
		UILifeGageOver.disabled = true;
	}
	void CreateUI_LifeGageUp()
	{
		UIButton UILifeGageUp = UIButton.create("Life_over1.png","Life_over1.png",0,0);						
		float fWidth = UILifeGageUp.width * fScale_X;
		float fHeight = UILifeGageUp.height * fScale_Y;
		UILifeGageUp.setSize((int)fWidth,(int)fHeight);
		UILifeGageUp.pixelsFromTopLeft(5,11);		
		UILifeGageUp.disabled = true;
	}
	void UpdateS()
	{
		// For example, 57.3 seconds gives TimeQuot 5 and TimeRemainder (57.3-50)*0.1 = 0.73.
		int TimeQuot = (int)gTimer.RemainTime()/10; // 초당분
		float TimeRemainder = (gTimer.RemainTime() - TimeQuot*10) * 0.1f;						
		
		// Any change in the count triggers an effect here. OnGUI triggers only on a decrease.
		if(BeforeTimeQuot!=TimeQuot)
		{			
			Instantiate(OxgenTankDropEffet, pPlayer.position + new Vector3(0,0,-0.5f) , Quaternion.identity);
			BeforeTimeQuot = TimeQuot;
		}

		if(UILifeGage!=null)
		{
			// Half of the lost height is added to the left offset, so the shrinking sprite stays
			// centred on its original band.
			float fOffset = OriginalGageSize * (1-TimeRemainder) * 0.5f;
			UILifeGage.setSize(UILifeGage.width, OriginalGageSize * TimeRemainder);
			UILifeGage.pixelsFromTopLeft(12+(int)fOffset,12);
		}
	}

	void OnGUI()
	{
		GUISkin oldSkin = GUI.skin;
		GUI.skin = skin;
		GUI.depth = 0;
		// Scales the 800x480 layout coordinates to the real screen. The matrix and skin are
		// restored at the end so other OnGUI scripts are unaffected.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 800.0f, Screen.height / 480.0f, 1));
		
		// The cast binds to RemainTime before the division: 57.3 becomes 57, then 5.
		int TimeQuot = (int)gTimer.RemainTime()/10; // 초당분
		float TimeRemainder = (gTimer.RemainTime() - TimeQuot*10) * 0.1f;						
		
		if(BeforeTimeQuot>TimeQuot)
		{			
			Instantiate(OxgenTankDropEffet, pPlayer.position + new Vector3(0,0,-0.5f) , Quaternion.identity);
			BeforeTimeQuot = TimeQuot;
		}
		
		// The fill drains from the top. With a fraction of 0.73 and a 100px texture, it starts
		// 27px down and is 73px tall.
		float fOffset = LifeGage.height - LifeGage.height * TimeRemainder;
		GUI.DrawTexture(new Rect(LifeGagePos.x, LifeGagePos.y + fOffset , LifeGage.width, LifeGage.height - fOffset ), LifeGage);
		// The background and overlay are drawn after the fill at the same origin, so they frame
		// it.
		GUI.DrawTexture(new Rect(LifeGageBGPos.x, LifeGageBGPos.y, LifeGageBG.width, LifeGageBG.height),LifeGageBG);						
		GUI.DrawTexture(new Rect(LifeGageBGPos.x, LifeGageBGPos.y, LifeGageUp.width, LifeGageUp.height),LifeGageUp);						
		
		// One pip is drawn for each whole ten seconds left, 10 layout pixels apart.
		for(int i=0; i<TimeQuot; i++)
		{
			GUI.DrawTexture(new Rect(RemainLifeImagePos.x + i*10, RemainLifeImagePos.y, RemainLifeImage.width, RemainLifeImage.height),RemainLifeImage);
		}
		
		GUI.matrix = Matrix4x4.identity;
		GUI.skin = oldSkin;
	}
}
