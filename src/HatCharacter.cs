/*
 * A playable character that fires from two child spawn points in turn and builds its own damage
 * table of 35 bullet levels, with damage going from 10 at level 1 to 78 at level 35. Initialize
 * must run before any shot, because it finds both spawn transforms and resets the turn flag.
 * SingleShoot and DoubleShoot share isLeftTime, so the left/right turn carries over when the fire
 * mode changes. Both methods write the firing position into the inherited bulletSettingData. They
 * then pass it, with the bullet info for the level reported by serverWrapper, to
 * bulletLauncher.UseBullet.
 */
using UnityEngine;

public class HatCharacter : Character
{	
	private Transform leftFireSpawnTrans;
	private Transform rightFireSpawnTrans;
	/// <summary>
	/// True means the next shot comes from the left spawn point; each shot flips it.
	/// </summary>
	private bool isLeftTime;

	// Use this for initialization
	private void Start()
	{
		base.Start ();
	}
	
	// Update is called once per frame
	private void Update()
	{
		base.Update();
	}
	
	/// <summary>
	/// Fires one bullet from the current side, then hands the turn to the other side.
	/// </summary>
	protected override void SingleShoot ()
	{
		Transform fireSpawnTrans;
		// Starting from Initialize, the calls go left, right, left, and so on, because each branch
		// stores the opposite value.
		if(isLeftTime)
		{
			fireSpawnTrans = leftFireSpawnTrans;
			isLeftTime = false;
		}
		else
		{
			fireSpawnTrans = rightFireSpawnTrans;
			isLeftTime = true;
		}
		// The shared settings object is rewritten on every shot, so its position always reflects
		// the latest shot.
		bulletSettingData.firePosition = fireSpawnTrans.position;
		// The bullet level is read from serverWrapper on every shot, so an upgrade takes effect on
		// the next shot without reinitializing.
		bulletLauncher.UseBullet(bulletPref, bulletInfoContainer.GetBulletInfoByLevelIndex (serverWrapper.GetBulletLevel ()), bulletSettingData);
	}
	
	/// <summary>
	/// Fires a pair of bullets around the current side's spawn point and then flips the side, the
	/// same way SingleShoot does.
	/// </summary>
	protected override void DoubleShoot ()
	{
		Transform fireSpawnTrans;
		if(isLeftTime)
		{
			fireSpawnTrans = leftFireSpawnTrans;
			isLeftTime = false;
		}
		else
		{
			fireSpawnTrans = rightFireSpawnTrans;
			isLeftTime = true;
		}
		
		// A horizontal offset of 20 on either side: a spawn at x = 100 gives bullets at x = 120
		// and x = 80, each with the spawn's y and z.
		float fPosXDiff = 20f;
		bulletSettingData.firePosition = new Vector3(fireSpawnTrans.position.x + fPosXDiff, fireSpawnTrans.position.y, fireSpawnTrans.position.z);
		bulletLauncher.UseBullet(bulletPref, bulletInfoContainer.GetBulletInfoByLevelIndex (serverWrapper.GetBulletLevel ()), bulletSettingData);
		// The same settings object is overwritten between the two launches, keeping the first
		// bullet's y and z and changing only x.
		bulletSettingData.firePosition = new Vector3(fireSpawnTrans.position.x - fPosXDiff, fireSpawnTrans.position.y, fireSpawnTrans.position.z);
		bulletLauncher.UseBullet(bulletPref, bulletInfoContainer.GetBulletInfoByLevelIndex (serverWrapper.GetBulletLevel ()), bulletSettingData);
	}
	
	protected override void Initialize ()
	{
		// A new container is created on each call, so calling Initialize again replaces the table
		// rather than adding duplicate levels.
		InitializeBulletInfo ();
		
		// Transform.Find looks up children by name; if a child is missing it returns null, and the
		// first shot from that side then throws on .position.
		leftFireSpawnTrans = transform.Find("LeftFireSpawn");
		rightFireSpawnTrans = transform.Find("RightFireSpawn");
		// Resetting to true makes the first shot after Initialize always come from the left.
		isLeftTime = true;
	}
	
	/// <summary>
	/// Fills the container with levels 1 to 35, where damage = 8 + 2 × level (level 1 → 10, level
	/// 20 → 48, level 35 → 78). The 35 levels match the 35 that PlayerController reports as the
	/// maximum bullet level.
	/// </summary>
	private void InitializeBulletInfo()
	{
		bulletInfoContainer = new BulletInfoContainer();
		
		// One variable is reused, but a new BulletInfo is created before each block, so later
		// assignments never change entries that were already added.
		BulletInfo bulletInfo = null;
		bulletInfo = new BulletInfo();
		bulletInfo.level = 1;
		bulletInfo.fDamage = 10f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 2;
		bulletInfo.fDamage = 12f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 3;
		bulletInfo.fDamage = 14f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 4;
		bulletInfo.fDamage = 16f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 5;
		bulletInfo.fDamage = 18f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 6;
		bulletInfo.fDamage = 20f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 7;
		bulletInfo.fDamage = 22f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 8;
		bulletInfo.fDamage = 24f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 9;
		bulletInfo.fDamage = 26f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 10;
		bulletInfo.fDamage = 28f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 11;
		bulletInfo.fDamage = 30f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 12;
		bulletInfo.fDamage = 32f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 13;
		bulletInfo.fDamage = 34f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 14;
		bulletInfo.fDamage = 36f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 15;
		bulletInfo.fDamage = 38f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 16;
		bulletInfo.fDamage = 40f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 17;
		bulletInfo.fDamage = 42f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 18;
		bulletInfo.fDamage = 44f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 19;
		bulletInfo.fDamage = 46f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 20;
		bulletInfo.fDamage = 48f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 21;
		bulletInfo.fDamage = 50f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 22;
		bulletInfo.fDamage = 52f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 23;
		bulletInfo.fDamage = 54f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 24;
		bulletInfo.fDamage = 56f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 25;
		bulletInfo.fDamage = 58f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 26;
		bulletInfo.fDamage = 60f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 27;
		bulletInfo.fDamage = 62f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 28;
		bulletInfo.fDamage = 64f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 29;
		bulletInfo.fDamage = 66f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 30;
		bulletInfo.fDamage = 68f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 31;
		bulletInfo.fDamage = 70f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 32;
		bulletInfo.fDamage = 72f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 33;
		bulletInfo.fDamage = 74f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 34;
		bulletInfo.fDamage = 76f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);

		bulletInfo = new BulletInfo();		
		bulletInfo.level = 35;
		bulletInfo.fDamage = 78f;
		bulletInfoContainer.AddBulletInfo(bulletInfo);
	}
}
