/*
 * Sets the background material and spawns the matching stage-fire prefab from the StageMain
 * sub-stage number when the scene starts.
 */
using UnityEngine;

public class BGDayNightScript : MonoBehaviour {
	  
	public Material	matDay;
	public Material matAfternoon;
	public Material matNight;

	public Transform StageFire_Day;
	public Transform StageFire_Afternoon;
	public Transform StageFire_Night;

	private StageMainScript	pStage;

 
	// Use this for initialization
	void Start () {
		pStage = GameObject.Find("StageMain").GetComponent<StageMainScript>();
		if(!pStage)
			return;
			
		// Each group of three sub-stages shares one time of day, cycling day, afternoon, night:
		// sub-stage 4 gives iNum 1 (afternoon), and sub-stage 9 gives iNum 3, back to day.
		int iNum = pStage.SubStageNum / 3;
		
		if((iNum % 3) == 0)
		{
			renderer.material = matDay;
			Object.Instantiate(StageFire_Day);
		}
		if((iNum % 3) == 1)
		{
			renderer.material = matAfternoon;
			Object.Instantiate(StageFire_Afternoon);
		}
		if((iNum % 3) == 2)
		{
			renderer.material = matNight;	
			Object.Instantiate(StageFire_Night);	
		}

	}
}
