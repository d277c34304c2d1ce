/*
 * Water shield item: for 10 seconds it turns on the player's shield and a matching effect.
 * StopAffect removes both, whether the base timer ends or the controller's DestoryWaterShield
 * stops it early.
 */
using UnityEngine;

public class UsedWaterShield : UsedItem
{
    InGameManager inGameMgr;

    public UsedWaterShield(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));


    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 10f;

        // Overrides the false set by base.StartAffect, so using the shield again while it runs
        // restarts the 10-second timer.
        Reusable = true;

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player != null)
        {
            player.EnableWaterShield(true);
            // The effect length follows TimeToAffect, so changing the duration above changes both.
            inGameMgr.effectController.UseDependentOnlyOneEffect(player.transform, OnlyOneEffectType.eff_UsedWaterShield, TimeToAffect, true);
        }
    }

    public override void StopAffect()
    {
        base.StopAffect();

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player != null)
        {
            player.EnableWaterShield(false);
            inGameMgr.effectController.DestroyOnlyOneEffect(player.transform, OnlyOneEffectType.eff_UsedWaterShield);
        }
    }

    public override void Update()
    {
        base.Update();


    }
}
