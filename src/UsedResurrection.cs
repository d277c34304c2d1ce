/*
 * Resurrection item lasting 3 seconds. On start it clears all monsters and, when a current
 * character exists, turns on the player's resurrection state with a heal effect and a spark sound.
 * StopAffect turns that state off when the base timer ends.
 */
using UnityEngine;

public class UsedResurrection : UsedItem
{
    InGameManager inGameMgr;

    public UsedResurrection(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));


    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 3f;

        // Monsters are cleared even when no current character is found.
        inGameMgr.monsterController.DestoryAllMonsterInScene();

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player != null)
        {
            player.EnableRessurection(true);
            // The effect length 3f is written separately from TimeToAffect, so both must change
            // together to stay in step.
            inGameMgr.effectController.UseDependentOnlyOneEffect(player.transform, OnlyOneEffectType.eff_Heal100, 3f, true);
            inGameMgr.soundController.PlayOneShotSound(SoundType.ElectricSpark);
        }
    }

    public override void StopAffect()
    {
        base.StopAffect();

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player != null)
        {
            player.EnableRessurection(false);

        }
    }

    public override void Update()
    {
        base.Update();


    }
}
