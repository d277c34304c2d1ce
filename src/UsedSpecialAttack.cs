/*
 * Special attack item: for 3 seconds it enables the player's special attack and its effect and
 * pauses jack spawning, and while it runs it clears all monsters every 0.3 seconds. After it
 * stops, the base class keeps it unusable for a 1-second cooldown.
 */
using UnityEngine;

public class UsedSpecialAttack : UsedItem
{
    InGameManager inGameMgr;

    float fIntavalForAffect;
    float fElapsedTimeSinceAffect;
    public UsedSpecialAttack(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));

    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 3f;
        // Because the cooldown is not zero, base.Update does not make the item reusable on stop;
        // it counts one more second first.
        CooldownTime = 1f;

        fIntavalForAffect = 0.3f;
        fElapsedTimeSinceAffect = 0f;

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();

        if (player != null)
        {
            inGameMgr.soundController.PlayOneShotSound(SoundType.SpecialAttackUse);

            player.EnableSpecialAttack(true);
            inGameMgr.effectController.EnableSpecialAttackEffect(true);

            inGameMgr.jackController.EnableJackSpawn(false);
        }


    }

    public override void StopAffect()
    {
        base.StopAffect();

        Character player = inGameMgr.playerController.GetCurrentCharacterScript();

        if (player != null)
        {
            player.EnableSpecialAttack(false);
            inGameMgr.effectController.EnableSpecialAttackEffect(false);

            inGameMgr.jackController.EnableJackSpawn(true);
        }

    }

    public override void Update()
    {
        base.Update();

        // base.Update may have stopped the item this frame, so no clear happens once the 3 seconds
        // are over.
        if (!Started)
        {
            return;
        }

        fElapsedTimeSinceAffect += Time.deltaTime;

        // At 60 frames per second each frame adds about 0.0167, so monsters are cleared about
        // every 18 frames, or about 10 times in 3 seconds. Resetting to zero drops any time past
        // 0.3.
        if (fElapsedTimeSinceAffect >= fIntavalForAffect)
        {
            fElapsedTimeSinceAffect = 0f;

            inGameMgr.monsterController.DestoryAllMonsterInScene();
        }

    }
}
