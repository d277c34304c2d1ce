/*
 * Base class for pets that fire on a timer. Awake creates the bullet launcher, the bullet data
 * holders and the animated sprite reference, and finds the "Anchor" object. SettingBulletData
 * fills in damage, speed and firing interval. Update then calls the subclass's SingleShoot each
 * time the elapsed time passes that interval. SetPosition puts the pet under Anchor at the
 * target's position plus an offset, and passes the same target to a ChaseMoveType if one is
 * attached.
 */
using UnityEngine;

public abstract class Pet : MonoBehaviour 
{
    public      BaseBullet                  bulletPref;
    protected   BulletLauncherPerType       bulletLauncher;
    protected   BulletInfo                  bulletInfo;
    protected   BulletSettingData           bulletSettingData;    
    tk2dAnimatedSprite                      animatedSprite;

    protected    GameObject                  td2dCameraAnchor;
	public		 Vector3					distanceWithTarget;

    private     float                       fElapsedTimeSinceShoot = 0.0f;

    // Use this for initialization
    protected void Awake()
    {
        bulletLauncher = new BulletLauncherPerType();
        td2dCameraAnchor = GameObject.Find("Anchor");
        animatedSprite = this.GetComponent<tk2dAnimatedSprite>();

        bulletInfo = new BulletInfo();
        bulletSettingData = new BulletSettingData();
    }
    
	// Update is called once per frame
	protected void Update () 
	{
        if( bulletSettingData == null )
        {
            return;
        }

        fElapsedTimeSinceShoot += Time.deltaTime;
        // The comparison is strict and the timer resets to zero rather than subtracting the
        // interval. With a 0.2 interval at 60 fps, a shot fires about every 12 or 13 frames, and
        // any overshoot is lost. Before SettingBulletData runs, the interval is whatever
        // BulletSettingData holds by default.
        if( fElapsedTimeSinceShoot > bulletSettingData.fTimePerShoot )
        {            
            SingleShoot();
            fElapsedTimeSinceShoot = 0.0f;
        }
	}

    protected abstract void SingleShoot();

    public void SetPosition(Transform targetTrans, Vector3 distanceWithTargetPosition)
    {
        if( targetTrans == null )
        {
            return;
        }

		Vector3 targetPosition = targetTrans.localPosition;
		distanceWithTarget = distanceWithTargetPosition;
		targetPosition += distanceWithTarget;

		// The pet is reparented before localPosition is set. This way the target's local
		// coordinates plus the offset are applied in Anchor's space.
		transform.parent = td2dCameraAnchor.transform;
		transform.localPosition = targetPosition;

        ChaseMoveType ct = GetComponent<ChaseMoveType>();
        if( ct != null)
        {
            ct.SetTarget(targetTrans, distanceWithTarget);
        }
    }

	public void	SettingBulletData(string bulletName, float fDamage, float fTimePerShoot, float fPiexelSpeed)
	{
		bulletInfo.fDamage = fDamage;
		bulletInfo.level = 1;

		bulletSettingData.bulletName = bulletName;
		bulletSettingData.fBulletPixelSpeed = fPiexelSpeed;
		bulletSettingData.fTimePerShoot = fTimePerShoot;
		bulletSettingData.parentTransform =  td2dCameraAnchor.transform;
    }

    public void SettingPetAnimationSprite(string name)
    {
        if( name == null )
        {
            return;
        }

        animatedSprite.Play(name);
    }
}
