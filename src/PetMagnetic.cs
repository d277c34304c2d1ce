/*
 * Magnet pet variant. After the base Awake it caches the FireSpawn child, and each SingleShoot
 * moves the inherited bullet settings to that point before launching one bullet with the pet's
 * bullet info.
 */
using UnityEngine;

public class PetMagnetic : Pet 
{
    Transform   fireSpawnTrans  =   null;

    private void Awake()
    {
        base.Awake();
        fireSpawnTrans   =   transform.Find("FireSpawn");
    }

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
