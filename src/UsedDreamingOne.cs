/*
 * Dreaming item that runs the shared potion boost through the item controller for 2.5 seconds,
 * then ends it and fires the potion explosion once. UseItem refuses it while a magic potion runs.
 */
using UnityEngine;

public class UsedDreamingOne : UsedItem
{
    InGameManager inGameMgr;
    bool needCallPotionExplosion;

    public UsedDreamingOne(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));
  
    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 2.5f;
        // Re-armed on every start so the explosion fires once per use; base.Update calls
        // StopAffect first in that same frame, and elapsed time is not reset on stop, so the check
        // below still passes.
        needCallPotionExplosion = true;
        inGameMgr.usedItemController.EnableDreamingOne(true, TimeToAffect);
    }

    public override void StopAffect()
    {
        base.StopAffect();

        inGameMgr.usedItemController.EnableDreamingOne(false, 0f);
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
