/*
 * Magic potion item: it starts the shared boost through the item controller for 3 seconds, then
 * ends it and fires the potion explosion once. UseItem refuses it while either dreaming mode runs.
 */
using UnityEngine;

public class UsedMagicPotion : UsedItem
{
    InGameManager inGameMgr;
    bool needCallPotionExplosion;

    public UsedMagicPotion(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));

    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 3f;
        // Re-armed on each start so the explosion fires only once per use, in the frame where
        // base.Update has just stopped the boost.
        needCallPotionExplosion = true;
        inGameMgr.usedItemController.EnableMagicPotion(true, TimeToAffect);
    }

    public override void StopAffect()
    {
        base.StopAffect();

        inGameMgr.usedItemController.EnableMagicPotion(false, 0f);
    }

    public override void Release()
    {
        base.Release();
    }

    public override void Update()
    {
        base.Update();

        if (needCallPotionExplosion && GetElaspedTimeSinceStart() >= TimeToAffect)
        {
            needCallPotionExplosion = false;
            inGameMgr.usedItemController.ExplosionMagicPotion();
        }
    }
}
