using UnityEngine;

/// <summary>
/// Counts the stage's hit and air combos and their scores, and rates the play for the result
/// window. Sits on the stage's "ComboSystem" object.
/// </summary>
public class ComboSystemScript : MonoBehaviour {
	
	// BallIndex of the last ball hit; -1 before the first hit, so a first hit is no air combo.
	public int AirComboBallIndex = -1;
	
	private int iHitCombo;
	private int iAirCombo;
	private int iHitComboScore;
	private int iAirComboScore;
	
	// 100 for split step 0, twice as many for each smaller step.
	int GetBallScore(int iStep)
	{
		return 100 << iStep;
	}
	
	public void AddHitCombo()
	{
		iHitCombo++;
	}
	
	public void AddHitCombo(Vector3 pos, int iStep)
	{
		iHitCombo++;
		iHitComboScore += GetBallScore(iStep) * iHitCombo;
	}
	
	public void ResetHitCombo()
	{
		iHitCombo = 0;
	}
	
	public void AddAirCombo(Vector3 pos, int iStep)
	{
		iAirCombo++;
		iAirComboScore += GetBallScore(iStep) * iAirCombo;
	}
	
	public void ResetAirCombo()
	{
		iAirCombo = 0;
	}
	
	public int GetHitComboScore()
	{
		return iHitComboScore;
	}
	
	public int GetAirComboScore()
	{
		return iAirComboScore;
	}
	
	/// <summary>
	/// Hit combo score, air combo score and the whole seconds left on the stage's timer.
	/// </summary>
	public int GetTotalPlayScore()
	{
		float fRemainTime = GlobalGameData.instance.gGameMain.GameTime.RemainTime();
		int iTimeScore = fRemainTime < 0 ? 0 : (int)fRemainTime;
		return iHitComboScore + iAirComboScore + iTimeScore;
	}
	
	/// <summary>
	/// 0 to 5 (SS, S, AA, A, B, C) from the share of the stage time left: 0 from 5/6 up, one rank
	/// lower for each sixth less, 5 below 1/6.
	/// </summary>
	public int GetPlayRanking()
	{
		TimerScript gTimer = GlobalGameData.instance.gGameMain.GameTime;
		int iRanking = 5 - (int)(gTimer.RemainTime() * 6 / gTimer.fGameTime);
		if(iRanking < 0) iRanking = 0;
		if(iRanking > 5) iRanking = 5;
		return iRanking;
	}
}
