/*
 * Shows the popup for the stage chosen on the select screen. Start copies the clicked main and sub
 * stage from the SelectStage object. OnGUI draws a dimmed backdrop, the level label and the three
 * best records for that level. Play asks GlobalGameData to start the stage and Cancel only closes;
 * both destroy this popup's GameObject. Drawing uses the 800×480 reference matrix, so all Rects
 * are in reference units.
 */
using UnityEngine;

public class StageInfoScript : MonoBehaviour {

    private GameMainScript			gMain;
    private TitleMainScript			gTitle;
    private SelectStageScript		gSelectStage;

    public GUISkin StageInfoSkin;
    private float fStageInfo_W		= 600f;
    private float fStageInfo_H		= 400f;
    private float fStageInfoInner_W     = 352f;
    private float fStageInfoInner_H     = 290f;
    private float fStageInfo_X;
    private float fStageInfo_Y;
    private Rect RectInfo;
    //스테이지 정보창
    private int iSelectedStageMain;
    private int iSelectedStageSub;

	// Use this for initialization
	void Start () {
	
        // GameMain and TitleMain are looked up only if present; gMain and gTitle stay null
        // otherwise.
        if (GameObject.Find("GameMain"))
        {
            gMain = GameObject.Find("GameMain").GetComponent<GameMainScript>();
        }
        if (GameObject.Find("TitleMain"))
        {
            gTitle = GameObject.Find("TitleMain").GetComponent<TitleMainScript>();
        }
        // An object named SelectStage must exist; otherwise gSelectStage stays null and reading
        // the clicked stage below throws.
        if (GameObject.Find("SelectStage"))
        {
            gSelectStage = GameObject.Find("SelectStage").GetComponent<SelectStageScript>();
        }

        iSelectedStageMain = gSelectStage.iClickStag_Main;
        iSelectedStageSub = gSelectStage.iClickStag_Sub;
	}


    void OnGUI()
    {
        print("OnGUI()============================================");
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, 
        	new Vector3(Screen.width / 800.0f, Screen.height / 480.0f, 1));	

        GUI.skin = StageInfoSkin;

        // Covers the whole reference screen with the shared popup backdrop.
        GUI.Box(new Rect(0,0,800,480),string.Empty, "popupCommonBG");
        
        //스테이지 정보창 
        GUIStyle style = StageInfoSkin.FindStyle("StageInfoBG");                
        fStageInfo_W = style.fixedWidth;
        fStageInfo_H = style.fixedHeight;
        
        fStageInfo_X = Screen.width * 0.5f - fStageInfo_W * 0.5f;
        fStageInfo_Y = Screen.height * 0.5f - fStageInfo_H * 0.5f;
        
		Texture2D tex=style.normal.background;
        // Centres the panel on the reference point (400, 240) from its texture size, e.g. a
        // 500×300 texture starts at (150, 90).
        RectInfo = new Rect(400 - tex.width * 0.5f, 240 - tex.height * 0.5f,
        										tex.width, tex.height);

        GUI.Box(RectInfo, string.Empty, style);

        GUIStyle style_Cancel = StageInfoSkin.FindStyle("StageInfoCancelBtn");                
        if(GUI.Button(new Rect(125, 200, style_Cancel.fixedWidth, style_Cancel.fixedHeight),
                 string.Empty, style_Cancel))
        {
            ExitStageInfoWindow();
        }
        
        
        GUIStyle style_Play = StageInfoSkin.FindStyle("StageInfoPlayBtn");                
        // StartStage receives the stored choice before the popup removes itself.
        if(GUI.Button(new Rect(583, 200, style_Play.fixedWidth, style_Play.fixedHeight), string.Empty, style_Play))
        {
            GlobalGameData.instance.StartStage(iSelectedStageMain, iSelectedStageSub);
            ExitStageInfoWindow();
        }
        
        
        //정보           
        GUILayout.BeginArea(new Rect(224, 101, fStageInfoInner_W, fStageInfoInner_H));
        // Flexible spaces on each side and between groups centre the labels in the 352×290 area at
        // (224, 101).
        GUILayout.BeginVertical();

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(string.Empty, "lbl_Level");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        // For main stage 0 and sub stage 5 this shows < 0 - 5 >.
        GUILayout.Label(" < " + iSelectedStageMain + " - " + iSelectedStageSub + " > ");

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(string.Empty, "lbl_BestRecord");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();

        //기록 세팅
        LevelClearData.ClearTimeData info;
        
        // Indexes records by main and sub stage with slots 0 to 2; SelectStage passes a 1-based
        // sub stage, so level n is read at index n-1, as the select screen reads it.
        info = GlobalGameData.instance.m_ClearData.ClearData[iSelectedStageMain][iSelectedStageSub - 1][0];
        GUILayout.FlexibleSpace();
        // A score of zero means no record and shows a dash; the "#.00" format keeps two decimals
        // and drops a leading zero, so 12.5 prints 12.50 and 0.5 prints .50.
        if (info.TotalScore != 0)
            GUILayout.Label(" < 1 > : " + info.TotalScore.ToString("#.00"));
        else
            GUILayout.Label(" < 1 > :   - ");
        GUILayout.FlexibleSpace();
            
        // Slots 1 and 2 follow the same pattern for the second and third records.
        info = GlobalGameData.instance.m_ClearData.ClearData[iSelectedStageMain][iSelectedStageSub - 1][1];
        GUILayout.FlexibleSpace();
        if (info.TotalScore != 0)
            GUILayout.Label(" < 2 > : " + info.TotalScore.ToString("#.00"));
        else
            GUILayout.Label(" < 2 > :   - ");
        GUILayout.FlexibleSpace();
        
        info = GlobalGameData.instance.m_ClearData.ClearData[iSelectedStageMain][iSelectedStageSub - 1][2];
        GUILayout.FlexibleSpace();
        if (info.TotalScore != 0)
            GUILayout.Label(" < 3 > :" + info.TotalScore.ToString("#.00"));
        else
            GUILayout.Label(" < 3 > :   - ");
        GUILayout.FlexibleSpace();
        
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndArea();

        // Restores the identity matrix after drawing.
        GUI.matrix = Matrix4x4.identity;
	}

    //해당 윈도우 해제
    void ExitStageInfoWindow()
    {
        // Destroys the GameObject carrying this popup.
        Destroy(gameObject);        
    }

}
