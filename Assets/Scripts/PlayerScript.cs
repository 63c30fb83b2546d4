/*
 * Controls the player character by moving a separate MoveController transform, playing named clips
 * on a child Animation, and tracking health, stiffness, invincibility and a shield. Update runs
 * every frame: it counts down the stiffness and invincibility timers, advances the attack timer,
 * and caches bMoveAble and bAttackAble. The public input methods read those cached flags rather
 * than checking the state again. Trigger contacts tagged "Ball" or "Dog" use up the shield or stun
 * the player. "Ladder" triggers allow vertical movement. When the TimerScript reports a timeout,
 * the player dies exactly once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {

    /// <summary>
    /// Each value is a key into dicAniName, which Start fills with the clip names.
    /// </summary>
    private enum E_FiremanAni
    {
        E_Fireman_Idle = 0,
        E_Fireman_Fire,
        E_Fireman_Move_L,
        E_Fireman_Move_L2,
        E_Fireman_Move_R,
        E_Fireman_Move_R2,
        E_Fireman_Attacked,
        E_Fireman_Die,

    };
    /// <summary>
    /// Starts at iMaxHealth and drops by 30 on each unshielded "Ball" hit.
    /// </summary>
    private int iCurrentHealth;
    public float fMoveSpeed = 3.0f;
    public float fAttackSpeed = 0.5f;
    public int iMaxHealth = 100;
    /// <summary>
    /// Seconds since the last shot. FireWeapon resets it and Update raises it. With the defaults, a
    /// shot blocks movement for 0.1 s and the next shot for 0.5 s.
    /// </summary>
    private float fCurrentAtkTime;
    private bool bMoveAble = true;
    private bool bAttackAble;
    private bool bDie = false;
    private float fAttackAfterDelay = 0.1f;
    private float fBallStiffTime = 0.2f;
    private float fDogStiffTime = 2.0f;
    private bool bStiff = false;
    private bool bFiring = false;
    private float fCurrentStiffTime;
    private float currentInvincibleTime;
    /// <summary>
    /// Seconds of invincibility, copied into currentInvincibleTime on a hit or shield break.
    /// </summary>
    private float fInvincibleTime = 2.0f;
    private bool bInvincible = false;
    private float fBlinkTime;
    private bool bInvicibleBlink = true;
    private BowScript oWeapon;
    private Animation gAnimaion;

    public AudioClip audio_WaterFire;
    public AudioClip audio_Die;
    public Transform DeadParticle;
    public AudioClip audio_Shield;
    private GameMainScript gMain;

    public Transform MoveController;
    private bool bInLadder = false;
    public GameObject ShieldEffect;
    /// <summary>
    /// The ShieldEffect copy made in GetShieldItem, parented to the player.
    /// </summary>
    private GameObject Shield;
    private bool bHaveShield = false;

    private TimerScript gTimer;
    private Dictionary<E_FiremanAni, string> dicAniName;
    // Use this for initialization
    void Start()
    {
        // Start must run before Update or PlayAnimation, because they use the dictionary and the
        // references set here.
        iCurrentHealth = iMaxHealth;
        bDie = false;
        gAnimaion = GetComponentInChildren<Animation>();
        
        dicAniName = new Dictionary<E_FiremanAni, string>();
        dicAniName.Add(E_FiremanAni.E_Fireman_Idle, "fireman_idle");
        dicAniName.Add(E_FiremanAni.E_Fireman_Fire, "fireman_fire");
        dicAniName.Add(E_FiremanAni.E_Fireman_Move_L, "fireman_move_L");
        dicAniName.Add(E_FiremanAni.E_Fireman_Move_L2, "fireman_move_Lx2");
        dicAniName.Add(E_FiremanAni.E_Fireman_Move_R, "fireman_move_R");
        dicAniName.Add(E_FiremanAni.E_Fireman_Move_R2, "fireman_move_Rx2");
        dicAniName.Add(E_FiremanAni.E_Fireman_Attacked, "fireman_Attacked");
        dicAniName.Add(E_FiremanAni.E_Fireman_Die, "fireman_dead");

        gMain = GlobalGameData.instance.gGameMain;
        // Throws if no object named "Timer" exists in the scene, since GameObject.Find then
        // returns null.
        gTimer = GameObject.Find("Timer").GetComponent<TimerScript>();

        oWeapon = gameObject.GetComponentInChildren<BowScript>();

    }

    /// <summary>
    /// Idle is queued, so it starts only after the current clip ends and never cuts off a fire or
    /// hit clip. The other cases play at once. Values that have no case play nothing.
    /// </summary>
    void PlayAnimation(E_FiremanAni aniName)
    {
        switch (aniName)
        {
            case E_FiremanAni.E_Fireman_Idle:
                {
                    gAnimaion.Play(dicAniName[E_FiremanAni.E_Fireman_Idle], AnimationPlayMode.Queue);
                    break;
                }
            case E_FiremanAni.E_Fireman_Fire:
                {
                    gAnimaion.Play(dicAniName[E_FiremanAni.E_Fireman_Fire]);
                    break;
                }
            case E_FiremanAni.E_Fireman_Move_L:
                {
                    gAnimaion.Play(dicAniName[E_FiremanAni.E_Fireman_Move_L]);
                    break;
                }
            case E_FiremanAni.E_Fireman_Move_R:
                {
                    gAnimaion.Play(dicAniName[E_FiremanAni.E_Fireman_Move_R]);
                    break;
                }
            case E_FiremanAni.E_Fireman_Attacked:
                {
                    gAnimaion.Play(dicAniName[E_FiremanAni.E_Fireman_Attacked]);
                    break;
                }
            case E_FiremanAni.E_Fireman_Die:
                {
                    gAnimaion.Play(dicAniName[E_FiremanAni.E_Fireman_Die]);
                    break;
                }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Health is forced to 0 on every frame of a timeout, but bDie makes the death effects run
        // only once. Removing the SphereCollider stops any further trigger hits.
        if (gTimer.IsTimeOut())
        {
            iCurrentHealth = 0;
            if (!bDie)
            {
                bDie = true;
                PlayAnimation(E_FiremanAni.E_Fireman_Die);
                Instantiate(DeadParticle, gameObject.transform.position, Quaternion.identity);
                Destroy(GetComponent<SphereCollider>());
            }
        }
        
        
        // The timer is tested before it is decremented, so the flag clears one frame after it goes
        // negative. For example, the 0.2 s ball stun lasts about 13 frames at 60 fps.
        if (fCurrentStiffTime < 0)
        {
            bStiff = false;
        }
        fCurrentStiffTime -= Time.deltaTime;

        if (currentInvincibleTime < 0)
        {
            bInvincible = false;
        }
        currentInvincibleTime -= Time.deltaTime;

        // While the pause item is active, invincibility is set again every frame, whatever the
        // timer says.
        if (gMain.IsGetPauseItem())
        {
            bInvincible = true;
        }

        // The renderer toggles every 0.1 s while invincible. When invincibility ends, it is forced
        // back on so it can't stay hidden.
        if (bInvincible)
        {
            fBlinkTime -= Time.deltaTime;
            if (fBlinkTime < 0)
            {
                fBlinkTime = 0.1f;
                bInvicibleBlink = !bInvicibleBlink;
            }

            GetComponentInChildren<Renderer>().enabled = bInvicibleBlink;
        }
        else
        {
            GetComponentInChildren<Renderer>().enabled = true;
        }

        fCurrentAtkTime += Time.deltaTime;
        

        // These values are cached for the input methods. They use the state as of the most recent
        // Update.
        bFiring = gAnimaion.IsPlaying(dicAniName[E_FiremanAni.E_Fireman_Fire]);
        bMoveAble = isMoveAble();
        bAttackAble = isAttackAble();

    }

    /// <summary>
    /// Firing needs no stun, at least fAttackSpeed seconds since the last shot, and a living
    /// player.
    /// </summary>
    bool isAttackAble()
    {
        if (bStiff)
        {
            return false;
        }
        if (fCurrentAtkTime < fAttackSpeed)
        {
            return false;
        }
        if (bDie)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Movement is locked for fAttackAfterDelay seconds after each shot, as well as while stunned
    /// or dead.
    /// </summary>
    bool isMoveAble()
    {
        if (fCurrentAtkTime < fAttackAfterDelay)
        {
            return false;
        }
        if (bStiff)
        {
            return false;
        }
        if (bDie)
        {
            return false;
        }

        return true;
    }

    void OnTriggerEnter(Collider col)
    {
        // While invincible, all contacts are ignored, including ladders.
        if (bInvincible)
        {
            return;
        }
         if (col.gameObject.tag == "Ball" || col.gameObject.tag == "Dog" )
        {
            // A shield takes a "Ball" or "Dog" hit for no damage and grants fInvincibleTime
            // seconds of invincibility.
            if (bHaveShield)
            {
                bHaveShield = false;
              
                currentInvincibleTime = fInvincibleTime;
                bInvincible = true;
                Shield.animation.Play("Shield_disappear", AnimationPlayMode.Stop);
                return;
            }
        }
            if (col.gameObject.tag == "Ball")
            {

                // An unshielded "Ball" hit reports 10 to the timer, takes 30 health, stuns for 0.2
                // s and gives 2 s of invincibility.
                gTimer.PlayerAttacked(10);
                iCurrentHealth -= 30;
                fCurrentStiffTime = fBallStiffTime;
                bStiff = true;

                currentInvincibleTime = fInvincibleTime;
                bInvincible = true;
                AudioSource.PlayClipAtPoint(audio_Die, Vector3.zero);
                PlayAnimation(E_FiremanAni.E_Fireman_Attacked);
            }
            if (col.tag == "Dog")
            {


                // A "Dog" hit only stuns, for 2 s. It sets no invincibility, so it can stun again
                // later.
                fCurrentStiffTime = fDogStiffTime;
                bStiff = true;

                AudioSource.PlayClipAtPoint(audio_Die, Vector3.zero);
                PlayAnimation(E_FiremanAni.E_Fireman_Attacked);
            }
        }


    void OnTriggerStay(Collider col)
    {
        // Set on every stay frame, so the controller's rigidbody stays kinematic while on the
        // ladder. OnTriggerExit restores physics.
        if(col.tag == "Ladder")
        {
             MoveController.rigidbody.isKinematic = true;
             bInLadder = true;    
        }
    }

    void OnTriggerExit(Collider col)
    {
        if(col.tag == "Ladder")
        {
             MoveController.rigidbody.isKinematic = false;
             bInLadder = false;    
        }
    }


    public bool IsDie()
    {
        return bDie;
    }
    /// <summary>
    /// Takes both axes at once. Vertical input counts only on a ladder, and everything is zeroed
    /// while movement is locked.
    /// </summary>
    public void MoveInput(float fLR,float fUD)
    {
        float tempX = fLR;
        float tempY = fUD;
        if (!bMoveAble)
        {
            tempX = tempY = 0;
        }

        if (!bInLadder)
        {
            tempY = 0;
        }

        // With no effective input the player falls back to Stand, which keeps stun and fire clips
        // playing.
        if (tempX == 0 && tempY == 0)
        {
            Stand();
        }

        // The edge test uses the raw fLR, so input pushing off screen stops horizontal movement.
        // The test uses the controller's position before the move, so one frame's step may cross
        // the edge.
        if(fLR <0)
        {
           if( Camera.mainCamera.WorldToScreenPoint(MoveController.position).x<0)
            {
                tempX = 0;
            }
        }
        if (fLR > 0)
        {
            if (Camera.mainCamera.WorldToScreenPoint(MoveController.position).x >Screen.width)
            {
                tempX = 0;
            }
        }
       

        Vector3 vFrameMove = new Vector3(tempX,tempY,0);
        // Distance is speed × frame time × axis. For example, 3 × 0.02 × 1 moves 0.06 units.
        Vector3 vfmove = fMoveSpeed * Time.deltaTime * vFrameMove;
        MoveController.position += vfmove;
        // The player's own transform snaps to the controller after each move.
        transform.position = MoveController.position;
        // The clip follows the sign of the final tempX. Vertical-only movement leaves the current
        // clip playing.
        if (tempX < 0)
        {
            PlayAnimation(E_FiremanAni.E_Fireman_Move_L);
        }
        else if ( tempX > 0)
        {
            PlayAnimation(E_FiremanAni.E_Fireman_Move_R);
        }
        
        
        
    }

    /// <summary>
    /// Off a ladder it only calls Stand. Unlike MoveInput, it moves the MoveController but not this
    /// transform.
    /// </summary>
    public void UpMove(float fMoveScale)
    {
        if (!bInLadder)
        {
            Stand();
            return;
        }

        if (!bMoveAble)
        {
            return;
        }

        float dir = 1;
        float FinalMove = fMoveSpeed * Time.deltaTime * dir * fMoveScale;
        MoveController.position = new Vector3(MoveController.position.x, MoveController.position.y + FinalMove, MoveController.position.z);

        PlayAnimation(E_FiremanAni.E_Fireman_Idle);
    }

    public void DownMove(float fMoveScale)
    {
        if (!bInLadder)
        {
            Stand();
            return;
        }
        if (!bMoveAble)
        {
            return;
        }

        float dir = -1;
        float FinalMove = fMoveSpeed * Time.deltaTime * dir * fMoveScale;
        MoveController.position = new Vector3(MoveController.position.x, MoveController.position.y + FinalMove, MoveController.position.z);

        PlayAnimation(E_FiremanAni.E_Fireman_Idle);
    }

    /// <summary>
    /// The screen-edge check uses the position before moving, so the last step may pass slightly
    /// beyond the left edge.
    /// </summary>
    public void LeftMove(float fMoveScale)
    {
        if (!bMoveAble)
        {
            return;
        }

        //如果已经到屏幕最左端 ，无法移动
        if (Camera.mainCamera.WorldToScreenPoint(MoveController.position).x < 0)
        {
            return;
        }


        float dir = -1;
        float FinalMove = fMoveSpeed * Time.deltaTime * dir * fMoveScale;
        MoveController.position = new Vector3(FinalMove + MoveController.position.x, MoveController.position.y, MoveController.position.z);

        PlayAnimation(E_FiremanAni.E_Fireman_Move_L);
    }

    public void RightMove(float fMoveScale)
    {
        if (!bMoveAble)
        {
            return;
        }
        //如果已经到达最右端，无法移动
        if (Camera.mainCamera.WorldToScreenPoint(MoveController.position).x > Screen.width)
        {
            return;
        }

        float dir = 1;
        float FinalMove = fMoveSpeed * Time.deltaTime * dir * fMoveScale;
        MoveController.position = new Vector3(FinalMove + MoveController.position.x, MoveController.position.y, MoveController.position.z);

        PlayAnimation(E_FiremanAni.E_Fireman_Move_R);
    }

    /// <summary>
    /// bFiring is read again here instead of using Update's cached value, so idle never replaces a
    /// fire clip that has just started.
    /// </summary>
    public void Stand()
    {
        if (bStiff)
        {
            return;
        }

        bFiring = gAnimaion.IsPlaying(dicAniName[E_FiremanAni.E_Fireman_Fire]);

        if (bFiring)
        {
            return;
        }
        PlayAnimation(E_FiremanAni.E_Fireman_Idle);
    }

    public void FireWeapon(float fForceRate)
    {
        // Both the player's cooldown and the weapon's own check must pass.
        if (!bAttackAble)
        {
            return;
        }

        if (!oWeapon.isAbleFire())
        {
            return;
        }

        // The reset starts both the fire cooldown and the short movement lock.
        fCurrentAtkTime = 0f;
        oWeapon.FireArrow(fForceRate);
        PlayAnimation(E_FiremanAni.E_Fireman_Fire);
        AudioSource.PlayClipAtPoint(audio_WaterFire, Vector3.zero);
    }

    public void GetShieldItem()
    {
        // Collecting again while shielded replaces the effect object, so only one is shown.
        if (bHaveShield) Destroy(Shield);
        // The shield has no timer and lasts until a "Ball" or "Dog" hit uses it up.
        bHaveShield = true;
        // Parented so the effect follows the player.
        Shield = Instantiate(ShieldEffect, transform.position, Quaternion.identity) as GameObject;
        Shield.transform.parent = transform;
        
        AudioSource.PlayClipAtPoint(audio_Shield, Vector3.zero);
    }
}
