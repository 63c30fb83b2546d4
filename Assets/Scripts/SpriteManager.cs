using UnityEngine;

[ExecuteInEditMode]
public class SpriteManager : MonoBehaviour {

    public SpriteScript[] _Sprite;

    SpriteScript sprite;

    //현재 재생중인 애니메이션
    int iCurrentPlaySprite;
    
	// Use this for initialization
	void Start () {

        // Edit mode makes no sprite; the editor would save each copy into the scene.
        if (!Application.isPlaying) return;

        // Only one sprite instance is made; later changes swap its texture instead of spawning new
        // ones.
        sprite = Instantiate(_Sprite[iCurrentPlaySprite]) as SpriteScript;
        sprite.transform.parent = transform;
        
	}
	
    void Update()
    {
    }


    //애니메이션 곌환
    public void ChangeAnimation(int iAniNum)
    {
        // Same or out-of-range index leaves the current animation unchanged.
        if (iCurrentPlaySprite == iAniNum) return;
        if (iAniNum < 0 || iAniNum >= _Sprite.Length) return;

        sprite.renderer.material.mainTexture = _Sprite[iAniNum].renderer.material.mainTexture;
        iCurrentPlaySprite = iAniNum;
    }

}
