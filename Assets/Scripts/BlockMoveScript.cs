/*
 * Moves a block back and forth along x and carries anything resting on it by the same amount.
 */
using UnityEngine;

public class BlockMoveScript : MonoBehaviour {
    public float    MoveDist = 1;
    public float    TotalMoveDistance = 1.0f;
    public int      StartDir = 1;
	public float    fSpeed = 1.0f;
    private float   fMoveDist;
    private float   MoveTime;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        MoveTime += Time.deltaTime;
        // The per-frame step is sin(t * StartDir) * 0.01 * MoveDist * fSpeed, so a StartDir of -1
        // reverses the phase, and the distance covered depends on the frame rate.
        fMoveDist = Mathf.Sin(MoveTime * StartDir) * 0.01f * MoveDist * fSpeed;
        transform.Translate(fMoveDist, 0, 0);
	}

    void OnCollisionStay(Collision col)
    {
        // Each touching object is shifted by the block's last step so it rides along.
        col.transform.Translate(fMoveDist, 0, 0);
    }
}
