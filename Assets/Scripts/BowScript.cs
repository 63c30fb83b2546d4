/*
 * Runs the player's bow: FireArrow dispatches on the current fire type. Pole types (basic, double,
 * ice) spawn one pole at a time up to iMaxHaveWaterPole, and each pole calls DelWaterPole when it
 * vanishes to free its slot. Single and multi shots spawn arrows through the private FireArrow
 * overload, and automatic fire arms a burst that Update releases shot by shot. ChangeWeapon
 * switches type; the other weapons last fSpecialWeaponTime seconds before Update reverts to the
 * saved pole weapon. OnGUI draws the current weapon's icon, and LeftMove/RightMove slide the bow
 * within the screen.
 */
using UnityEngine;
using System.Collections;

public class BowScript : MonoBehaviour
{
    /// <summary>
    /// Values are cast to int to index WeaponIcons and to pass to Arrow.SetArrowData, so their
    /// order matters.
    /// </summary>
    public enum E_FireArrowType
    {
        E_BasicShot = 0,
        E_DoubleShot = 1,
		E_IcePost = 2,
        E_SingleShot = 3,
        E_MultiShot = 4,
        E_Automatic = 5
    };

    public int iMaxShootForce = 500;
    public float fMoveSpeed = 5.0f;
    public Transform FirePoint;
	public Transform WaterPoleFirePoint;
    public GameObject WaterPole;
    public GameObject Arrow;
    public Transform waterFireEffect;
    public GameObject IcePost;
    /// <summary>
    /// Becomes 2 for DoubleShot and 1 for every other type in ChangeWeapon.
    /// </summary>
    public int iMaxHaveWaterPole = 1;
    public Texture2D[] WeaponIcons;

    public int iAutomaticBulletNum = 10;
    private int iRemainBulletNum = 0;
    /// <summary>
    /// Seconds between automatic shots; with 10 bullets a burst lasts about one second.
    /// </summary>
    private float fAutomaticFireDelay = 0.1f;
    private float fCurrentAutomaticFireDelay;
    private bool bAutomaticFire;
    private float fFireForce = 0;

    private float fSpecialWeaponTime = 10;
    private float fCurSpecialWeaponTime = 0;

    private E_FireArrowType ArrowFireType = E_FireArrowType.E_BasicShot;
    /// <summary>
    /// The pole weapon to return to when a timed weapon expires.
    /// </summary>
    private E_FireArrowType SaveArrowType = E_FireArrowType.E_BasicShot;
	public int iCurHaveWaterPole = 0;
    private ArrayList MyWeapon;
	
	public Vector3 WeaponIconPos;

    private Vector3 fireRot = new Vector3();
    // Use this for initialization
	void Start ()
    {
		iCurHaveWaterPole = 0;
		iMaxHaveWaterPole = 1;
		
		float fAspect4_3 = 1.3333334f;
		float fAspect3_2 = 1.5f;
		// Exact float comparison: only aspects exactly 4:3 or 3:2 get their own icon height, and
		// all others use y 80.
		if(Camera.mainCamera.aspect == fAspect4_3)
			WeaponIconPos = new Vector3(10, 120, 0);
		else if(Camera.mainCamera.aspect == fAspect3_2)
			WeaponIconPos = new Vector3(10, 105, 0);
		else
			WeaponIconPos = new Vector3(10, 80, 0);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (bAutomaticFire)
        {
            UpdateAutomaticFireArrow();
        }

        if (fCurSpecialWeaponTime > 0)
        {
            fCurSpecialWeaponTime -= Time.deltaTime;

            if (fCurSpecialWeaponTime <= 0)
            {
                ChangeWeapon(SaveArrowType);
            }
        }
        SelectFireType();
	}

    void OnGUI()
    {
        // GUI is drawn in an 800x480 virtual layout scaled to the screen; the matrix is reset
        // afterwards.
        GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 800.0f, Screen.height / 480.0f, 1.0f));        
		
		// WeaponIcons needs one entry per fire type, six in all.
		Texture2D weaponIcon = WeaponIcons[(int)ArrowFireType];
        GUI.DrawTexture(new Rect(WeaponIconPos.x, WeaponIconPos.y, weaponIcon.width, weaponIcon.height), weaponIcon);

        GUI.matrix = Matrix4x4.identity;
    }
	
	public void FireArrow(float fForceRate)
	{
        if (bAutomaticFire)
            return;

        switch (ArrowFireType)
        {
            case E_FireArrowType.E_BasicShot:
            case E_FireArrowType.E_DoubleShot:
			case E_FireArrowType.E_IcePost:
                FireArrowBasicType(fForceRate, ArrowFireType);
                break;
            case E_FireArrowType.E_SingleShot:
                FireArrowSingleType(fForceRate);
                break;
            case E_FireArrowType.E_MultiShot:
                FireArrowMultiType(fForceRate);
                break;
            case E_FireArrowType.E_Automatic:
                FireArrowAutomaticType(fForceRate);
                break;
            default:
                break;
        }
	}

    /// <summary>
    /// The arrow spawns at FirePoint turned by rot, and pos only places the fire effect; force is
    /// rate * iMaxShootForce along the arrow's up axis, e.g. 0.5 * 500 = 250.
    /// </summary>
    void FireArrow(float fForceRate, Vector3 pos, Vector3 rot, E_FireArrowType _ArrowType)
    {
        GameObject objArrow = Instantiate(Arrow) as GameObject;
        objArrow.transform.position = FirePoint.position;
        objArrow.transform.rotation = FirePoint.rotation;
        objArrow.transform.Rotate(rot.x, rot.y, rot.z);

        objArrow.rigidbody.AddForce(objArrow.transform.up * fForceRate * iMaxShootForce);
        
        Arrow scriptArrow = objArrow.GetComponent<Arrow>();
        scriptArrow.fDamageRate = fForceRate;
        scriptArrow.SetArrowData(this, (int)_ArrowType);
        Instantiate(waterFireEffect, pos, Quaternion.identity);
    }

    void FireArrowBasicType(float fForce, E_FireArrowType _ArrowType)
    {
		// No pole spawns while the cap is reached; DelWaterPole frees a slot.
		if(iCurHaveWaterPole >= iMaxHaveWaterPole)
			return;

		GameObject source_ = WaterPole;
		if(_ArrowType == E_FireArrowType.E_IcePost)
		{
			source_ = IcePost;
		}
        GameObject objArrow = Instantiate(source_) as GameObject;
        objArrow.transform.position = WaterPoleFirePoint.position;
        objArrow.transform.rotation = WaterPoleFirePoint.rotation;
        
        Arrow scriptArrow = objArrow.GetComponent<Arrow>();
        scriptArrow.fDamageRate = fForce;
        scriptArrow.SetArrowData(this, (int)_ArrowType);
        Instantiate(waterFireEffect, FirePoint.position, Quaternion.identity);
        iCurHaveWaterPole++;
    }

    void FireArrowSingleType(float fForce)
    {
        FireArrow(fForce, FirePoint.position, Vector3.zero, E_FireArrowType.E_SingleShot);
    }

    void FireArrowMultiType(float fForce)
    {
        for (int i = 0; i < 3; i++)
        {
            fireRot = Vector3.zero;
            // i = 0, 1, 2 gives z rotations of -10, 0 and +10 degrees: a three-arrow fan.
            fireRot.z = (i - 1) * 10;
            FireArrow(fForce, FirePoint.position, fireRot, E_FireArrowType.E_MultiShot);
        }
    }

    /// <summary>
    /// Only arms the burst; the shots come from UpdateAutomaticFireArrow, which uses the stored
    /// force.
    /// </summary>
    void FireArrowAutomaticType(float fForce)
    {
        bAutomaticFire = true;
        fFireForce = fForce;
        iRemainBulletNum = iAutomaticBulletNum;
        fCurrentAutomaticFireDelay = 0;
    }

    void UpdateAutomaticFireArrow()
    {
        fCurrentAutomaticFireDelay += Time.deltaTime;
        // At most one shot per frame; the delay resets to 0 instead of carrying over any
        // remainder.
        if (fCurrentAutomaticFireDelay > fAutomaticFireDelay)
        {
            fCurrentAutomaticFireDelay = 0;
            FireArrowSingleType(fFireForce);
            iRemainBulletNum--;

            if (iRemainBulletNum <= 0)
            {
                bAutomaticFire = false;
            }
        }
    }

    void SelectFireType()
    {
    }

    public void ChangeWeapon(E_FireArrowType _type)
    {
        if (_type == E_FireArrowType.E_DoubleShot)
        {
            iMaxHaveWaterPole = 2;
        }
        else
        {
            iMaxHaveWaterPole = 1;
        }

		// Pole weapons cancel any running timer; every other type restarts it at the full
		// duration.
		if(_type == E_FireArrowType.E_BasicShot || _type == E_FireArrowType.E_DoubleShot || _type == E_FireArrowType.E_IcePost)
			fCurSpecialWeaponTime = 0;
		else
		{
			fCurSpecialWeaponTime = fSpecialWeaponTime;
	        // Saving only when leaving a pole weapon lets timed weapons chain: Basic then Multi
	        // then Automatic still reverts to Basic.
	        if (ArrowFireType == E_FireArrowType.E_BasicShot || ArrowFireType == E_FireArrowType.E_DoubleShot || ArrowFireType == E_FireArrowType.E_IcePost)
	        {
	            SaveArrowType = ArrowFireType;
	        }    
		}
		
        ArrowFireType = _type;
    }

    public void LeftMove()
    {
		// Stops once the bow's screen x is below 0, so the last step may put it slightly off
		// screen.
		if(Camera.mainCamera.WorldToScreenPoint(transform.position).x < 0)
            return;

        float speed = fMoveSpeed * Time.deltaTime * -1.0f;
        transform.position = new Vector3(speed + transform.position.x, transform.position.y, transform.position.z);

        print("LeftMove");

    }

    public void RightMove()
    {
        print(Camera.mainCamera.WorldToScreenPoint(transform.position).x + " , " + Screen.width);
        if (Camera.mainCamera.WorldToScreenPoint(transform.position).x > Screen.width)
            return;

        float speed = fMoveSpeed * Time.deltaTime;
        transform.position = new Vector3(speed + transform.position.x, transform.position.y, transform.position.z);
        print("RightMove");
    }

    public void DelWaterPole()
    {
        iCurHaveWaterPole--;
        // Clamped so extra pole removals cannot push the count below zero.
        if (iCurHaveWaterPole < 0)
            iCurHaveWaterPole = 0;
    }

    public bool isAbleFire()
    {
        // Uses the same conditions as FireArrow and FireArrowBasicType, so a true result means a
        // shot will spawn.
        if (bAutomaticFire)
            return false;

        if (ArrowFireType == E_FireArrowType.E_BasicShot || ArrowFireType == E_FireArrowType.E_DoubleShot || ArrowFireType == E_FireArrowType.E_IcePost)
        {
            if (iCurHaveWaterPole >= iMaxHaveWaterPole)
                return false;
        }
        return true;
    }

}
