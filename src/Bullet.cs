/*
 * A projectile that, unless paused, climbs along its local up axis at fBulletPixelSpeed units per
 * second. It passes its level damage to any Monster-tagged collider it enters. InitializeForReuse
 * caches the level info, sprite, speed and bounds on first use and always unpauses the bullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour 
{
    BulletInfo      bulletInfo;
    tk2dSprite      tkSprite;
    public  float   fBulletPixelSpeed;
    Bounds          spriteBound;
    bool            paused;

    void Start()
    {
        paused  =   false;
    }

	// Update is called once per frame
    void Update() 
    {
        //    EvXÔ˛ źŔś.
        if( paused == true )
        {
            return;
        }

        //  ż Ş `źť Ô.
        transform.Translate(Vector3.up * (fBulletPixelSpeed * Time.deltaTime));

        //  s [¸`g ¸ Ç ŰŠĚ ĄťźťŠ ČŤ Boss
        if( transform.position.y > InGameInfo.GetScreenHeight() )
        {
        }

    }

    //  g 
    void OnTriggerEnter(Collider other)
    {
        //    SÍ.
        if(other.tag == "Monster")
        {
            Monster monsterScript   =   other.GetComponent<Monster>();

            //  g ( ˝ ô  ).
            monsterScript.Hitted(GetDamage());
        }
    }

    /// <summary>
    /// A null settings object leaves the bullet paused. The cache is filled only while bulletInfo
    /// is null, so later reuse keeps the first level info, sprite and speed and only unpauses the
    /// bullet.
    /// </summary>
    public void InitializeForReuse(BulletInfo bullet, BulletSettingData settingData)
    {
        if( settingData == null )
        {
            return;
        }

        if( bulletInfo == null )
        {
            bulletInfo      =   bullet;
            tkSprite        =   GetComponent<tk2dSprite>();

            if( settingData.bulletName != null )
            {
                int     spriteIndex     =   tkSprite.GetSpriteIdByName(settingData.bulletName);
                tkSprite.spriteId       =   spriteIndex;
                fBulletPixelSpeed       =   settingData.fBulletPixelSpeed;
            }

            spriteBound     =   tkSprite.GetBounds();
        }

        EnablePause(false);
    }

    //    Ë Ľ ņ┘.
    public  float   GetDamage()
    {
        // Before the first InitializeForReuse there is no info, so a hit deals 0 damage.
        if( bulletInfo == null )
        {
            return 0.0f;
        }

        return  bulletInfo.fDamage;
    }

    public  float   GetWidth()
    {
        return spriteBound.size.x;
    }

    public void EnablePause(bool enable)
    {
        paused  =   enable;
    }

}
