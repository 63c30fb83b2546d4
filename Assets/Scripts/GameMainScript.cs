/*
 * Runs one in-game round: on start it sets up the player, combo system and balls and reads the
 * chosen control mode, and each frame it turns joystick, tilt, mouse or keyboard input into player
 * moves and shots. Item effects share state here: slow changes the global time scale, reverse
 * flips the ball force vector returned by GetBallSpeedForce, and pause stops the game timer, each
 * counting down in Update. A stage must register through SetStage before the win check, ball
 * requests or record writing can work. Time-out or stage completion sets bGameOver, and after 1.5
 * scaled seconds time freezes and the result window loads on top.
 */
using UnityEngine;
using System.Collections;

public class GameMainScript : MonoBehaviour {
	public Joystick MoveJoystick;
	public Joystick FireBtn;
	public TimerScript GameTime;
	public GUISkin mySkin;
	/// <summary>
	/// Starting vertical ball force. RecoverBallSpeed resets the force's y to this value, so its
	/// sign is the normal direction, and a positive y shows the reverse marker.
	/// </summary>
	public float fBallSpeedForce = -5.0f;
	
	public bool bGameOver = false;
	public bool bWin = false;
	public float ResultTime = 0.0f;
	
	bool bViewOptionWindow = false;
	
	private bool bMouseDrag = false;
	private bool bPlayerMove = false;
	
	/// <summary>
	/// 0 means on-screen joystick and fire button, 1 means tilt with touch to fire, and any other
	/// value means dragging the player with the mouse.
	/// </summary>
	private int iGameController=0;
	/// <summary>
	/// Accelerometer y captured at start; tilt is measured against it, so the angle the device is
	/// held at that moment counts as neutral.
	/// </summary>
	private float fBaseGyroValue_Y;
	
	public int iMyRecordRanking;
	
	private GameObject PlayerObject;
	private PlayerScript Player;
	
	public AudioSource[] audio_BGM;
	private int iPlayBGMNum;
	
	private StageMainScript m_StageMain = null;
		
	private float fPauseItemTime = 0.0f;
	private bool bBallPause=false;
	
	private float fCurrentBallSpeedForce;
	private Vector3 BallSpeedForce;
	
	//슬로우
	private float fSlowItemTime = 0.0f;
	
	//역주행표지판
	private float fCurrentBallReverseTime = 0.0f;
	public Transform ReverseEffect;
	private Vector3 ReverseEffectPos;   
	private Vector3 HidePos;
	
	
	//콤보시스템
	private ComboSystemScript gComboSystem;
	
	void Start(){
		// Registers this round with the singleton and resets the time scale, which the pause,
		// option and result paths in this class leave at 0.
		GlobalGameData.instance.gGameMain = this;
		Time.timeScale = 1.0f;
		bGameOver = false;
		bWin = false;
		PlayerObject = GameObject.Find("Player"); 
		Player = PlayerObject.GetComponent<PlayerScript>();
		
		gComboSystem = GameObject.Find("ComboSystem").GetComponent<ComboSystemScript>();
		
		iGameController = PlayerPrefs.GetInt("Controller", 0);
		fBaseGyroValue_Y = Input.acceleration.y;
		
		// Any stored value other than 0 hides and disables both on-screen controls.
		if(iGameController == 0)
		{
			MoveJoystick.gameObject.active = true;
			MoveJoystick.enabled = true;
			
			FireBtn.gameObject.active = true;
			FireBtn.enabled = true;
		}
		else
		{
			MoveJoystick.gameObject.active = false;
			MoveJoystick.enabled = false;
			
			FireBtn.gameObject.active = false;
			FireBtn.enabled = false;
		}	
		
		// Picks one background track at random; Update stops the same index at game over, so
		// audio_BGM needs at least one entry.
		iPlayBGMNum = Random.Range(0, audio_BGM.Length);
			
		audio_BGM[iPlayBGMNum].Play();
		
		fCurrentBallSpeedForce = fBallSpeedForce;
		BallSpeedForce = new Vector3(0, fCurrentBallSpeedForce, 0.0f);
		
		GlobalGameData.instance.OutGameBGMStop();
		
		// Numbers the tagged balls 0, 1, 2 and so on, in the order the search returns them.
		GameObject[] Balls = GameObject.FindGameObjectsWithTag("Ball");
			
		int iBallIndex = 0;
		
		foreach(GameObject ball in Balls)
		{
			BallScript _script = ball.GetComponent<BallScript>();
			_script.BallIndex = iBallIndex;
			iBallIndex++;
		}
		
		// Remembers where the reverse marker sits, then parks it far off-screen; ReverseItemUpdate
		// moves it between these two positions.
		ReverseEffectPos = ReverseEffect.transform.position;
		HidePos = new Vector3(10000.0f, 10000.0f, 10000.0f);
		ReverseEffect.transform.position = HidePos;
		
		// Ratios of the real screen to the 800×480 layout, e.g. 1600×960 gives 2 and 2;
		// CreateUI_OptionBtn uses them, so it must run after Start.
		fScale_X = Screen.width/800.0f;
		fScale_Y = Screen.height/480.0f;
	}
	
	void Awake()
	{
		// Runs before Start, so the option button position is set before the first OnGUI.
		SettingUIPos();
	}
	
	void Update () {
		if(OptionBtn != null)
		{
			OptionBtn.disabled = bViewOptionWindow;
		}
		
		// Once over, every later frame only stops the music and timer and returns, so the
		// coroutine below starts only in the frame where Update itself sets bGameOver.
		if(bGameOver == true)
		{
			audio_BGM[iPlayBGMNum].Stop();
			GameTime.bTimeStop = true;
			return;
		}
	
		if(Input.GetKeyUp(KeyCode.Escape) && !bViewOptionWindow && !bGameOver)
		{
			Application.LoadLevel("Title_Start");
		}
		
		
		//게임오버 체크
		//시간 초과시
		if(GameTime.IsTimeOut() == true)
		{
			bGameOver = true;
		}
		
		//미션 완수시
		if(m_StageMain && m_StageMain.isEndGame() == true)
		{
			bGameOver = true;
			bWin = true;
			
			//게임 클리어 기록 
			// The timer stops with the record, so the result window shows the time it holds.
			GameTime.bTimeStop = true;
			WriteTimeRecord();
		}
		
		//게임이 끝나면 씬 넘기기
		if(bGameOver)
			StartCoroutine(WaitAndLoadLevel());
		
		//슬로우 아이템 업데이트
		SlowItemUpdate();
		
		//역주행팻말 아이템 업데이트
		ReverseItemUpdate();
		
		PauseItemUpdate(Player);
		
		PlayerControllUpdate(Player);
	}
	
	IEnumerator WaitAndLoadLevel() {
	    // WaitForSeconds counts scaled time: during a slow item at 0.5 the wait lasts 3 real
	    // seconds, and it does not finish while the time scale is 0.
	    yield return new WaitForSeconds(1.5f);
		// Freezing time stops physics and every scaled countdown while the result window is shown.
		Time.timeScale = 0.0f;
	    
		Application.LoadLevelAdditive("ResultWindow");
	}
	
	void ReverseItemUpdate(){
		if(fCurrentBallReverseTime > 0.0f)
		{
			fCurrentBallReverseTime -= Time.deltaTime;
			
			ReverseEffect.transform.position = ReverseEffectPos;
			
			// Recovery happens in the frame the timer drops below zero; it also resets the time
			// scale, ending any slow effect still running.
			if(fCurrentBallReverseTime < 0.0f)
			{
				RecoverBallSpeed();
			}
		}
		
		 
		// Marker visibility follows the force sign, not the timer: with the default -5, a reverse
		// pickup makes y +5 and shows the marker until recovery.
		if(BallSpeedForce.y > 0.0f)
		{
			ReverseEffect.transform.position = ReverseEffectPos;
		}
		else
		{
			ReverseEffect.transform.position = HidePos;
		}
	}
	
	void SlowItemUpdate()
	{
		if(fSlowItemTime > 0.0f)
		{
			// Counts down in scaled time, so SlowTime 3 at rate 0.5 lasts 6 real seconds; recovery
			// also restores the ball force, ending any reverse effect.
			fSlowItemTime -= Time.deltaTime;
			
			if(fSlowItemTime < 0.0f)
			{
				RecoverBallSpeed();
			}
		}
	}
	
	void RecoverBallSpeed()
	{
		BallSpeedForce.y = fBallSpeedForce;
		Time.timeScale = 1.0f;
	}
	
	public void SetBallSpeedRate(float fSpeedRate, float SlowTime)
	{
		fSlowItemTime = SlowTime;
		// Changes every scaled-time system, not only the balls.
		Time.timeScale = fSpeedRate;
	}
	
	public void GetReverseMoveItem(float fReverseTime)
	{
		fCurrentBallReverseTime = fReverseTime;
		// Negates the whole vector, so two pickups cancel out (-5 becomes 5, then -5 again), while
		// each pickup restarts the timer.
		BallSpeedForce = BallSpeedForce * -1;
	}
	
	public Vector3 GetBallSpeedForce()
	{
		return BallSpeedForce;
	}
	
	void PauseItemUpdate(PlayerScript Player)
    {
		// While time remains, the pause flag and the timer's stop flag stay true; both are cleared
		// in the frame the countdown goes negative.
		if(fPauseItemTime > 0.0f)
		{
			fPauseItemTime -= Time.deltaTime;
			if(fPauseItemTime < 0.0f)
			{
				bBallPause = false;
			}
			else
			{
				bBallPause = true;
			}
			
			GameTime.bTimeStop = bBallPause;
		}
    }
	
	void PlayerControllUpdate(PlayerScript Player)
	{
		if(iGameController == 0)
		{
			// Joystick x beyond a 0.1 dead zone either way becomes a fixed ±0.7 horizontal input;
			// vertical input is always 0.
			float speed = 0.7f;

	        float fMovementH  = 0.0f;
	        float fMovementV  = 0.0f;
	        
	        if(MoveJoystick.position.x < -0.1f)
	        {
	            fMovementH = (speed*-1);
	        }
	        else if(MoveJoystick.position.x > 0.1f)
	        {
	            fMovementH = speed;
	        }
	   
			Player.MoveInput(fMovementH, fMovementV);
	        
			if(FireBtn.IsFingerDown() == true)
			{
				Player.FireWeapon(1.0f);
			}
		}
		else if(iGameController == 1)
		{
			float speed = 0.7f;

	        float fMovementH  = 0.0f;
	        float fMovementV  = 0.0f;
	        
	        // Tilt runs opposite to the joystick: y more than 0.1 below the baseline moves right
	        // (+0.7), and more than 0.1 above it moves left.
	        if(Input.acceleration.y - fBaseGyroValue_Y < -0.1f)
	        {
	            fMovementH = speed;
	        }
	        else if(Input.acceleration.y - fBaseGyroValue_Y > 0.1f)
	        {
	            fMovementH = speed*-1;
	        }
	
			Player.MoveInput(fMovementH, fMovementV);

			// Any touch fires, every frame it is held.
			if(Input.touchCount > 0)
			{
				Player.FireWeapon(1.0f);
			}
		}
		else
		{
			// A press starts movement only when the cursor ray hits an object tagged Player; a
			// miss or another object leaves the player standing.
			if(Input.GetMouseButtonDown(0))
			{
				bMouseDrag = true;
				
				RaycastHit hit;
				Ray mouseRay = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
				Physics.Raycast(mouseRay, out hit);
				if(hit.collider){
					if(hit.collider.gameObject.tag == "Player"){
						bPlayerMove = true;
					}
					else
					{
						bPlayerMove = false;
					}
				}
				else
				{
					bPlayerMove = false;
				}
			}
			
			// Releasing the button fires once and ends the drag movement.
			if(Input.GetMouseButtonUp(0))
			{
				Player.FireWeapon(1.0f);
				bPlayerMove = false;
			}
			
			if(bMouseDrag == true && bPlayerMove == true)
			{
				Vector3 worldUI = Camera.mainCamera.WorldToScreenPoint(PlayerObject.transform.position);
				Vector3 mouseVec = Input.mousePosition;
	
				// Steers toward the cursor by comparing its screen x with the player's projected
				// screen x; at equal x the player stands.
				if(worldUI.x < mouseVec.x)
				{
					Player.RightMove( 0.7f);
				}
				else if(worldUI.x > mouseVec.x)
				{
					Player.LeftMove(0.7f);
				}
				else
				{
					Player.Stand();
	        	}
			}
			else
			{
				Player.Stand();
			}
		}


		// This keyboard block runs after the branch in every control mode, so MoveInput is called
		// a second time each frame, with 0 when no key is held, and Jump fires in any mode.
		float MovementH = Input.GetAxisRaw("Horizontal");
        float MovementV = Input.GetAxisRaw("Vertical");        
        float speed2 = 0.7f;

        float fMovementH2  = 0.0f;
        float fMovementV2  = 0.0f;

        if(MovementH < -0.1f)
        {
            fMovementH2 = (speed2*-1);
        }
        else if(MovementH > 0.1f)
        {
            fMovementH2 = speed2;
        }

		Player.MoveInput(fMovementH2, fMovementV2);
		
		if(Input.GetButton("Jump"))
		{
			Player.FireWeapon(1.0f);
		}
	}
	
	void OnOptionClick(UIButton sender)
	{
		ClickOptionBtn();
	}
	
	void OnGUI () {
		// Lays out GUI in a fixed 800×480 space scaled to the screen, e.g. 1600×960 doubles every
		// rect; the matrix is reset at the end.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
		       new Vector3(Screen.width / 800.0f, Screen.height / 480.0f, 1 ));
		// While the option window is open the button is drawn disabled, and GUI.enabled is
		// restored afterwards.
		if(bViewOptionWindow == true)
		{
			GUI.enabled = false;
		}
		
		// Set the GUI skin
		GUI.skin = mySkin;
		Texture2D img;
		GUIStyle btn_Style = mySkin.FindStyle("OptionBtn");
		
		img = btn_Style.normal.background;
		// The button takes its size from its style's background texture and is not drawn once the
		// game is over.
		if(bGameOver == false && GUI.Button(new Rect(optBtnPos.x, optBtnPos.y, img.width, img.height), string.Empty, btn_Style))
		{	
			ClickOptionBtn();
		}

		
		if(bViewOptionWindow == true)
		{
			GUI.enabled = true;
		}
		
		GUI.matrix = Matrix4x4.identity;
	}
	
	void ClickOptionBtn()
	{
		// Loads the option scene on top and freezes time; ReplayGame undoes both the freeze and
		// the open-window flag.
		Application.LoadLevelAdditive("OptionWindow");
		PauseGame();
		bViewOptionWindow = true;
	}
		
	
	public void punctureBall(){
		// Until a stage registers through SetStage, these requests are dropped.
		if(m_StageMain == null)
		{
			return;
		}
		
		m_StageMain.punctureBall();
	}
	
	public void generateBall(){
		if(m_StageMain == null)
		{
			return;
		}
		m_StageMain.generateBall();
	}
	
	public void GetBallPauseItem(float pauseTime)
	{
		fPauseItemTime = pauseTime;
	}
	
	public bool IsGetPauseItem(){
		return bBallPause;
	}
	
	void WriteTimeRecord()
	{
		// The recorded time is the time left on the game timer.
		float fTime = GameTime.RemainTime();
		ResultTime = fTime;
		
		// Gives rank 0, 1 or 2 if the score placed on this stage's table, else -1; the sub stage
		// number is passed 1-based.
		iMyRecordRanking = GlobalGameData.instance.RecordStageClearTime(m_StageMain.MainStageNum, m_StageMain.SubStageNum, 
																				gComboSystem.GetTotalPlayScore(), ResultTime);
	}
	
	public void PauseGame()
	{
		Time.timeScale = 0.0f;
	}
	
	public void ReplayGame()
	{
		Time.timeScale = 1.0f;
		bViewOptionWindow = false;
	}
	
	public void ChangeController(int iController)
	{
		iGameController = iController;
		
		if(iGameController == 0)
		{
			MoveJoystick.gameObject.active = true;
			MoveJoystick.enabled = true;
			
			FireBtn.gameObject.active = true;
			FireBtn.enabled = true;
		}
		else
		{
			MoveJoystick.gameObject.active = false;
			MoveJoystick.enabled = false;
			
			FireBtn.gameObject.active = false;
			FireBtn.enabled = false;
		}	
	}
	
	public void SetStage(StageMainScript _script)
	{
		m_StageMain = _script;
		// The stage also supplies the round's time limit.
		GameTime.fGameTime = _script.m_fGameTime;
	}
	
	public void Boom_Balls()
	{
		GameObject[] Balls = GameObject.FindGameObjectsWithTag("Ball");
			
		foreach(GameObject ball in Balls)
		{
			BallScript _script = ball.GetComponent<BallScript>();
			// Only balls whose puncture step is below 3 are hit.
			if(_script.iCurrentPuntureStep < 3)
			{
				_script.Attacked();
			}
		}
	}
	
	/*----------------------*/
	/*---- 콤보 시스템 ----*/
	/*--------------------*/
	
	public ComboSystemScript GetComboSystem()
	{
		return gComboSystem;
	}
	
	
	
	/*--------------*/
	/* 모바일 UI관련 */
	/*--------------*/
	
	float fScale_X;
	float fScale_Y;
	
	//옵션버튼 	
	public UIToolkit UIImages;
	private UIButton OptionBtn;
	private Vector2 optBtnPos;
	
	void SettingUIPos()
	{
		float fAspect4_3 = 1.3333334f;
		float fAspect3_2 = 1.5f;
		
		// Aspect is tested for exact equality with 4:3 and 3:2; any other aspect, such as 16:9,
		// puts the button at y 10.
		if(Camera.mainCamera.aspect == fAspect4_3)
		{
			optBtnPos = new Vector2(720.0f, 45.0f);
		}
		else if(Camera.mainCamera.aspect == fAspect3_2)
		{
			optBtnPos = new Vector2(720.0f, 25.0f);
		}
		else
		{
			optBtnPos = new Vector2(720.0f, 10.0f);
		}
	}
	
	void CreateUI()
	{
		CreateUI_OptionBtn();
	}
	
	void CreateUI_OptionBtn()
	{
		// Scales the button's native size by the Start ratios, pins it near the top-right corner
		// and routes touches to OnOptionClick.
		OptionBtn = UIButton.create(UIImages, "button_option_nor.png", "button_option_push.png", 0, 0);
		float fWidth = OptionBtn.width * fScale_X;
		float fHeight = OptionBtn.height * fScale_Y;
		OptionBtn.setSize((int)fWidth, (int)fHeight);
		OptionBtn.positionFromTopRight(0.01f, 0.01f);
		OptionBtn.onTouchDown += OnOptionClick;
	}
}
