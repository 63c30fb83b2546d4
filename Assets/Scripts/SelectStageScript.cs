/*
 * Runs the stage-select screen for 36 levels split into three pages of 12. OnGUI draws every frame
 * through an 800×480 reference matrix. Its arrows change iCurrentStagePage, and a level opens when
 * it or the level before it has a score. Clicking an open level calls StartLevel, which stores the
 * choice in iClickStag_Main and iClickStag_Sub and loads the StageInfo popup additively. CreateUI
 * builds a second layout from UIButtons; it needs the scale factors and lists from Start, and
 * StageBtnVisibleSetting pages it. While the option flag is set, the arrows and level buttons are
 * greyed out until HidedOptionWindow clears the flag.
 */
using UnityEngine;
using System.Collections;

public  class SelectStageScript : MonoBehaviour {

    private Texture2D OptionWindowBG;
    public  Texture2D[] StageBuildings;
    private Texture2D[][]LevelBtnTexture;
    /// <summary>
    /// One style per level, indexed by the 0-based level number in OnGUI, so it must hold at least
    /// 36 entries; Start copies it from GlobalGameData.
    /// </summary>
    private GUIStyle[]LevelBtnStyle;
    public  GUISkin mySkin;
    public  AudioClip SoundClick ;    
    private Rect RectStageSelect;
    private GameMainScript gMain;
    private TitleMainScript gTitle;
    /// <summary>
    /// Spacing of the level grid in reference units: OnGUI steps columns by 461 / 4 = 115.25 and
    /// rows by 290 / 3 ≈ 96.67.
    /// </summary>
    private float fInner_W = 461f;
    private float fInner_H = 290f;

    /// <summary>
    /// Main stage and 1-based sub stage of the last clicked level, set by StartLevel and read by
    /// StageInfoScript when its popup starts.
    /// </summary>
    public  int iClickStag_Main;	
    public  int iClickStag_Sub;
    /// <summary>
    /// Page shown, from 0 to 2; level index = page * 12 + row * 4 + column.
    /// </summary>
    private int iCurrentStagePage;
    
    //스테이지 정보창
    private bool bShowStageInfo;
    public  GUISkin StageInfoSkin;
    private float fStageInfo_W		= 600f;
    private float fStageInfo_H		= 400f;
    private float fStageInfo_X;
    private float fStageInfo_Y;
    private Rect LevelInfoWindowRect;
    private Rect RectInfo;

    //옵션창
    private bool bShowOptionWindow;
    private float fOptionBtnWidth   = 76f;        
    private float fOptionBtnHeight  = 74f;
    private float fOptionBtnPosX;	
    private float fOptionBtnPosY;
    
    private bool bTest;
    /// <summary>
    /// CreateStageBtn fills these parallel lists in the same order, so index n in each holds the
    /// background, tens digit and ones digit of level n + 1.
    /// </summary>
    private ArrayList StageBtn;
    private ArrayList StageNumTenDigit;
    private ArrayList StageNumOneDigit;
    UIButton LeftBtn;
    UIButton RightBtn;
    /// <summary>
    /// Screen size divided by the 800×480 reference, used to scale UIButton sizes; a 1600×960
    /// screen gives 2 on both axes.
    /// </summary>
    private float fScale_X;
    private float fScale_Y;
	// Use this for initialization
	void Start () {
        // Restores normal time flow on entering the screen, whatever value an earlier scene left.
        Time.timeScale = 1f;

        // Each lookup is optional; gMain and gTitle stay null when the named object is absent.
        if (GameObject.Find("GameMain"))
        {
            gMain = GameObject.Find("GameMain").GetComponent< GameMainScript>();
        }
        if (GameObject.Find("TitleMain"))
        {
            gTitle = GameObject.Find("TitleMain").GetComponent<TitleMainScript>();
        }

        LevelBtnStyle = GlobalGameData.instance.LevelBtnStyle;
        
        //스테이지 정보창 
        GUIStyle style = StageInfoSkin.FindStyle("StageInfoBG");        
        fStageInfo_W = style.fixedWidth;
        fStageInfo_H = style.fixedHeight;

        // Centres the info window in screen pixels from the skin's fixed size, e.g. 600×400 on a
        // 1280×720 screen gives (340, 160).
        fStageInfo_X = Screen.width * 0.5f - fStageInfo_W * 0.5f;
        fStageInfo_Y = Screen.height * 0.5f - fStageInfo_H * 0.5f;

        LevelInfoWindowRect = new Rect(fStageInfo_X, fStageInfo_Y, fStageInfo_W, fStageInfo_H);

        // Bottom-right corner of the 800×480 reference space, since OnGUI draws through a scaling
        // matrix.
        fOptionBtnPosX = 800f - fOptionBtnWidth;
        fOptionBtnPosY = 480f - fOptionBtnHeight;
        
        fScale_X = Screen.width / 800f;
		fScale_Y = Screen.height / 480f;

        StageBtn = new ArrayList();
        StageNumTenDigit = new ArrayList();
        StageNumOneDigit = new ArrayList();
	}

    void CreateUI()
    {
        // Order matters: the lists and arrow buttons must exist before StageBtnVisibleSetting
        // hides the pages not shown.
        CreateStageSelectBG();
        CreateLeftBtn();
        CreateRightBtn();
        CreateStageBtn();        
        CreateOptionBtn();        

        StageBtnVisibleSetting(iCurrentStagePage);
    }
    
    
    //스테이지 버튼은 총 36개
    void CreateStageBtn()
    {
        // k is the page, i the row, j the column; all three pages share the same positions and
        // only visibility tells them apart.
        for (int k = 0; k < 3; k++)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    //스테이지 배경 버튼
                    UIButton btn = UIButton.create("button_stagebg_nor.png", "button_stagebg_push.png", 0, 0);
                    // The screen ratio scales the sprite, so dividing back by Screen.width makes
                    // fPosX equal btn.width / 800 plus a 0.01 gap, and fPosY likewise height / 480
                    // plus 0.01. The step between cells is then the same fraction on any screen.
                    float width	= btn.width * fScale_X;
                    float height= btn.height * fScale_Y;                    
					float fPosX = width / Screen.width;
					fPosX += 0.01f;					
					float fPosY = height / Screen.height;
					fPosY += 0.01f;

					btn.setSize((int)width, (int)height);
                    // The first argument is the top offset, so rows advance by fPosY from 22% down
                    // and columns by fPosX from 25% across.
                    btn.positionFromTopLeft(0.22f + i * fPosY, 0.25f + j * fPosX);
                    
                    btn.touchDownSound = SoundClick;
                    StageBtn.Add(btn);
                    
                    //Stage Number
                    //10자리 숫자
                    int iNumTenDigit = (k * 12 + i * 4 + j + 1) / 10;

                    string Numtext = iNumTenDigit.ToString() + ".png";

                    UIButton btn2 = UIButton.create(Numtext, Numtext, 0, 0);
                    // The digits sit slightly below and right of the cell's corner, the ones digit
                    // 4% further right than the tens digit.
                    btn2.positionFromTopLeft(0.26f + i * fPosY, 0.26f + j * fPosX);
                    // The digit sprites stay disabled; DisAbleAllBtn never changes them.
                    btn2.disabled = true;
                    StageNumTenDigit.Add(btn2);

                    //1자리 숫자                    
                    int iNumOneDigit = (k * 12 +  i * 4 + j + 1) % 10;
                    string Numtext2 = iNumOneDigit.ToString() + ".png";

                    UIButton btn3 = UIButton.create(Numtext2, Numtext2, 0, 0);
                    btn3.positionFromTopLeft(0.26f + i * fPosY, 0.30f + j * fPosX);
                    btn3.disabled = true;
                    StageNumOneDigit.Add(btn3);
                }
            }
        }
    }

    void CreateStageSelectBG()
    {
        // Fixed backdrop, scaled to the screen, centred and disabled.
        UIButton btn = UIButton.create("SelectLevel_BG.png", "SelectLevel_BG.png", 0, 0);
		float width		= btn.width * fScale_X;
		float height	= btn.height * fScale_Y;                    

		btn.setSize((int)width, (int)height);
        btn.positionCenter();
        btn.touchDownSound = SoundClick;
        btn.disabled = true;
    }

    void CreateLeftBtn()
    {
        LeftBtn = UIButton.create("button_left_nor.png", "button_left_push.png", 0, 0);
		float width		= LeftBtn.width * fScale_X;
		float height	= LeftBtn.height * fScale_Y;                    
		LeftBtn.setSize((int)width, (int)height);
        // Placed 10% in from the left edge, then re-centred vertically, so only the horizontal
        // offset of the first call remains.
        LeftBtn.positionFromBottomLeft(0.00f,0.1f);
		LeftBtn.positionCenterY();
        LeftBtn.touchDownSound = SoundClick;
        LeftBtn.onTouchDown += OnLeftClick;
    }

    void CreateRightBtn()
    {
        RightBtn = UIButton.create("button_right_nor.png", "button_right_push.png", 0, 0);
		float width		= RightBtn.width * fScale_X;
		float height	= RightBtn.height * fScale_Y;                    
		RightBtn.setSize((int)width, (int)height);
        RightBtn.positionFromBottomRight(0.00f,0.1f);
		RightBtn.positionCenterY();
        RightBtn.touchDownSound = SoundClick;
        RightBtn.onTouchDown += OnRightClick;
    }


    void CreateOptionBtn()
    {
        UIButton btn     = UIButton.create("button_option_nor.png", "button_option_push.png", 0, 0);
		float width		= btn.width * fScale_X;
		float height	= btn.height * fScale_Y;                    
		btn.setSize((int)width, (int)height);
        btn.positionFromBottomRight(0.05f, 0.05f);

        btn.onTouchDown  += OnOptionClick;
        btn.touchDownSound = SoundClick;
    }        

	// Update is called once per frame
	void Update () {
	    	
	}

    //컨트롤 UI를 비활성화 시킴.
    void DisAbleAllBtn(bool bDisable)
    {
        // Only the level backgrounds and the arrows change; the digit buttons stay disabled either
        // way.
        for(int i = 0; i < StageBtn.Count; i++)
        {
            UIButton btn = (UIButton)StageBtn[i];
            btn.disabled = bDisable;
        }

        LeftBtn.disabled = bDisable;
        RightBtn.disabled = bDisable;
    }

    void OnLeftClick(UIButton sender)
    {
        // Clamped to the first page, so a press on page 0 only redraws it.
        iCurrentStagePage--;
        if (iCurrentStagePage < 0)
        {
            iCurrentStagePage = 0;
        }
        StageBtnVisibleSetting(iCurrentStagePage);
    }

    void OnRightClick(UIButton sender)
    {
        // Clamped at 2, the last of three pages of 12.
        iCurrentStagePage++;
        if (iCurrentStagePage > 2)
        {
            iCurrentStagePage = 2;
        }
        StageBtnVisibleSetting(iCurrentStagePage);
    }

    void OnOptionClick(UIButton sender)
    {
        // The flag greys out the arrows and level buttons in OnGUI until HidedOptionWindow clears
        // it.
        bShowOptionWindow = true;
        Application.LoadLevelAdditive("OptionWindow");
    }


    void StageBtnVisibleSetting(int PageNum)
    {
        print("iCurrentStagePage=" + iCurrentStagePage);
        for (int i = 0; i < StageBtn.Count; i++)
        {
            // Integer division maps indexes to pages: 0–11 to page 0, 12–23 to page 1, 24–35 to
            // page 2; index 25 shows only when PageNum is 2.
            if (i / 12 == PageNum)
            {
                UIButton btn   = (UIButton)StageBtn[i];
                btn.hidden     = false;
                UIButton btn2 = (UIButton)StageNumTenDigit[i];
                btn2.hidden = false;
                UIButton btn3 = (UIButton)StageNumOneDigit[i];
                btn3.hidden = false;
            }
            else
            {
                UIButton btn = (UIButton)StageBtn[i];
                btn.hidden = true;
                UIButton btn2 = (UIButton)StageNumTenDigit[i];
                btn2.hidden = true;
                UIButton btn3 = (UIButton)StageNumOneDigit[i];
                btn3.hidden = true;                
            }
        }
    }

    void OnGUI()
    {
        float guiX     = 20;
        float guiY     = 15;

        GUI.skin = mySkin;
        // All Rects below are in 800×480 reference units and are scaled to the screen.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, 
        	new Vector3(Screen.width / 800.0f, Screen.height / 480.0f, 1));	
        // 전체 배경
        Texture2D tex;			

		GUIStyle style = mySkin.FindStyle("selectLevelBG");
        tex=style.normal.background;
        // The background is sized from its texture and placed at (20, 15).
        RectStageSelect = new Rect(guiX, guiY, tex.width, tex.height);
        GUI.Box(RectStageSelect, string.Empty, style);

        // While either popup flag is set, the arrows and level buttons draw greyed out;
        // GUI.enabled is restored before the option button.
        if(bShowStageInfo || bShowOptionWindow)
            GUI.enabled = false;

		// 화살표 (좌)
		GUIStyle style_LeftBtn = mySkin.FindStyle("SelectStage_LeftBtn");	
        tex=style_LeftBtn.normal.background;
        // The left arrow only appears when an earlier page exists; the inner check repeats the
        // bound, as the right arrow does for page 2.
        if (iCurrentStagePage > 0)
            if(GUI.Button(new Rect(85,200, tex.width, tex.height), string.Empty, style_LeftBtn))
            {
                if (iCurrentStagePage > 0)
                    iCurrentStagePage--;
            }
            
		// 화살표 (우)
		GUIStyle style_RightBtn = mySkin.FindStyle("SelectStage_RightBtn");
		tex=style_RightBtn.normal.background;
        if (iCurrentStagePage < 2)
            if(GUI.Button(new Rect(660,200, tex.width, tex.height), string.Empty, style_RightBtn))
            {
                if (iCurrentStagePage < 2)
                    iCurrentStagePage++;
            }	              
        
        
        // Every level cell takes its size from the first level style's texture.
        tex=LevelBtnStyle[0].normal.background;
        
        //스테이지 버튼
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 4; j++)
            {

                // Cell origin: x = 185 + j * 115.25, y = 115 + i * 96.67; row 1, column 2 lands at
                // (415.5, 211.67).
                Rect RectStage = new Rect(165 + guiX + j * fInner_W / 4, 100 + guiY + i * fInner_H / 3, tex.width, tex.height);

                bool bOpen = false;
                bool bCleared = false;
                
                // 0-based level index across pages, e.g. page 2, row 0, column 1 gives 25.
                int iTotalLevelNum = iCurrentStagePage * 12 + i * 4 + j;
                
                //테스트용
                if (!bTest)
                {
                    // Records are read for main stage 0; a nonzero best score in slot 0 counts as
                    // cleared, which also opens the level.
                    if (GlobalGameData.instance.m_ClearData.ClearData[0][iTotalLevelNum][0].TotalScore != 0)
                    {
                        bOpen = true;
                        bCleared = true;
                    }
                    else if (iTotalLevelNum > 0)
                    {
                        // Otherwise the level opens when the level before it has a score.
                        if (GlobalGameData.instance.m_ClearData.ClearData[0][iTotalLevelNum - 1][0].TotalScore != 0)
                        {
                            bOpen = true;
                        }
                    }
                    
                    //첫스테이지 제외는 선행 스테이지 클리어시 오픈
                    if (iTotalLevelNum == 0)
                        bOpen = true;
                }//if (!bTest)
                else
                {
                    // bTest opens every level and marks it cleared without reading the saved
                    // records.
                    bOpen = true;
                    bCleared = true;
                }
                
                //스테이지 버튼
                if(bOpen == false)
                {
                    // A locked level draws as a plain box and can't be clicked.
                    GUI.Box(RectStage, string.Empty, "SelectStageDisableBtn");
                }
                else if (GUI.Button(RectStage, string.Empty, LevelBtnStyle[iTotalLevelNum]))
                {
                    // The sub stage is passed 1-based, so index 0 starts level 1.
                    StartLevel(0, iTotalLevelNum + 1);
                }

                //클리어 마크
                if (bCleared)
                {
                    Rect RectClearMark = new Rect(RectStage);
                    // The mark has the cell's size and sits 63 units lower.
                    RectClearMark.y += 63;
                    GUI.Box(RectClearMark, string.Empty, "SelectStage_ClearMark");
                }
            }
        }//for (int i = 0; i < 3; i++)            
		
		// Re-enabled so the option button stays usable whatever the popup flags are.
		GUI.enabled = true;
		
		// Option button
		if(GUI.Button(new Rect(fOptionBtnPosX,fOptionBtnPosY, fOptionBtnWidth, fOptionBtnHeight),
                 string.Empty, "OptionBtn"))
        {
            bShowOptionWindow = true;
            Application.LoadLevelAdditive("OptionWindow");
        }
        
        // Restores the identity matrix after drawing.
        GUI.matrix = Matrix4x4.identity;
    }        

    //해당 윈도우 해제
    void ExitStageSelectWindow()
    {
        Destroy(gameObject);
    }

    //플레이 스테이지 시작
    public void StartLevel(int iMainStage, int iSubStage)
    {        
        iClickStag_Main = iMainStage;
        iClickStag_Sub = iSubStage;
        
        // The stage info popup reads the clicked level back; its Play button starts the stage.
        Application.LoadLevelAdditive("StageInfo");
    }

    //옵션창 비활성
    public void HidedOptionWindow()
    {
        // Re-enables the arrows and level buttons that OnGUI greys out while the option window is
        // flagged.
        bShowOptionWindow = false;
    }

}
