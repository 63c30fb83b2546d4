/*
 * Counts elapsed game time toward fGameTime unless bTimeStop is set, and flags time-out once that
 * limit is passed. The warning clip plays while under 10 seconds remain and stops otherwise and at
 * time-out. AddTime extends the limit, and PlayerAttacked cuts the remaining time down to a
 * multiple of 10.
 */
using UnityEngine;

public class TimerScript : MonoBehaviour {

    public float fGameTime = 60f;
    public GUISkin MySkin;

    private float fCurrentGameTime;
    private bool bTimeOut;
    public bool	bTimeStop;

    Transform[] PrefabFire;

    public AudioSource audio_timeOut;
    
    GUIStyle BackStyle;
    GUIStyle FrontStyle;
    
	// Use this for initialization
	void Start ()
    {
        BackStyle = MySkin.GetStyle("TimerFontBack");
        FrontStyle = MySkin.GetStyle("TimerFontFront");
        fCurrentGameTime = 0f;
	}
    
	// Update is called once per frame
	void Update () {
        
        if (IsTimeOut()) {
        	//멈추기 위해.
	        audio_timeOut.Stop();
        	return;
        }
        
        if (bTimeStop == false)
            fCurrentGameTime += Time.deltaTime;
        
        if (fCurrentGameTime > fGameTime)
            bTimeOut = true;		
        
        // 10초 남으면 소리 시작.
        if (RemainTime() < 10f)
        {
            if (audio_timeOut.isPlaying == false)
            {
                audio_timeOut.Play();
            }
        }
        else
        {
            if (audio_timeOut.isPlaying == true)
            {
                audio_timeOut.Stop();
            }
        }
	}

    public bool IsTimeOut()
    {
        return bTimeOut;
    }

    public void AddTime(float fTime)
    {
        if (IsTimeOut())
            return;

        fGameTime += fTime;

    }

    //폭탄피격
    public void PlayerAttacked(float Damage)
    {        
        // Remaining time minus its whole seconds rounded down to tens: with 37.4 left, (int) gives
        // 37, then 37 / 10 * 10 = 30. So 7.4 is added to the elapsed time and 30 s remain.
        float fStartTime = RemainTime() - (int)RemainTime() / 10 * 10;                
        fCurrentGameTime += fStartTime;
    }

    public float RemainTime()
    {
        return fGameTime - fCurrentGameTime;
    }

    

}
