using UnityEngine;

/// <summary>
/// Per-stage state: counts the balls in play and flags the end when none are left.
/// </summary>
public class StageMainScript : MonoBehaviour {

    public int MainStageNum;
    public int SubStageNum;
    public float m_fGameTime = 60f;
    
    string m_sceneName;

    int iCurrentBallNum;

    bool bEndGame;
	// Use this for initialization
	void Start ()
    {
        GlobalGameData.instance.gStageMain = this;

        //맵에 있는 공의 갯수
        // Counts balls tagged "Ball" at start; balls created later must be reported through
        // generateBall.
        iCurrentBallNum = GameObject.FindGameObjectsWithTag("Ball").Length;

        bEndGame = false;

        GlobalGameData.instance.gGameMain.SetStage(this);
    }

    public bool isEndGame()
    {
        return bEndGame;
    }

    public bool isLastStage()
    {
        // Stage 36 is the last of the select screen's levels.
        return SubStageNum == 36;
    }

    public void punctureBall()
    {
        iCurrentBallNum--;

        // Less than or equal so extra punctures still count as the end.
        if (iCurrentBallNum <= 0)
        {
            bEndGame = true;
        }
    }

    //가짜로 볼 생성
    public void generateBall()
    {
        iCurrentBallNum++;
    }
}
