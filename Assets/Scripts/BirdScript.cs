/*
 * Runs a bird enemy that starts from a random side of the screen. It dies when it touches a ball,
 * which it damages, or when an arrow hits it, which adds a hit combo and may drop an item. A dead
 * bird falls and is destroyed after five seconds, or earlier when it leaves the camera's view.
 */
using UnityEngine;

public class BirdScript : MonoBehaviour
{
    private bool bDie = false;
    private float fDieTime = 0.0f;
    private GameMainScript gMain;
    private int iDir = 1;

    void Start()
    {
        DecisionNewDirection();
        gMain = GlobalGameData.instance.gGameMain;
    }

    // Update is called once per frame
    void Update()
    {
        if (bDie)
        {
            fDieTime += Time.deltaTime;
            if (fDieTime > 5)
            {
                Destroy(gameObject);
            }
            // Sound is stopped on every frame while dying.
            audio.Stop();
        }

        if(gMain.IsGetPauseItem() && bDie == false)
        {
            // While the pause item is active a living bird's rigidbody is put to sleep each frame.
            rigidbody.Sleep();
        }
    }

    void AddWigsFlapForce()
    {
        rigidbody.AddForce(transform.up * 1.7f);
        rigidbody.AddForce(transform.right * -2);
    }

	void OnTriggerStay(Collider obj)
	{
		if(bDie)
			return;
		
		if(obj.tag == "Windy")
		{
			// Inside a Windy zone the flap animation plays three times faster.
			animation["Bird_Fly"].speed = 3;
		}
		else
		{
			animation["Bird_Fly"].speed = 1;
		}
	}

    void OnTriggerEnter(Collider col)
    {
        if (bDie)
            return;
        
        if (col.tag == "Ball")
        {
            col.gameObject.GetComponent<BallScript>().Attacked();
            Die();
        }
        if (col.tag == "Arrow")
        {
            gMain.GetComboSystem().AddHitCombo();
			Item_Drop_Script itemDrop = GetComponent<Item_Drop_Script>();
            if (itemDrop)
            {
                itemDrop.GenerateItem();
            }
            Die();
        }
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    void DecisionNewDirection()
    {
        // The int Random.Range excludes its upper bound, giving 0 or 1, so iDir is 1 (start at x =
        // -6, yaw 180) or -1 (start at x = 6, yaw 0).
        int iLeftOrRight = Random.Range(0, 2);
        iDir = (1 + -2 * iLeftOrRight);
        if (iDir == 1)
        {
            transform.position = new Vector3(-6, transform.position.y, transform.position.z);
        }
        else
        {
			transform.position = new Vector3(6, transform.position.y, transform.position.z);
        }
        rigidbody.velocity = Vector3.zero;

		if(iDir > 0)
			transform.rotation = Quaternion.Euler(0, 180, 0);
		else
			transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    void Die()
    {
        // Untagging the bird stops BallScript treating it as a Bird, and disabling its collider
        // ends all further triggers.
        gameObject.tag = "Untagged";
        animation.Play("Bird_Die");

        rigidbody.velocity = Vector3.zero;
        rigidbody.AddForce(new Vector3(0, -100, 0));
        bDie = true;
        collider.enabled = false;
    }
}
