using UnityEngine;

/// <summary>
/// Every shot leaves from the child object named "FireSpawn" instead of the pet's own origin.
/// </summary>
public class PetExplosion : Pet 
{
    Transform   fireSpawnTrans  =   null;

	// Use this for initialization
    private void Awake()
    {
        base.Awake();
        // This looks up the direct child named "FireSpawn"; if it is missing, SingleShoot will
        // fail.
        fireSpawnTrans   =   transform.Find("FireSpawn");
    }

	// Update is called once per frame
	private void Update () 
    {
        //    UpdateŔ˛...
        base.Update();

	}

    protected override void SingleShoot()
    {
        //  Éť Ś FireSpawnŔ˛ ŮŐ.
        bulletSettingData.firePosition  =   fireSpawnTrans.position;

        //  ĽŘŠ.
        bulletLauncher.UseBullet(bulletPref, bulletInfo, bulletSettingData);
    }
}
