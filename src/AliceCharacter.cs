/*
 * Concrete player character that supplies the shooting behaviour the base Character leaves
 * abstract. When Character.Start runs Initialize, this class fills a level-to-damage table for 35
 * bullet levels and caches the FireSpawn child transform. On each firing tick chosen by
 * Character.Shoot, SingleShoot launches one bullet from FireSpawn, and DoubleShoot launches two,
 * 20 units to either side of it. Both methods look up the current bullet level from serverWrapper
 * in that table and hand the prefab, the level info and the shared bulletSettingData to
 * bulletLauncher. Start and Update only forward to the base class, which does the per-frame work.
 */
using UnityEngine;


public class AliceCharacter : Character
{
    /// <summary>
    /// World-space fire point, found once in Initialize and read again on every shot, so bullets
    /// leave from wherever the character stands at that moment.
    /// </summary>
    Transform   fireSpawnTrans;

    /// <summary>
    /// Character.Start is not virtual, so this method hides it. The explicit base call is what runs
    /// the shared setup, including Initialize below and the EndGame that keeps the character hidden
    /// until StartGame.
    /// </summary>
    private void Start () 
    {
        base.Start();
    }

	// Update is called once per frame
	private void Update () 
    {
        // Forwards to Character.Update, which handles pause, touch movement, timed shooting and
        // item effects each frame.
        base.Update();
    }

    //    Ů˘ Ť ŮŐ 2
    protected override void SingleShoot()
    {
        // ó¸Ť¸Î Éť Ś
        bulletSettingData.firePosition  =   fireSpawnTrans.position;
        
        //    Áä˘ Áˇ AŠ¸ FbgxŔń┘.  ĹťŘ`ĺXYŤ ˛˛ InGameInfoŔ .
        bulletLauncher.UseBullet(bulletPref, bulletInfoContainer.GetBulletInfoByLevelIndex(serverWrapper.GetBulletLevel()), bulletSettingData);
    }  

    //    Ë= ŮŐ 2
    protected override void DoubleShoot()
    {
        // The offset is added to the world x of FireSpawn, so the two bullets are 40 units apart
        // and centred on it. The single bulletSettingData object is rewritten before each
        // UseBullet call. After this method it still holds the left position, which SingleShoot
        // overwrites on its next call.
        float   fOffset =   20;

        //  2Í.
        bulletSettingData.firePosition  =   new Vector3(fireSpawnTrans.position.x + fOffset, 
                                                        fireSpawnTrans.position.y, 
                                                        fireSpawnTrans.position.z);

        //    Áä˘ Áˇ AŠ¸ FbgxŔń┘.  ĹťŘ`ĺXYŤ ˛˛ InGameInfoŔ .
        bulletLauncher.UseBullet(bulletPref, bulletInfoContainer.GetBulletInfoByLevelIndex(serverWrapper.GetBulletLevel()), bulletSettingData);

        //  2Í.
        bulletSettingData.firePosition  =   new Vector3(fireSpawnTrans.position.x - fOffset, 
                                                        fireSpawnTrans.position.y, 
                                                        fireSpawnTrans.position.z);

        //    Áä˘ Áˇ AŠ¸ FbgxŔń┘.  ĹťŘ`ĺXYŤ ˛˛ InGameInfoŔ .
        bulletLauncher.UseBullet(bulletPref, bulletInfoContainer.GetBulletInfoByLevelIndex(serverWrapper.GetBulletLevel()), bulletSettingData);
    }

    /// <summary>
    /// Called from Character.Start after bulletSettingData and bulletLauncher exist and before the
    /// character is hidden. A child named FireSpawn must exist: transform.Find returns null when it
    /// is absent, and the following .transform access would then throw.
    /// </summary>
    protected override void Initialize()
    {
        //    Ë˘yŔś...
        InitializeBulletInfo();

        //    Ô°Ť ŮŔ°ŇŠ ó¸Ť¸Î Í...
        fireSpawnTrans       =   transform.Find("FireSpawn").transform;
    }

    /// <summary>
    /// Builds the damage table that both shoot methods use. Damage grows linearly as 8 + 2 × level,
    /// from 10 at level 1 to 78 at level 35.
    /// </summary>
    private void InitializeBulletInfo()
    {
        // Replaces the empty container that Character.Start created, so the table starts empty
        // here and each level is added exactly once. Dictionary.Add would throw on a repeated
        // level.
        bulletInfoContainer         =   new BulletInfoContainer();

        // The local variable is reused, but a new BulletInfo is created for each level, so every
        // dictionary entry is a separate object rather than one shared instance holding the last
        // values written.
        BulletInfo bulletInfo;
        //    Küë  Ę.
        bulletInfo                  =   new BulletInfo();
        // The level is the dictionary key; GetBulletInfoByLevelIndex matches it against
        // serverWrapper.GetBulletLevel() whenever a shot is fired.
        bulletInfo.level            =   1;
        // Level 1: 8 + 2 × 1 = 10.
        bulletInfo.fDamage          =   10.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    ĆŔ°(2) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   2;
        // Level 2: 8 + 2 × 2 = 12; every later entry adds 2.
        bulletInfo.fDamage          =   12.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    ĆŔ°(3) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   3;
        bulletInfo.fDamage          =   14.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    ĆŔ°(4) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   4;
        bulletInfo.fDamage          =   16.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(5) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   5;
        bulletInfo.fDamage          =   18.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(6) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   6;
        bulletInfo.fDamage          =   20.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(7) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   7;
        bulletInfo.fDamage          =   22.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(8) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   8;
        bulletInfo.fDamage          =   24.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(9) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   9;
        bulletInfo.fDamage          =   26.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(10) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   10;
        bulletInfo.fDamage          =   28.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(11) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   11;
        // Level 11: 8 + 2 × 11 = 30.
        bulletInfo.fDamage          =   30.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(12) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   12;
        bulletInfo.fDamage          =   32.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(13) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   13;
        bulletInfo.fDamage          =   34.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(14) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   14;
        bulletInfo.fDamage          =   36.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(15) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   15;
        bulletInfo.fDamage          =   38.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(16) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   16;
        bulletInfo.fDamage          =   40.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(17) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   17;
        bulletInfo.fDamage          =   42.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(18) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   18;
        bulletInfo.fDamage          =   44.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(19) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   19;
        bulletInfo.fDamage          =   46.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(20) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   20;
        bulletInfo.fDamage          =   48.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(21) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   21;
        bulletInfo.fDamage          =   50.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(22) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   22;
        bulletInfo.fDamage          =   52.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(23) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   23;
        bulletInfo.fDamage          =   54.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(24) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   24;
        bulletInfo.fDamage          =   56.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(25) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   25;
        bulletInfo.fDamage          =   58.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(26) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   26;
        bulletInfo.fDamage          =   60.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(27) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   27;
        bulletInfo.fDamage          =   62.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(28) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   28;
        bulletInfo.fDamage          =   64.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(29) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   29;
        bulletInfo.fDamage          =   66.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(30) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   30;
        bulletInfo.fDamage          =   68.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(31) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   31;
        bulletInfo.fDamage          =   70.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(32) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   32;
        bulletInfo.fDamage          =   72.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(33) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   33;
        bulletInfo.fDamage          =   74.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(34) Ęą.
        bulletInfo                  =   new BulletInfo();
        bulletInfo.level            =   34;
        bulletInfo.fDamage          =   76.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);

        //    Áä ĆŔ°(35) Ęą.
        bulletInfo                  =   new BulletInfo();
        // Highest level in the table. A bullet level above 35 or below 1 has no entry, and the
        // lookup in the shoot methods then returns null.
        bulletInfo.level            =   35;
        // 8 + 2 × 35 = 78, the largest damage value defined here.
        bulletInfo.fDamage          =   78.0f;
        bulletInfoContainer.AddBulletInfo(bulletInfo);
    }
}
