/*
 * Timed double-point item: starting it turns on double points in the drop controller for 20
 * seconds and attaches a player effect of the same length, and when the base timer runs out
 * StopAffect turns double points off again.
 */
using UnityEngine;

public class UsedDoublePoint : UsedItem
{
    InGameManager inGameMgr;

    public UsedDoublePoint(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));

    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 20f;

        // Setting this after base.StartAffect, which cleared it, means a second use while running
        // restarts the 20-second timer.
        Reusable = true;
        inGameMgr.dropController.EnableDoublePoint(true);

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player != null)
        {
            inGameMgr.effectController.UseDependentOnlyOneEffect(player.transform, OnlyOneEffectType.eff_UsedDoublePoint, TimeToAffect, true);
        }
    }

    public override void StopAffect()
    {
        base.StopAffect();

        inGameMgr.dropController.EnableDoublePoint(false);
    }

    public override void Update()
    {
        base.Update();


    }
}
