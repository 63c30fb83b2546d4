/*
 * Runs a bouncing ball that splits when hit. Arrows, birds and Rain particles call Attacked, which
 * advances the puncture step. Until the last step, a hit shrinks the ball and clones it into two
 * halves pushed apart; at the last step it destroys the ball and reports it to the game. Each
 * frame Update freezes the ball while the pause item is active, caps its speed by a step-dependent
 * limit, and sets its facing and material from its velocity. Combos are counted through the game's
 * ComboSystem, with AirComboBallIndex and bBounce separating consecutive air hits from hits after
 * a bounce.
 */
using UnityEngine;

public class BallScript : MonoBehaviour
{
	/// <summary>
	/// Countdown in frames: Update decrements it, so after a hit resets it to 2 the ball ignores
	/// hits until it reaches 0 two Updates later.
	/// </summary>
	int iPuntureInvincible = 2;
	public float	fMaxValocityValue = 1;
    public int iMaxPuntureStep = 0;
    public int iCurrentPuntureStep = 0;
    /// <summary>
    /// Ball scale per puncture step, indexed by iCurrentPuntureStep, so it needs at least
    /// iMaxPuntureStep entries.
    /// </summary>
    public float[] StepSizes = {2.5f, 1.8f, 1.0f, 0.5f};
    private bool bInvincible = false;
	public Transform BoundEffect;
	public AudioClip audio_Bounce;
	public AudioClip audio_Crack;
    public AudioClip audio_Distinguish;
    public AudioClip audio_Longburn;
    public Material[] changeMaterial;
    private int iUseMaterialIndex = 0;
	public Transform[] DivideEffect;
    /// <summary>
    /// Snapshot taken on the first paused frame and restored when the pause ends.
    /// </summary>
    private Vector3 saveBallVelocity;
    private Vector3 saveBallPosition;
    private bool bBallStop = false;
    private GameMainScript gMain;
    private bool bBounce = false;
	public int BallIndex = 0;
	
	private Item_Drop_Script ItemDropScript;

	// Use this for initialization
	void Start ()
	{
        rigidbody.maxAngularVelocity = 1000;
        rigidbody.angularDrag = 0;

		iPuntureInvincible = 2;
		transform.localScale = new Vector3(StepSizes[iCurrentPuntureStep], StepSizes[iCurrentPuntureStep], StepSizes[iCurrentPuntureStep]);
        gMain = GlobalGameData.instance.gGameMain;
        ItemDropScript = GetComponent<Item_Drop_Script>();

        saveBallVelocity = Vector3.zero;
        saveBallPosition = Vector3.zero;
        bBallStop = false;
        bBounce = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (gMain.bGameOver)
        {
            rigidbody.Sleep();
        }
        iPuntureInvincible--;
        if (iPuntureInvincible <= 0)
        {
            bInvincible = false;
        }
        else
        {
            bInvincible = true;
        }

        if (gMain.IsGetPauseItem())
        {
            // The first paused frame stores velocity and position; later paused frames pin the
            // ball to the stored position.
            if (bBallStop == false)
            {
                bBallStop = true;
                saveBallVelocity = rigidbody.velocity;
                saveBallPosition = transform.position;
            }
            else
            {
                transform.position = saveBallPosition;
            }
        }
        else
        {
            if (bBallStop == true)
            {
                bBallStop = false;
                rigidbody.velocity = saveBallVelocity;
                transform.position = saveBallPosition;
            }
        }

        // Caps speed every frame, so forces and bounces cannot push the ball past its current
        // step's limit.
        float fCurStepMaxVelocity = GetCurStepMaxVelocity();
        if (rigidbody.velocity.magnitude > fCurStepMaxVelocity)
        {
            rigidbody.velocity = rigidbody.velocity.normalized * fCurStepMaxVelocity;
        }

        if (rigidbody.velocity.x < 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else if (rigidbody.velocity.x > 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        // Material 1 is used while falling and material 0 while rising; it is reassigned only when
        // the index changes.
        if (rigidbody.velocity.y < 0 && iUseMaterialIndex != 1)
        {
            iUseMaterialIndex = 1;
            Renderer r = GetComponentInChildren<Renderer>();
            r.material = changeMaterial[iUseMaterialIndex];
        }
        else if (rigidbody.velocity.y > 0 && iUseMaterialIndex != 0)
        {
            iUseMaterialIndex = 0;
            Renderer r = GetComponentInChildren<Renderer>();
            r.material = changeMaterial[iUseMaterialIndex];
        }
	}

    private float GetCurStepMaxVelocity()
    {
        // Refreshes the ball's ConstantForce from the game on every call, so the force follows
        // gMain.GetBallSpeedForce.
        GetComponent<ConstantForce>().force = gMain.GetBallSpeedForce();
        Vector3 vForce = GetComponent<ConstantForce>().force;
        // Example: with iMaxPuntureStep 4 and step 1, percent is 0.75; with force magnitude 10 and
        // fMaxValocityValue 1 the limit is 5 + 5 * 0.75 = 8.75. At step 0 it is 10, so smaller
        // balls move slower.
        float percent = (float)(this.iMaxPuntureStep - this.iCurrentPuntureStep) / this.iMaxPuntureStep;
        
        return vForce.magnitude * 0.5f + vForce.magnitude * 0.5f * percent * fMaxValocityValue;
    }
    
	void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Arrow")
        {
            // Untagging the arrow makes later handlers that check for the Arrow tag ignore it.
            col.gameObject.tag = "Untagged";
            Attacked();
        }
        else if (col.gameObject.tag == "Bird")
        {
			Attacked();
        }
    }

    public void Attacked()
    {
		if(bInvincible == true)
			return;
		
		bInvincible = true;
		iPuntureInvincible = 2;
		
		bool bInComboRange = false;
		

        // The step is raised first, so iCurrentPuntureStep - 1 below is the step the ball had when
        // it was hit.
        iCurrentPuntureStep++;
        
        // An air combo continues only if the ball has not bounced since its last hit and it is the
        // ball hit most recently.
        if(bBounce == false && gMain.GetComboSystem().AirComboBallIndex == this.BallIndex)
        {
            bInComboRange = true;
            gMain.GetComboSystem().AddAirCombo(this.transform.position, this.iCurrentPuntureStep - 1);
        }
        else
        {
            gMain.GetComboSystem().ResetAirCombo();
        }

        if (bInComboRange)
        {
            gMain.GetComboSystem().AddHitCombo();
        }
        else
        {
            gMain.GetComboSystem().AddHitCombo(this.transform.position, this.iCurrentPuntureStep - 1);
        }
        
        gMain.GetComboSystem().AirComboBallIndex = this.BallIndex;
        
		// DivideEffect is indexed by the pre-hit step, so it needs iMaxPuntureStep entries.
		Instantiate(DivideEffect[iCurrentPuntureStep - 1], transform.position, Quaternion.identity);
        if (iCurrentPuntureStep >= iMaxPuntureStep)
        {
            Destroy(gameObject);

            gMain.punctureBall();
            AudioSource.PlayClipAtPoint(audio_Distinguish, transform.position);
        }
        else
        {
            // This ball shrinks, shifts 0.1 to the right and is pushed up and right; the clone
            // below is made from the shrunk ball, shifted 0.2 left of it and pushed up and left.
            transform.localScale = new Vector3(StepSizes[iCurrentPuntureStep], StepSizes[iCurrentPuntureStep], StepSizes[iCurrentPuntureStep]);
            transform.position = new Vector3(transform.position.x + 0.1f, transform.position.y, transform.position.z);
            rigidbody.velocity = Vector3.zero;
            rigidbody.AddForce(new Vector3(120, 100, 0));

            BallScript newBall = Instantiate(GetComponent<BallScript>(), transform.position, transform.rotation) as BallScript;
            newBall.transform.position = new Vector3(newBall.transform.position.x - 0.1f, newBall.transform.position.y, newBall.transform.position.z);
            newBall.rigidbody.velocity = Vector3.zero;
            newBall.rigidbody.AddForce(new Vector3(-120, 100, 0));
            
            gMain.generateBall();

			if(ItemDropScript)
			{
				ItemDropScript.GenerateItem();
			}

            AudioSource.PlayClipAtPoint(audio_Crack, transform.position);
        }
        
        // Cleared after every hit, so the next hit before any bounce can extend the air combo.
        bBounce = false;
    }
    
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "bWall")
        {
            // Hitting bWall raises the speed back up to the step's limit, so the ball keeps
            // bouncing at full height.
            if (rigidbody.velocity.magnitude < GetCurStepMaxVelocity())
            {
                rigidbody.velocity = rigidbody.velocity.normalized * GetCurStepMaxVelocity();
            }
        }
        
        // The bounce effect shows only for the two largest steps and never on uWall.
        if (iCurrentPuntureStep < 2 && col.gameObject.name != "uWall")
        {
            Instantiate(BoundEffect, col.contacts[0].point, Quaternion.identity);
        }
        AudioSource.PlayClipAtPoint(audio_Bounce, transform.position);
        bBounce = true;
    }

    void OnParticleCollision(GameObject col)
    {
        if (col.tag == "Rain")
        {
			Attacked();
        }
    }
}
