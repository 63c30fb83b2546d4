/*
 * Builds the end-of-stage result screen and handles its buttons. Start reads the current stage,
 * the total score and the win flag once, plays the win or lose sound and works out scale factors
 * from an 800x480 layout. OnGUI then redraws every frame with the immediate-mode GUI: the
 * background, the clear or failed banner, the stage number, staggered score labels, the top three
 * records, a rank mark on a win, and the buttons. CreateUI builds a similar layout from UIToolkit
 * objects instead. The buttons hand off to GlobalGameData or load a scene, and some of them also
 * destroy this object.
 */
using UnityEngine;

public class ResultWindowScript : MonoBehaviour
{
	/// <summary>
	/// The window position and size are recomputed every OnGUI from the skin's ResultWindowBG
	/// texture, so the starting values 500 and 400 are replaced on the first frame.
	/// </summary>
	float fTimeRecordWindow_X;
	float fTimeRecordWindow_Y;
	
	float fTimeRecordWindow_W=500;
	float fTimeRecordWindow_H=400;
	
	Rect ResultWindowRect;
	
	/// <summary>
	/// This is the row (0 to 2) of the best-score list to highlight. It is copied from gMain at the
	/// start of each OnGUI.
	/// </summary>
	int iMyRecordRanking;
	
	Rect InnerBoxRect;
	public GUISkin mySkin;	
	public Texture2D Result2D;
	
	GameMainScript gMain=null;
	StageMainScript gCurrentStage=null;
	
	int iMainStageNum;
	int iSubStageNum;
	
	int iTotalScore;
	/// <summary>
	/// The win flag is stored as 0 or 1 so that it can index two-entry arrays directly: 0 selects
	/// the lose entries and 1 selects the win entries.
	/// </summary>
	int iWin;
	
	public AudioSource[] LoseWinNewRecordSound;
	public AudioSource SoundClick;
	/// <summary>
	/// This counter is static, so it is shared by every instance and keeps counting across result
	/// screens. Its value modulo 100 drives the blinking of the share icon and the "&lt;New&gt;"
	/// tag.
	/// </summary>
	static int iTime=0;
	
	bool bScoreView = true;
	bool bBestScoreView = true;
	bool bRankingMarkView = false;
	
	public Texture2D[] RankingMark;
	
	/// <summary>
	/// These are the ratios of the screen to the 800x480 reference layout. For example, a 1600x960
	/// screen gives 2.0 on both axes.
	/// </summary>
	float fScale_X;
	float fScale_Y;
	
	public UIToolkit UIText;
	public AudioClip ClickSound;
	UITextInstance NewRecordText;
	
	public Texture2D FbIcon;
	
	void Start()
	{
		gMain = GlobalGameData.instance.gGameMain;
		// This needs an active object named StageMain that carries StageMainScript. Otherwise
		// GetComponent is called on null and Start throws.
		gCurrentStage = GameObject.Find("StageMain").GetComponent<StageMainScript>();
		iMainStageNum = gCurrentStage.MainStageNum;
		iSubStageNum = gCurrentStage.SubStageNum;
		
		// If there is no game main, the total score and iWin stay 0, so the lose sound at index 0
		// plays.
		if(gMain)
		{
			iTotalScore = gMain.GetComboSystem().GetTotalPlayScore();
			iWin = System.Convert.ToInt16(gMain.bWin);
		}
		// LoseWinNewRecordSound needs at least two entries, with lose at 0 and win at 1.
		LoseWinNewRecordSound[iWin].Play();
		
		fScale_X = (float)Screen.width/800;
		fScale_Y = (float)Screen.height/480;
		
	}
	
	
	/// <summary>
	/// Creates the UIToolkit version of the screen in the same order OnGUI draws its parts. The
	/// rank mark appears only on a win while best scores are shown.
	/// </summary>
	void CreateUI()
	{
		_UI_Common_BG();		
		_UI_Result_BG();
		_UI_Result_ImageText();
		_UI_Stage_Num();
		
		if (bScoreView) _UI_Stage_Scores();
		if (bBestScoreView) _UI_Best_Scores();
		
		bRankingMarkView = bBestScoreView;
		
		if (iWin == 1 && bRankingMarkView) _UI_Ranking_Mark();
		
		_UI_StageSelectBtn();
		_UI_RetryBtn();
		_UI_NextStageBtn();
	}
	
	
	void _UI_RetryBtn()
	{
		UIButton btnRetry = UIButton.create("Popup_button_retry_nor.png","Popup_button_retry_push.png" , 0, 0);
		// Each button's native texture size is scaled by the reference ratios before it is placed
		// as fractions of the screen from the top and right edges.
		int iBtnWidth = (int)(btnRetry.width * fScale_X);
		int iBtnHeight = (int)(btnRetry.height * fScale_Y);				
		btnRetry.setSize(iBtnWidth,iBtnHeight);				
		btnRetry.positionFromTopRight(0.65f, 0.075f);			
		btnRetry.onTouchUpInside += OnRetryBtnClick;					
		btnRetry.touchDownSound = ClickSound;
	}
	
	/// <summary>
	/// The retry request goes to GlobalGameData first, and then this window destroys itself.
	/// </summary>
	void OnRetryBtnClick(UIButton sender)
	{
		ReTryStage();
		ExitResultWindow();
	}
	
	void _UI_NextStageBtn()
	{
		UIButton btnNextStage = UIButton.create("Popup_button_next_nor.png","Popup_button_next_push.png" , 0, 0);
		
		int iBtnWidth = (int)(btnNextStage.width * fScale_X);
		int iBtnHeight = (int)(btnNextStage.height * fScale_Y);				
		btnNextStage.setSize(iBtnWidth,iBtnHeight);		
		btnNextStage.positionFromTopRight(0.45f, 0.06f);						
		btnNextStage.onTouchUpInside += OnNextStageBtnClick;					
		btnNextStage.touchDownSound = ClickSound;
	}
	
	void OnNextStageBtnClick(UIButton sender)
	{
		// After the last stage the ending scene loads; otherwise the next stage starts. The window
		// is destroyed in both cases.
		if(gCurrentStage.isLastStage())
			Application.LoadLevel("ending");
		else
			StartNextStage();
		ExitResultWindow();
	}
	
	void _UI_StageSelectBtn()
	{
		UIButton btnSelectStage = UIButton.create("Popup_button_selectlevel_nor.png","Popup_button_selectlevel_push.png" , 0, 0);
		int iBtnWidth = (int)(btnSelectStage.width * fScale_X);
		int iBtnHeight = (int)(btnSelectStage.height * fScale_Y);				
		btnSelectStage.setSize(iBtnWidth,iBtnHeight);			
		btnSelectStage.positionFromTopRight(0.25f, 0.075f);			
		btnSelectStage.onTouchUpInside += OnStageSelectBtnClick;					
		btnSelectStage.touchDownSound = ClickSound;
	}
	
	void OnStageSelectBtnClick(UIButton sender)
	{
		GoSelectStage();
	}
	
	/// <summary>
	/// Builds the rank mark as UIToolkit textures, using the same index-to-image branching as
	/// RankingMarkView.
	/// </summary>
	void _UI_Ranking_Mark()
	{	
		string[] filename={"Popup_Result_rankS.png","Popup_Result_rankA.png","Popup_Result_rankB.png","Popup_Result_rankC.png",};
		
		int iRankingIndex = 0;
		
		if(iRankingIndex==0 || iRankingIndex==2)
		{
			int iMarkIndex = iRankingIndex/2;
			
			if(iMarkIndex>RankingMark.Length-1)
				iMarkIndex = RankingMark.Length-1;
			
			UITexture rankIcon = UITexture.create(filename[iMarkIndex], 80, 150);
			int iWidth = (int)(rankIcon.width * fScale_X);
			int iHeight = (int)(rankIcon.height * fScale_Y);		
			rankIcon.setSize(iWidth,iHeight);
			
			rankIcon = UITexture.create(filename[iMarkIndex], 120, 150);
			iWidth = (int)(rankIcon.width * fScale_X);
			iHeight = (int)(rankIcon.height * fScale_Y);		
			rankIcon.setSize(iWidth,iHeight);
		}
		else
		{
			int iMarkIndex = iRankingIndex-2;
			
			if(iRankingIndex==1)
				iMarkIndex = 0;
			
			if(iMarkIndex>RankingMark.Length-1)
				iMarkIndex = RankingMark.Length-1;
			
			
			UITexture rankIcon = UITexture.create(filename[iMarkIndex], 80, 150);
			int iWidth = (int)(rankIcon.width * fScale_X);
			int iHeight = (int)(rankIcon.height * fScale_Y);			
			rankIcon.setSize(iWidth,iHeight);			
		}
	}
	
	void _UI_Best_Scores()
	{
		print(iTime);
		
		for(int i=0 ; i<3 ; i++)
		{
			Color RecordColor = Color.white;
			// Records are indexed by main stage, then by the 1-based sub stage minus one, then by
			// rank 0 to 2. A TotalScore of 0 marks an empty slot, which is drawn as a dash.
			LevelClearData.ClearTimeData ClearData = GlobalGameData.instance.m_ClearData.ClearData[iMainStageNum][iSubStageNum-1][i];
			if(ClearData.TotalScore!=0)
			{
				string strMyRecord = string.Empty;
				// The player's own new record is coloured yellow and tagged "<New>", but only on a
				// win.
				if(iMyRecordRanking==i && iWin==1)
				{
					RecordColor = Color.yellow;
					strMyRecord = "<New>";
					
					_UI_Draw_Score(((i+1).ToString() +". "+ ClearData.TotalScore.ToString()), 500, (255+(40*i)), RecordColor);
					NewRecordText = _UI_Draw_Score(((i+1).ToString() +". "+ ClearData.TotalScore.ToString()+strMyRecord), 500, (255+(40*i)), RecordColor);
				}
				else
				{
					_UI_Draw_Score(((i+1).ToString() +". "+ ClearData.TotalScore.ToString()+strMyRecord), 500, (255+(40*i)), RecordColor);
					
				}
			}
			else
			{
				_UI_Draw_Score(((i+1).ToString() +".   - "), 500, (255+(40*i)), RecordColor);
			}
		}
		
	}
	
	/// <summary>
	/// Counts ScoreView calls, used to reveal the score labels one after another.
	/// </summary>
	int iScoreViewFrame;
	
	void _UI_Stage_Scores()
	{
		_UI_Draw_Score(gMain.GetComboSystem().GetHitComboScore(), 365, (265));
		_UI_Draw_Score(gMain.GetComboSystem().GetAirComboScore(), 365, (310));
		// The cast drops the fraction, so 12.9 seconds left is shown as 12.
		_UI_Draw_Score((int)gMain.GameTime.RemainTime(), 330, (395));
		_UI_Draw_Score(gMain.GetComboSystem().GetTotalPlayScore(), 500, (180));
	}
	
	UITextInstance _UI_Draw_Score(int iScore, int xPos, int yPos)
	{
		return _UI_Draw_Score(iScore, xPos, yPos,Color.white);
	}
	
	UITextInstance _UI_Draw_Score(int iScore, int xPos, int yPos,Color color)
	{
		return _UI_Draw_Score(iScore.ToString(), xPos, yPos, color);
	}
	
	UITextInstance _UI_Draw_Score(string Score, int xPos, int yPos)
	{
		return _UI_Draw_Score(Score, xPos, yPos,Color.white);
		
	}
	
	/// <summary>
	/// Every call creates a new UIText from the toolkit. The 800x480 coordinates are scaled first,
	/// so x=500 on a 1280-wide screen (scale 1.6) lands at 800.
	/// </summary>
	UITextInstance _UI_Draw_Score(string Score, int xPos, int yPos,Color color)
	{
		UIText UI = new UIText(UIText, "Basicdots", "Basicdots.png");
		
		return UI.addTextInstance(Score, (int)(xPos*fScale_X), (int)(yPos*fScale_Y), 1f, -1, color);	
	}
	
	void _UI_Stage_Num()
	{
		_UI_Draw_Score(iMainStageNum+"-"+iSubStageNum ,330 , (180));
	}
	
	void _UI_Result_ImageText()
	{
		string filename = iWin == 1 ? "Popup_Result_text_levelcleared.png"  : "Popup_Result_text_failed.png";
		
		UITexture Popup_Result_text = UITexture.create(filename, 0, 0);
		int iWidth = (int)(Popup_Result_text.width * fScale_X);
		int iHeight = (int)(Popup_Result_text.height * fScale_Y);		
		Popup_Result_text.setSize(iWidth,iHeight);
		Popup_Result_text.positionCenterX();		
	}
	
	void _UI_Result_BG()
	{
		UITexture Popup_bg_Result = UITexture.create("Popup_bg_Result.png", 0, 0);
		int iWidth = (int)(Popup_bg_Result.width * fScale_X);
		int iHeight = (int)(Popup_bg_Result.height * fScale_Y);		
		Popup_bg_Result.setSize(iWidth,iHeight);
		Popup_bg_Result.positionCenter();
	}
	
	void _UI_Common_BG()
	{
		// The background is made 1000 pixels larger than the screen and then centred, so it covers
		// every edge with margin.
		UITexture Popup_bg = UITexture.create("Popup_bg_common.png", -1000, -1000);
		
		Popup_bg.setSize(Screen.width + 1000  , Screen.height + 1000);
		Popup_bg.positionCenter();
	}
	
	void Update()
	{
		// Escape is also what the Android back key reports, so back returns to the title or select
		// scene.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			GoSelectStage();
			return;
		}	
	}
	
	void OnGUI()
	{
		// A lower depth draws on top, so -1 puts this GUI above GUI drawn at the default depth 0.
		GUI.depth = -1;		
		// UI를 화면 비율에 맞게 변환
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 800.0f, Screen.height / 480.0f, 1));
		
		if(gMain)
		{
			iMyRecordRanking = gMain.iMyRecordRanking;
		}
		
		GUI.skin = mySkin;
		
		GUI.Box(new Rect(0,0,800,480), string.Empty, "popupCommonBG");
		
		Texture2D tempTxture = null;
		GUIStyle ResultWindow = mySkin.FindStyle("ResultWindowBG");		
		tempTxture = ResultWindow.normal.background;
		fTimeRecordWindow_W = tempTxture.width;
		fTimeRecordWindow_H = tempTxture.height;
		// The window is centred in the 800x480 virtual space. A 500x400 background gives X=150 and
		// Y=40.
		fTimeRecordWindow_X = 400 - fTimeRecordWindow_W*0.5f;
		fTimeRecordWindow_Y = 240 - fTimeRecordWindow_H*0.5f;
		
		ResultWindowRect = new Rect(fTimeRecordWindow_X,fTimeRecordWindow_Y,fTimeRecordWindow_W,fTimeRecordWindow_H);
		GUI.Box(ResultWindowRect, string.Empty, ResultWindow);
		
		// The failed style comes first and the clear style second, so iWin picks the banner. The
		// banner's bottom edge sits at y=90.
		GUIStyle[] ResultImage={mySkin.FindStyle("lbl_Failed"),mySkin.FindStyle("lbl_Clear")};
		tempTxture = ResultImage[iWin].normal.background;
		
		float ImageW = tempTxture.width;
		float ImageH = tempTxture.height;
		float ImageX = 400 - ImageW*0.5f;
		float ImageY = 90 - ImageH;
		GUI.Box(new Rect(ImageX,ImageY,ImageW,ImageH),string.Empty,ResultImage[iWin]);
		
		GUIStyle lblStyleRecord = mySkin.FindStyle("lbl_Record");
		GUI.Label(new Rect(320,160,192,30), iMainStageNum + " - " + iSubStageNum,lblStyleRecord);
		
		if(bScoreView) ScoreView();	
		if(bBestScoreView) BestScoreView();
		
		bRankingMarkView = bBestScoreView;
		if(iWin==1 && bRankingMarkView) RankingMarkView();
		
		
		//BUTTON
		GUIStyle SelectStageBtn = mySkin.GetStyle("SelectStageBtn");
		GUIStyle RetryBtn = mySkin.GetStyle("RetryBtn");
		GUIStyle NextStageBtn = mySkin.GetStyle("NextStageBtn");
		
		// Button rectangles are in virtual 800x480 units because GUI.matrix is scaled.
		if(GUI.Button(new Rect(658,123,88,88),string.Empty, SelectStageBtn))
		{
			SoundClick.Play();
			GoSelectStage();
		}
		
		if(GUI.Button(new Rect(666,223,88,88),string.Empty, RetryBtn))
		{
			SoundClick.Play();
			ReTryStage();
			ExitResultWindow();
		}
		
		// The && short-circuits, so on a loss the next-stage button is neither drawn nor
		// clickable.
		if(iWin == 1 && GUI.Button(new Rect(658,323,88,88),string.Empty, NextStageBtn))
		{
			SoundClick.Play();
			if(gCurrentStage.isLastStage())
				Application.LoadLevel("ending");
			else
				StartNextStage();
			ExitResultWindow();
		}
		
		iTime++;
		
		Texture2D tmpfbTexture = null;
		
		// The icon shows while iTime%100 is between 51 and 99 and is hidden otherwise. For
		// example, 160 gives 60 and the icon shows, while 120 gives 20 and it is hidden. The
		// button stays clickable even while the icon is hidden.
		if(iTime%100>50)
		{            
			tmpfbTexture = FbIcon;            
		}
		
		if(iWin==1)
		{
			if (GUI.Button(new Rect(590, 123, 64, 64), tmpfbTexture))
			{
				// This reads gMain directly, so it relies on gMain being set when the player has
				// won.
				FacebookScript.PostWall_Ranking_Score(iMainStageNum,iSubStageNum,iMyRecordRanking,gMain.GetComboSystem().GetTotalPlayScore()); 
			}	
		}
		
		// GUI 행렬을 정리합니다.
		GUI.matrix = Matrix4x4.identity;
	}
	
	void ScoreView()
	{
		// The labels appear 10 calls apart. The hit combo appears on call 1, the air combo on call
		// 11, the time on call 21, the total on call 31, and both view flags are set from call 41
		// on.
		iScoreViewFrame++;
		
		GUIStyle lblStyleRecord = mySkin.FindStyle("lbl_Record");
		
		int iLabelHight = 30;
		
		int iFrame=0;
		int iInterval = 10;
		
		if(iScoreViewFrame>iFrame) 
		{
			int iTemp = gMain.GetComboSystem().GetHitComboScore();
			GUI.Label(new Rect(370,250,150,iLabelHight), iTemp.ToString(),lblStyleRecord);
		}
		iFrame+=iInterval;
		
		
		if(iScoreViewFrame>iFrame) 
		{
			int iTemp = gMain.GetComboSystem().GetAirComboScore();
			GUI.Label(new Rect(370,295,150,iLabelHight), iTemp.ToString(),lblStyleRecord);
		}	
		iFrame+=iInterval;
		
		
		if(iScoreViewFrame>iFrame) 
		{
			int iTemp = (int)gMain.GameTime.RemainTime();
			GUI.Label(new Rect(320,380,192,iLabelHight), iTemp.ToString(),lblStyleRecord);
		}
		
		iFrame+=iInterval;
		
		if(iScoreViewFrame>iFrame) 
		{
			int iTemp = gMain.GetComboSystem().GetTotalPlayScore();
			GUI.Label(new Rect(490,160,192,iLabelHight), iTemp.ToString(),lblStyleRecord);
		}
		
		iFrame+=iInterval;
		
		if(iScoreViewFrame>iFrame) 
		{
			bScoreView = true;
			bBestScoreView = true;
		}
		
	}
	
	void BestScoreView()
	{
		// Index 0 is the normal record style and index 1 is the highlight used for the new record.
		GUIStyle[] lblStyle={mySkin.FindStyle("BstRcdTxt"),mySkin.FindStyle("BstNewRcdTxt")};
		for(int i=0 ; i<3 ; i++)
		{
			LevelClearData.ClearTimeData ClearData = GlobalGameData.instance.m_ClearData.ClearData[iMainStageNum][iSubStageNum-1][i];
			if(ClearData.TotalScore!=0)
			{
				string strMyRecord = string.Empty;
				GUIStyle selStyle = lblStyle[0];
				// Each frame that shows a new record adds an extra step to iTime on top of OnGUI's
				// own step. With two steps per frame, the 100-step blink cycle takes 50 frames,
				// for both the tag and the share icon.
				if(iMyRecordRanking==i && gMain.bWin)
				{
					//New 
					iTime++;
					if(iTime%100>50)
						strMyRecord = "<New>";
					selStyle = lblStyle[1];
				}
				// The three rows sit at y = 235, 275 and 315.
				GUI.Label(new Rect(490,235+(40*i),350,33), ((i+1).ToString() +". "+ ClearData.TotalScore.ToString()+strMyRecord),selStyle);
			}
			else
			{
				GUI.Label(new Rect(490,235+(40*i),350,33), ((i+1).ToString() +".   - "),lblStyle[0]);
			}
		}
	}
	
	void RankingMarkView()
	{
		// A ranking of 0 draws mark 0 twice, at x 80 and 120. A ranking of 2 draws mark 1 twice. A
		// ranking of 1 draws mark 0 once, at x 100. A ranking of 3 or more draws mark (ranking -
		// 2) once. Every mark index is clamped to the last texture.
		int iRankingIndex = gMain.GetComboSystem().GetPlayRanking();
		if(iRankingIndex==0 || iRankingIndex==2)
		{
			int iMarkIndex = iRankingIndex/2;			
			if(iMarkIndex>RankingMark.Length-1)
				iMarkIndex = RankingMark.Length-1;
			Texture2D rankIcon = RankingMark[iMarkIndex];
			float fWidth = rankIcon.width;
			float fHeight = rankIcon.height;
			GUI.DrawTexture(new Rect(80,150,fWidth,fHeight),rankIcon);
			GUI.DrawTexture(new Rect(120,150,fWidth,fHeight),rankIcon);
		}
		else
		{
			int iMarkIndex = iRankingIndex-2;
			if(iRankingIndex==1)
				iMarkIndex = 0;
			
			if(iMarkIndex>RankingMark.Length-1)
				iMarkIndex = RankingMark.Length-1;
			Texture2D rankIcon = RankingMark[iMarkIndex];
			float fWidth = rankIcon.width;
			float fHeight = rankIcon.height;
			GUI.DrawTexture(new Rect(100,150,fWidth,fHeight),rankIcon);
			
		}
	}
	
	void ExitResultWindow()
	{
		// Destroying the object also stops its OnGUI, which removes the whole result screen.
		Destroy(gameObject);
	}
	
	void GoSelectStage()
	{
		// The scene load is requested first, and then GlobalGameData is asked to start the
		// out-of-game background music.
		Application.LoadLevel("Title_Start");
		GlobalGameData.instance.OutGameBGMStart();
	}
	
	void ReTryStage()
	{
		
		GlobalGameData.instance.ReTryStage();
	}
	
	void StartStage(int iMainStage, int iSubStage)
	{
		GlobalGameData.instance.StartStage(iMainStage,iSubStage);
	}
	
	void StartNextStage()
	{
		GlobalGameData.instance.NextStage();
	}
	
}
