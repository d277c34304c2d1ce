/*
 * Declares a delegate for cake use finishing, which passes the chosen item type, and one for
 * bullet destruction, which passes the bullet, then a sound enum numbered from MagicPotionBooster
 * at zero.
 */
using UnityEngine;

public delegate void CakeUseFinishedDelegate(AliceGameItemType selectedItemType);

public delegate void BulletDestroyedDelegate(BaseBullet baseBullet);

public enum SoundType
{
    MagicPotionBooster = 0,
    MagicPotionExplosion,
    CatchCandy,
    CatchItem,
    CatchGold,
    CardMonsterDie,
    CardMonsterDie2,
    CardMonsterHit,
    CharacterDie,
    JackAppearAlarm,
    JackAttack,
    SpecialAttackUse,
    HighScoreInGame,
    HighScoreInResult,
    FriendSave,
    CakeUse,
    Critical,
    LuckyShot,
    TimeRabbitUse,
    SuccessBuyItemInShop,
    PetDecision,
    CakeSend,
    NoMoney,
    ButtonPress,
    UIMusic,
    GameMusic,
    HatterSteal,
    Popup,
    ElectricSpark,
    BuyPetEffect,
};
