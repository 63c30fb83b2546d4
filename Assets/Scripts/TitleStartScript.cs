/*
 * Plays the intro animation on the first visit, or jumps to the "push selectlevel button" clip on
 * later visits, then additively loads SelectStage once. Escape returns to the Title scene.
 */
using UnityEngine;

public class TitleStartScript : MonoBehaviour
{

    bool bSelectStageLoaded;
    bool showStageSelect; 

    void Start()
    {
        animation.Play();

        if (!GlobalGameData.instance.bFirstLoading)
        {
            animation.Play("push selectlevel button");
        }

        GlobalGameData.instance.bFirstLoading = false;
    }

    void Update()
    {
        if (!animation.isPlaying) 
        {
            showStageSelect = true;
        }

        if (animation.IsPlaying("push selectlevel button")) 
        {
            showStageSelect = true;
        }

        if (showStageSelect && !bSelectStageLoaded)
        {
            // Set before loading so the additive load happens a single time instead of every
            // frame.
            bSelectStageLoaded = true;

            Application.LoadLevelAdditive("SelectStage");
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("Title");
        }
    }
}
