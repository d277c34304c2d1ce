/*
 * Base player character shared by the concrete characters. Start gathers scene objects, creates
 * the bullet container, settings and launcher, runs the subclass's Initialize and then hides the
 * object through EndGame, so StartGame must follow to show and place it. Each unpaused Update
 * moves the character by touch, fires on a timer through SingleShoot or DoubleShoot, blinks it
 * during revival and bobs it during the potion. The Enable methods switch item states and keep
 * immortal as the OR of potion, revival and special attack. OnTriggerEnter turns lethal contact
 * into shield use, a revival prompt or Die.
 */
using UnityEngine;

public abstract class Character : MonoBehaviour 
{
    /// <summary>
    /// Found with FindObjectOfType in Start. Its controllers supply the speed factor, starting
    /// height, items, sound and effects.
    /// </summary>
    InGameManager           inGameMgr;
    tk2dAnimatedSprite      characterAnim;
    BoxCollider             boxCollider;
    Bounds                  spriteBound;

    //    ÄE.
    bool                    enabledDoubleAttack;                //  ó¸.
    bool                    enabledWaterShield;                 //  ˛  ^ Ě¸ (GŮŔˇ Ż˙).
    bool                    enabledMagicPotion;                 //   (Tś˘ ^ Ě¸ Gŕ˛). 
    bool                    enabledMagnetic;                    //   (wŔŮ).
    bool                    enableResurrection;                 //    Ř`ńD(Á˘Í  ).
    bool                    enabledSpecialAttack;

    /// <summary>
    /// Read through Immortal. While it is set, OnTriggerEnter skips the shield, revival and death
    /// handling entirely.
    /// </summary>
    bool                    immortal;                           //  ŔŰÍ /    Ý (ÔĂŔËŽÁ˘ĽÂÂ X).

    bool                    paused;                             //  Á .

    /// <summary>
    /// Seconds since the last shot. Shoot fires once this reaches bulletSettingData.fTimePerShoot.
    /// </summary>
    float                   fElapsedSinceShoot;                 // Éť Ś Č.

    /// <summary>
    /// Time since the potion was turned on. It drives the rise during the potion's first 0.2 s and
    /// the descent during its last 0.5 s.
    /// </summary>
    float                   fElapsedSinceMagicPotionEnabled;    //  Gŕ˛ tś˘ ˛ ÂéÍ ˘Ě.
    float                   fTimeToAffectOfMagicPotion;         //   (Gŕ˛ ˛ )

    float                   fMagneticRange;

    float                   fElapsedTimeSinceResurrection;      //    (Ř` ż)

    /// <summary>
    /// Collider size captured in Start. StartGame and the end of the potion restore it, and it is
    /// the fixed basis for the movement clamp.
    /// </summary>
    Vector3                 orginBoxColliderSize;

    //!< ĄŔ
    protected   ServerWrapper           serverWrapper;

    protected   GameObject              td2dCameraAnchor;

    /// <summary>
    /// Created in Start, then replaced by the subclass's Initialize, which fills it.
    /// </summary>
    protected   BulletInfoContainer     bulletInfoContainer;        //  gٜ.

    protected   BulletSettingData       bulletSettingData;

    /// <summary>
    /// Public so it can be assigned in the Unity inspector. It is passed to every UseBullet call
    /// and to the launcher's reuse setup in StartGame.
    /// </summary>
    public      BaseBullet              bulletPref;

    protected   BulletLauncherPerType   bulletLauncher; //  gŃ˘ тŔ.

    /// <summary>
    /// Subclass hook run from Start after the bullet container, settings and launcher have been
    /// created.
    /// </summary>
    protected abstract void Initialize();

    /// <summary>
    /// Fires one volley when double attack is off. Shoot calls it at most once per frame.
    /// </summary>
    protected abstract void SingleShoot();

    protected abstract void DoubleShoot();

    public  bool Immortal
    {
        get
        {
            return  immortal;
        }
    }

    /// <summary>
    /// The order of steps matters: the bullet objects must exist before Initialize runs, and the
    /// final EndGame keeps the character inactive until StartGame.
    /// </summary>
    public  void Start()
    {
        //    ź Í 
        inGameMgr           =   (InGameManager)FindObjectOfType(typeof(InGameManager));

        //  źů⤡
        characterAnim       =   GetComponent<tk2dAnimatedSprite>();

        // The scene must contain an object named MyInformation with a ServerWrapper, or the next
        // line throws.
        GameObject  infoObject  =   GameObject.Find("MyInformation");
        serverWrapper       =   infoObject.GetComponent<ServerWrapper>();

        // anchor (bgTop) ž˙
        td2dCameraAnchor    =   GameObject.Find("Anchor");

        //    źĽ Éť Ś collider
        boxCollider     =   gameObject.GetComponent<BoxCollider>();

        //    źĽ Éť Ś collider
        orginBoxColliderSize    =   boxCollider.size;


        //  C{ŕź ź
        spriteBound     =   characterAnim.GetBounds();


        //    Ě¸Íũ ÄE.
        paused                      =   false;                  //  Á .


        //!< Aťi ť .

        //    Į Gť.
        bulletInfoContainer     =   new BulletInfoContainer();         //  gٜ.

        //!<     KefgKfb.
        bulletSettingData       =   new BulletSettingData();

        //!<     Êg¸ý.
        bulletLauncher      =   new BulletLauncherPerType();

        //    É˘ Gť.
        Initialize();

        //    ØńĚ Ľ °ď ĉə Character Initializeô Ĺé.

        //    ØńĚ ż ŔXĚ.
        EndGame();
    }

    /// <summary>
    /// Pause stops movement, firing, the revival blink and the potion motion together, and none of
    /// their timers advance while paused.
    /// </summary>
    public void Update()
    {
        if( paused == true )
        {
            return;
        }


        //  Í.
        Move();

        //  Éť Ś.
        Shoot();

        //    ¸ô˛˛ ż.
        CheckElectricEffect();


        //    Gŕ˛  Í 
        if( enabledMagicPotion == true )
        {
            // Example with fTimeToAffect = 5: from 0 to 0.2 s the character rises at 700 units/s,
            // about 140 units. It holds still until 4.5 s, then sinks at 280 units/s. Half a
            // second of descent also covers about 140 units, so it ends near its starting height.
            fElapsedSinceMagicPotionEnabled     +=  Time.deltaTime;

            float   moveY   =   0.0f;

            // The rise check comes first. For a duration under 0.7 s, the first 0.2 s therefore
            // still rise before any descent applies.
            if( fElapsedSinceMagicPotionEnabled <= 0.2f )
            {
                moveY   =   700.0f * Time.deltaTime;
            }
            else if( fElapsedSinceMagicPotionEnabled >= fTimeToAffectOfMagicPotion - 0.5f )
            {
                moveY   =   -(280.0f * Time.deltaTime);
            }

            Vector3 position    =   transform.localPosition;

            transform.localPosition =   new Vector3(position.x, position.y + moveY, position.z);
        }
    }

    //    źĽ Éť Ś collider Ú ¨Ý.
    private void OnTriggerEnter(Collider other)
    {
        // Set for lethal contact. A monster touched while the potion is on is killed instead, and
        // contact with Jack is lethal in every case.
        bool    dieByMonster    =   false;

        if( other.tag == "Monster" )
        {
            //      Gŕ˛ Í ź˛, Ě¸ ^.
            if( enabledMagicPotion == true )
            {
                Monster     monsterScript    =   other.GetComponent<Monster>();
                monsterScript.Die();
            }
            else
            {
                //    ¨˘Ę.
                dieByMonster    =   true;
            }
        }
        else if( other.tag == "Jack" )
        {
            //    ź˛ Í - Ěó¸í ŰŔ.
            dieByMonster    =   true;
        }

        //    ób g ¨˘Ę Đé.
        if( dieByMonster == true && 
            Immortal == false )
        {
            //    ) water shield Í Í ..
            if( enabledWaterShield == true )
            {
                // A water shield absorbs exactly one lethal hit: the flag is cleared, the used
                // shield item is removed and the character survives.
                enabledWaterShield  =   false;

                inGameMgr.usedItemController.DestoryWaterShield();
            }
            else
            {
                //    ÁÍ.  ĹÁ Ř`˛˛   ĐéÄż   ĆŮĽ..
                if( InGameInfo.characterImmotal == false )  //    Č ˝§Ú ÍŹŚ..
                {
                    //    Ř` Ę Í ó¸ Ř` ÄE Éť ¸Häđ˛
                    if( inGameMgr.haveItemController.UseableItem(AliceGameItemType.AutoUseResurrection, 1) == true )
                    {
                        // An automatic revival item takes priority over a manual one. Both
                        // branches hand control to InGameManager instead of calling Die here.
                        inGameMgr.WaitAutoUseResurrection();
                    }
                    else if( inGameMgr.haveItemController.UseableItem(AliceGameItemType.Resurrection, 1) == true )
                    {

                        inGameMgr.WaitUseResurrectionClick();
                    }
                    else
                    {
                        //    ź˛.
                        Die(); 
                    }
                }
            }
        }


    }

    private void Move()
    {
        if( GeneralInput.IsTouched() == true )
        {
            // Movement is horizontal only: the input's delta x is scaled by the player
            // controller's speed factor and applied in local space.
            Vector3 move    =   Vector3.right * (GeneralInput.GetDeltaX() * inGameMgr.playerController.GetCharacterSpeedMagnification());

            transform.Translate(move);

            // The clamp uses the original collider half width, even while the potion has enlarged
            // the collider. For example, playfield edges at -360 and 360 with a collider 100 units
            // wide keep x within -310 to 310.
            float   halfWidth       =   GetColliderHalfWidth();
            float   limitRightX     =   InGameInfo.GetRightLocalPositionX() - halfWidth;
            float   limitLeftX      =   InGameInfo.GetLeftLocalPositionX()  + halfWidth;

            if( transform.localPosition.x > limitRightX )
            {
                transform.localPosition     =   new Vector3(limitRightX, transform.localPosition.y, transform.localPosition.z);
            }
            else if( transform.localPosition.x < limitLeftX )
            {
                transform.localPosition     =   new Vector3(limitLeftX, transform.localPosition.y, transform.localPosition.z);
            }
        }
    }

    private void Shoot()
    {
        // The character does not fire during the potion, and the shot timer also stays frozen
        // until the potion ends.
        if( enabledMagicPotion == true )
        {
            return;
        }


        //  ä ░Č,  ĺť.
        if( fElapsedSinceShoot >= bulletSettingData.fTimePerShoot )
        {
            //    Éť Ś ó¸Ť¸ĂĽ  Ś.
            if( enabledDoubleAttack == true )
            {
                DoubleShoot();
            }
            else
            {
                SingleShoot();
            }

            // The timer is reset before this frame's deltaTime is added, so the next interval is
            // measured from this frame.
            fElapsedSinceShoot  =   0.0f;
        }

        //    ĺť ┌Ě.
        fElapsedSinceShoot      +=  Time.deltaTime;
    }

    /// <summary>
    /// The activeSelf check makes every call after the first do nothing until StartGame reactivates
    /// the character. The sound, effect and game-end call therefore happen once per round.
    /// </summary>
    public void Die()
    {
        //    ź˛ śĄ.
        if( gameObject.activeSelf == false )
        {
            //      śéş  Ü.
            return;
        }

        //    ź˛ ś.
        inGameMgr.soundController.PlayOneShotSound(SoundType.CharacterDie);

        //  Páź˛ įżÍ.
        inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_CharacterHitted, transform.localPosition);

        //    ¸ćŔŮ»ý╗ÇĚ¸ Ż˙.
        inGameMgr.usedItemController.DestoryAllUsedItem(transform.GetInstanceID());

        //    Character  Ľ ┴Ę(=) Í ...  .
        gameObject.SetActive(false);

        //    Å┼ńČ┼║ GameEnd Å.
        inGameMgr.CallEndGameOfGameController();
    }

    /// <summary>
    /// Reactivates and resets the character for a new round. It is centred at x 0, and its height
    /// comes from the player controller minus the camera anchor's world y. Item flags and timers
    /// are cleared, the collider size is restored, bullets are prepared for reuse and pause is
    /// lifted.
    /// </summary>
    public void StartGame()
    {
        //    Character  Ľ Á(=) έÝ И.
        gameObject.SetActive(true);

        float   initPositionY  =   inGameMgr.playerController.GetCharacterYPosition();

        //    Í      ťńą Č (  Č = Í Í ÄÁ.
        transform.localPosition     =   new Vector3(0.0f, initPositionY - td2dCameraAnchor.transform.position.y , transform.localPosition.z);


        //    ÄE.
        enabledDoubleAttack             =   false;
        enabledWaterShield              =   false;
        enabledMagicPotion              =   false;
        enabledMagnetic                 =   false;
        enableResurrection              =   false;
        enabledSpecialAttack            =   false;

        //    Ś Č ˛˛ Gŕ˛ Ă ËŘ¸.
        fTimeToAffectOfMagicPotion      =   0.0f;

        fMagneticRange                  =   0;

        fElapsedTimeSinceResurrection   =   0.0f;

        //    Örť Éť Ś Ž├░ű.
        boxCollider.size        =   orginBoxColliderSize;

        ///     Éť Ś Ě Ź.
        bulletLauncher.InitializeBulletForReuse(bulletPref, 7);

        //    ÁŰśźĽÄÁ Ě¸ š ˛.
        EnablePause(false);
    }

    /// <summary>
    /// Clears the item flags and hides the character. Start calls this, so the character stays
    /// hidden until StartGame.
    /// </summary>
    public void EndGame()
    {
        //    ÄE.
        enabledDoubleAttack     =   false;
        enabledWaterShield      =   false;
        enabledMagicPotion      =   false;
        enabledMagnetic         =   false;
        enableResurrection      =   false;
        enabledSpecialAttack    =   false;


        //    Character  Ľ ÜÔ Đ.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run after Start, which creates bulletSettingData. It also stores the camera anchor
    /// found in Start as the settings' parentTransform.
    /// </summary>
    public  void    SettingBulletData(string bulletName, float fTimePerShoot, float fPiexelSpeed)
    {
        bulletSettingData.bulletName            =   bulletName;

        bulletSettingData.fTimePerShoot         =   fTimePerShoot;

        bulletSettingData.fBulletPixelSpeed     =   fPiexelSpeed;

        //    Éť Ú ú .
        bulletSettingData.parentTransform       =   td2dCameraAnchor.transform;

    }



    public  void    EnableDoubleAttack(bool enable)
    {
        //    ó¸ ░ V Á.
        enabledDoubleAttack     =   enable;
    }

    public void EnableWaterShield(bool enable)
    {
        //    ÁĘż Ľ.

        enabledWaterShield  =   enable;
    }

    /// <summary>
    /// Turning the potion on stores its duration, enlarges the collider to 250 × 200 while keeping
    /// the original depth, and restarts the potion timer. Turning it off restores the original
    /// collider and snaps the character back to the starting height.
    /// </summary>
    public void EnableMagicPotion(bool enable, float fTimeToAffect)
    {
        enabledMagicPotion  =   enable;
        // Turning off the potion keeps the immortality of a revival or a special attack that still runs.
        immortal            =   enable || enableResurrection || enabledSpecialAttack;

        if( enable == true )
        {
            fTimeToAffectOfMagicPotion  =   fTimeToAffect;

            boxCollider.size    =   new Vector3(250, 200, orginBoxColliderSize.z);

            fElapsedSinceMagicPotionEnabled     =   0.0f;
        }
        else
        {
            fTimeToAffectOfMagicPotion  =   0.0f;

            boxCollider.size    =   orginBoxColliderSize;


            //    marioÄż  kĚ.
            Vector3 curLocalPosition    =   transform.localPosition;

            float               initPositionY  =   inGameMgr.playerController.GetCharacterYPosition();
            transform.localPosition     =   new Vector3(curLocalPosition.x, 
                                                        initPositionY - td2dCameraAnchor.transform.position.y,
                                                        curLocalPosition.z);
        }
    }

    /// <summary>
    /// Clearing revival resets the colour to white, since the blink may have left it black.
    /// </summary>
    public void EnableRessurection(bool enable)
    {
        enableResurrection  =   enable;
        // Revival sets immortality with its own flag, and its end keeps that of a potion or a special attack.
        immortal            =   enable || enabledMagicPotion || enabledSpecialAttack;

        //    ┼ ▒Ó.
        if( enable == false )
        {
            characterAnim.color     =   Color.white;
        }
    }

    //    ¸ô˛˛ (Ř`).
    private void CheckElectricEffect()
    {
        // While revival is active, the blink runs a 0.2 s cycle: white up to 0.1 s, black from 0.1
        // to 0.2 s, then the timer resets and the colour returns to white.
        if( enableResurrection == false )
        {
            return;
        }

        fElapsedTimeSinceResurrection   +=  Time.deltaTime;

        if( fElapsedTimeSinceResurrection >= 0.2f )
        {
            fElapsedTimeSinceResurrection   =   0.0f;

            characterAnim.color     =   Color.white;
        }
        else if( fElapsedTimeSinceResurrection >= 0.1f )
        {
            characterAnim.color     =   Color.black;
        }
    }

    //    B█ (░ ˘)  ¸Häđ˛.
    public void EnableSpecialAttack(bool enable)
    {
        enabledSpecialAttack    =   enable;
        // Uses the same OR rule as the potion and revival methods, so turning off the special
        // attack keeps the protection from the other two.
        immortal    =   enable || enabledMagicPotion || enableResurrection;
    }

    public void EnablePause(bool enable)
    {
        paused      =   enable;
    }

    public void EnableMagnetic(bool enable, float fRange)
    {
        enabledMagnetic     =   enable;

        fMagneticRange      =   fRange;
    }


    public bool EnabledMagnetic()
    {
        return  enabledMagnetic;
    }

    public bool Alive()
    {
        // Based on activeInHierarchy, so the character counts as not alive after Die or EndGame
        // deactivates it, or while a parent object is inactive.
        return gameObject.activeInHierarchy;
    }

    public float GetWidth()
    {
        return  spriteBound.size.x;
    }

    public float GetMagneticRange()
    {
        return fMagneticRange;
    }

    public float GetColliderHalfWidth()
    {
        // Half of the collider width captured in Start, not of the current size.
        return  orginBoxColliderSize.x / 2.0f;
    }
}
