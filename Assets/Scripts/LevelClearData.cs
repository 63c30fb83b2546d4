/*
 * Holds the record table as jagged arrays indexed by main stage, sub stage and rank, sized from
 * GlobalGameData's counts, so constructing it finds or creates that singleton.
 */
using UnityEngine;

public class LevelClearData
{
	public struct ClearTimeData
	{
		public int subStageNum;
		public string name;
		public int TotalScore;
		public float RemainTime;
	}
	
	/// <summary>
	/// ClearData[메인스테이지][서브스테이지][등수] 기록
	/// </summary>
	public LevelClearData()
	{
		ClearData = new ClearTimeData[GlobalGameData.instance.iMainStageNum][][];

		for(int i=0; i<GlobalGameData.instance.iMainStageNum; i++)
		{
			ClearData[i] = new ClearTimeData[GlobalGameData.instance.iSubStageNum][];
			for(int j=0; j<GlobalGameData.instance.iSubStageNum; j++)
			{
				ClearData[i][j] = new ClearTimeData[GlobalGameData.instance.iRankingMaxNum];
				
				//1~3등 기록
				for(int k=0; k<GlobalGameData.instance.iRankingMaxNum; k++)
				{
					// Each rank entry stores its 1-based sub stage; scores and times start at 0.
					ClearData[i][j][k].subStageNum = j+1;
				}
			}
		}
	}
	
	public ClearTimeData[][][] ClearData;
}
