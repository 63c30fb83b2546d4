/*
 * Drives one bow projectile, whose behaviour depends on the fire type the bow passes to
 * SetArrowData right after spawning it. The three behaviours are a water pole, an ice pole or a
 * plain bullet, and pole kinds also spawn a disappear-effect object. When the projectile enters a
 * trigger, a pole plays its disappear animation and calls the bow's DelWaterPole to free a pole
 * slot. An ice pole that hits a Block or Wall stays in place instead, and Update counts down its
 * lifetime before removing it.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public enum EArrowType
    {
        AT_WATER_POLE,
        AT_ICE_POLE,
        AT_BULLET
    };

    /// <summary>
    /// Scaled by fDamageRate in GetDamage; the bow sets fDamageRate to the shot's force rate.
    /// </summary>
    public int iMaxDamage = 40;
    public float fDamageRate;
	public float fIcePoleLifeTime = 2.0f;
	/// <summary>
	/// Stays 0 until an ice pole sticks to a Block or Wall, so Update's countdown only runs for
	/// stuck ice poles.
	/// </summary>
	private float fCurIcePoleLifeTime;
	public AudioClip audio_strike;
    public GameObject waterPoleDisappearEffect;
    /// <summary>
    /// Created in SetArrowData for pole types only; bullets leave it null, and the Delete methods
    /// are reached only for pole types.
    /// </summary>
    private GameObject WaterpoleDisIns;
    public GameObject Strike_Effect;
    private EArrowType ArrowType = EArrowType.AT_WATER_POLE;
    private BowScript pBow;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (ArrowType == EArrowType.AT_ICE_POLE)//冰柱
        {
			if(fCurIcePoleLifeTime > 0)
			{
				// With fIcePoleLifeTime 2.0 the pole is removed on the first frame the remaining
				// time drops below zero, about two seconds after sticking.
				fCurIcePoleLifeTime -= Time.deltaTime;
				if(fCurIcePoleLifeTime < 0)
				{
					DeleteIcePole();
					Destroy(gameObject);
				}
			}
        }
	}

    /// <summary>
    /// Any physical collision destroys the projectile with no effect, sound or bow call.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        print("col " + col.gameObject.name);
        Destroy(gameObject);
    }

    public int GetDamage()
    {
        // The cast truncates: 40 * 0.75 gives 30, and 40 * 0.33 = 13.2 gives 13.
        return (int)(iMaxDamage * fDamageRate);
    }

    void OnTriggerEnter(Collider col)
    {
        // Windy triggers are ignored, so the projectile passes through wind zones untouched.
        if (col.tag == "Windy")
        {
            return;
        }
        // Hitting anything that is not a target breaks the hit combo.
        if (col.tag != "Ball" && col.tag != "Bird" && col.tag != "Dog")
        {
            GameMainScript gMain = GlobalGameData.instance.gGameMain;
            gMain.GetComboSystem().ResetHitCombo();
        }

        // A water pole also continues to the else branch below, so it spawns the strike effect and
        // is destroyed like a bullet.
        if (ArrowType == EArrowType.AT_WATER_POLE)
        {
            DeleteWaterPole();
        }
        if (ArrowType == EArrowType.AT_ICE_POLE)//冰柱
        {
            // A stuck ice pole returns early, skipping the sound and the destroy; Update removes
            // it when its lifetime runs out.
            if (col.tag == "Block" || col.tag == "Wall")
            {
                animation.Play("W_fixedpost_stop");
                fCurIcePoleLifeTime = fIcePoleLifeTime;
                Animation anim = WaterpoleDisIns.GetComponentInChildren<Animation>();
                if (anim)
                {
                    anim.Stop();
                }
                return;
            }
            else
            {
                DeleteIcePole();
            }
        }
        else
        {
            Instantiate(Strike_Effect, transform.position, Quaternion.identity);
        }
        AudioSource.PlayClipAtPoint(audio_strike, transform.position);
        Destroy(gameObject);
    }

    private void DeleteWaterPole()
    {
        Animation anim = WaterpoleDisIns.GetComponentInChildren<Animation>();
        // The clip plays only if an Animation exists and contains it, but the bow's pole count is
        // released in every case.
        if (anim && anim["W_post_disappear2"] != null)
        {
            anim.Play("W_post_disappear2");
        }
        pBow.DelWaterPole();
    }
	
	private void DeleteIcePole()
	{
		Animation anim = WaterpoleDisIns.GetComponentInChildren<Animation>();
		if (anim && anim["W_fixedpost_disappear"] != null)
        {
            anim.Play("W_fixedpost_disappear");
        }
		pBow.DelWaterPole();
	}

    public void SetArrowData(BowScript bow, int type) 
    {
        pBow = bow;
        // type is the int value of BowScript.E_FireArrowType; a value outside that enum keeps the
        // default AT_WATER_POLE.
        BowScript.E_FireArrowType fireType = (BowScript.E_FireArrowType)type;
        switch (fireType)
        {
            case BowScript.E_FireArrowType.E_BasicShot:
            case BowScript.E_FireArrowType.E_DoubleShot:
                ArrowType = EArrowType.AT_WATER_POLE;
                break;
            case BowScript.E_FireArrowType.E_IcePost:
                ArrowType = EArrowType.AT_ICE_POLE;
                break;
            case BowScript.E_FireArrowType.E_SingleShot:
            case BowScript.E_FireArrowType.E_MultiShot:
            case BowScript.E_FireArrowType.E_Automatic:
                ArrowType = EArrowType.AT_BULLET;
                break;
            default:
                break;
        }

        if (ArrowType != EArrowType.AT_BULLET)
        {
            WaterpoleDisIns = Instantiate(waterPoleDisappearEffect, transform.position, Quaternion.identity) as GameObject;
        }
    }
}
