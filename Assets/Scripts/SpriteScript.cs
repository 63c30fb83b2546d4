using UnityEngine;


[System.Serializable]
public class SpriteScript : MonoBehaviour {

    public int iStartFrame;     //시작 프레임
    public int iTotalFrame = 1;

    public Texture2D _texture;
    public float fFrameSpeed = 0.3f;
    public bool bLoop;
    
    
    public int iCurrentFrame;   //현재 표시중인 프레임
    private bool bEndSprite;    //애니메이션 끝


	// Use this for initialization
	void Start () {

        // Frame and end flag reset whenever the sprite starts.
        iCurrentFrame = 0;

        bEndSprite = false;
        
	}

    public bool isEndSprite()
    {
        return bEndSprite;
    }


}
