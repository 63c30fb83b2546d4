/*
 * Moves a snake across the screen from a random side. Touching a Ball or Player turns it around,
 * stops it, disables its collider and plays its escape animation. It is destroyed once off screen.
 * While the pause item is active it is held asleep unless it is already running away.
 */
using UnityEngine;

public class SnakeScript : MonoBehaviour {

    private int iDir = 1;
    private bool bRunAway;
    GameMainScript gMain;
	
	void Start () {

        DecisionNewDirection();
        gMain = GlobalGameData.instance.gGameMain;
	}
	
	void Update () {

        if (gMain.IsGetPauseItem() && !bRunAway)
        {
            rigidbody.Sleep();
        }
        
	}

    void AddMoveForce()
    {
        if (gMain.IsGetPauseItem())
        {
            return;
        }
        
        rigidbody.AddForce(transform.right * -30f);
    }

    void AddRunAwayForce()
    {
        rigidbody.AddForce(transform.right * -50f);
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Ball")
        {
            RunAway();
        }
        if(col.tag == "Player")
        {
            RunAway();
        }
    }

    void DecisionNewDirection()
    {

        int iNum = Random.Range(0, 2);
        // Random.Range with ints excludes 2, so iNum is 0 or 1 and iDir is 1 or -1. With iDir 1 it
        // starts at x = -6 turned 180°, so a push along -right heads toward +x.
        iDir = 1 + (-2) * iNum;

        //시작 위치 설정
        if (iDir == 1)
        {
            transform.position = new Vector3(-6, transform.position.y, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(6, transform.position.y, transform.position.z);
        }

        rigidbody.velocity = Vector3.zero;

        if (iDir > 0)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    //뱀 도망감
    void RunAway()
    {
        bRunAway = true;
        transform.Rotate(new Vector3(0, 180, 0));
        rigidbody.velocity = Vector3.zero;
        collider.enabled = false;
        animation.Play("Snake_Move2");
    }
}
