/*
 * Creates, tracks and drives the items in use during play. UseItem looks up or builds one UsedItem
 * per item type, keeps the potion and the two dreaming modes from overlapping, and starts the item
 * if it is reusable. Update then ticks every started item. The potion and dreaming items call back
 * into the three Enable methods, which share one start/stop routine for sound, effects, jack
 * spawning and monsters. A cake use draws a random bonus from a weighted table and stores it, and
 * UseCakeItem applies it later. StartGame clears the stored pick and DestoryAllUsedItem tears
 * everything down.
 */
using UnityEngine;
using System.Collections.Generic;

public class UsedItemController : Controller
{
    /// <summary>
    /// Holds one instance per item type, created on first use and then reused, so each item's timer
    /// and cooldown carry over between uses until DestoryAllUsedItem clears the list.
    /// </summary>
    Dictionary<AliceGameItemType, UsedItem> usedItemList;

    InGameManager inGameMgr;

    ProbaTable randomItemProbaByCake;
    /// <summary>
    /// Set by SelectItemTypeByCakeUse, applied by UseCakeItem and reset to NoneOrEmpty by
    /// StartGame. Applying does not clear it, so a second UseCakeItem call applies the same bonus
    /// again.
    /// </summary>
    AliceGameItemType selectedItemTypeByCakeUse;

    public UsedItemController()
    {
        usedItemList = new Dictionary<AliceGameItemType, UsedItem>();
        // An InGameManager must already be in the scene when this controller is constructed, since
        // every later call goes through this reference.
        inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));

        InitializeRandomItemProba();
    }



    public void Update()
    {
        UsedItem item = null;
        // Items stay in the list after they stop and keep NeedCallUpdate true, so stopped items
        // still count down their cooldown here.
        foreach (KeyValuePair<AliceGameItemType, UsedItem> pairs in usedItemList)
        {
            item = pairs.Value;
            if (item.NeedCallUpdate)
            {
                item.Update();
            }
        }
    }

    public bool UseItem(ItemDescriptionInfo itemInfo)
    {
        if (itemInfo == null)
        {
            return false;
        }

        // These go through UseItemDoesNotCreateClass, which handles only cake and auto
        // resurrection and returns false for any other type. Nothing is stored in the list for
        // them.
        if (!itemInfo.needCreateClass)
        {
            return UseItemDoesNotCreateClass(itemInfo);
        }

        //mutual exclude magic potion and dreaming
        if (itemInfo.kindItemindex == AliceGameItemType.MagicPotion)
        {
            if (IsUsingItem(AliceGameItemType.DreamingOne))
            {
                return false;
            }
            if (IsUsingItem(AliceGameItemType.DreamingTwo))
            {
                return false;
            }
        }
        // Likewise a dreaming mode is refused while a potion runs.
        if ((itemInfo.kindItemindex == AliceGameItemType.DreamingOne || itemInfo.kindItemindex == AliceGameItemType.DreamingTwo) && IsUsingItem(AliceGameItemType.MagicPotion))
        {
            return false;
        }


        UsedItem item = null;
        // TryGetValue leaves item null when this type has no entry yet.
        usedItemList.TryGetValue(itemInfo.kindItemindex, out item);

        if (item == null)
        {
            // A type with no matching class is refused, and nothing is added to the list.
            if (!MakeUsedItem(itemInfo, out item))
            {
                return false;
            }

            usedItemList.Add(itemInfo.kindItemindex, item);

        }

        // An item that is still running or cooling down is refused. Items that set Reusable back
        // to true in StartAffect, such as double point and water shield, are restarted instead.
        if (!item.Reusable)
        {
            return false;
        }

        item.StartAffect();

        return true;
    }

    bool SelectItemTypeByCakeUse()
    {
        // A miss leaves the earlier pick in place and reports failure to the caller.
        int nWinningIndex = randomItemProbaByCake.GetWinningIndex();
        if (nWinningIndex == ProbaTable.notWinningIndex)
        {
            return false;
        }

        // The table stores item types as their int values, so the winning index casts straight
        // back to the enum.
        selectedItemTypeByCakeUse = (AliceGameItemType)nWinningIndex;

        inGameMgr.CakeUsed(selectedItemTypeByCakeUse);

        return true;
    }

    public void UseCakeItem()
    {
        // This is the state when no draw has succeeded since StartGame.
        if (selectedItemTypeByCakeUse == AliceGameItemType.NoneOrEmpty)
        {
            return;
        }

        switch (selectedItemTypeByCakeUse)
        {
            // This pick adds one AutoUseResurrection item through the have-item controller instead
            // of using it now.
            case AliceGameItemType.AutoUseResurrection:
                inGameMgr.haveItemController.AddItemFromInvenWithCount(inGameMgr.haveItemController.GetItemDescriptionInfo(AliceGameItemType.AutoUseResurrection), 1);
                break;
            case AliceGameItemType.DoublePoint:
                inGameMgr.dropController.EnableDoublePointByCake();
                break;
            case AliceGameItemType.DreamingOne:
                // Goes through UseItem, so the bonus is lost if a magic potion is running or
                // dreaming one is not yet reusable.
                UseItem(inGameMgr.haveItemController.GetItemDescriptionInfo(AliceGameItemType.DreamingOne));
                break;
            case AliceGameItemType.IncreaseCandyDrop:
                inGameMgr.monsterController.IncreaseMagnificationOfCandyDrop(2f);
                break;
            case AliceGameItemType.IncreaseCritical:
                inGameMgr.monsterController.IncreaseCritical(1f);
                break;
            case AliceGameItemType.IncreaseItemDrop:
                inGameMgr.monsterController.IncreaseMagnificationOfItemDrop(2f);
                break;
            case AliceGameItemType.IncreaseLuckyShot:
                inGameMgr.monsterController.IncreaseLuckyShot(1f);
                break;
            case AliceGameItemType.Magnetic:
                {
                    Character player = inGameMgr.playerController.GetCurrentCharacterScript();

                    // With no current character, the magnetic pick has no effect.
                    if (player != null)
                    {
                        player.EnableMagnetic(true, 250f);                        
                    }

                }
                break;
            case AliceGameItemType.AutoUseSpecialAttack:
                // Uses the SpecialAttack description, so this starts the regular special-attack
                // item, subject to its 1-second cooldown.
                UseItem(inGameMgr.haveItemController.GetItemDescriptionInfo(AliceGameItemType.SpecialAttack));
                break;
            case AliceGameItemType.ScoreUp:
                inGameMgr.monsterController.IncreaseMagnificationOfMonsterScore(0.5f);
                break;

        }


    }


    public bool UseItemDoesNotCreateClass(ItemDescriptionInfo itemInfo)
    {
        if (itemInfo == null)
        {
            return false;
        }

        bool success = true;

        switch (itemInfo.kindItemindex)
        {
            case AliceGameItemType.Cake:
                // A cake only draws the bonus; UseCakeItem must be called afterwards to apply it.
                success = SelectItemTypeByCakeUse();
                break;
            // Auto resurrection maps onto the regular Resurrection item, which UseItem creates as
            // UsedResurrection and checks for reuse like any other item.
            case AliceGameItemType.AutoUseResurrection:
                success = UseItem(inGameMgr.haveItemController.GetItemDescriptionInfo(AliceGameItemType.Resurrection));
                break;


            default:
                success = false;
                break;

        }


        return success;
    }

    public bool MakeUsedItem(ItemDescriptionInfo itemInfo, out UsedItem usedItem)
    {
        bool success = true;

        // Each type maps to one subclass, and that subclass sets its own duration and cooldown in
        // StartAffect.
        switch (itemInfo.kindItemindex)
        {

            case AliceGameItemType.DoubleAttack:
                usedItem = new UsedDoubleAttack(itemInfo);
                break;
            case AliceGameItemType.DoublePoint:
                usedItem = new UsedDoublePoint(itemInfo);
                break;
            case AliceGameItemType.MagicPotion:
                usedItem = new UsedMagicPotion(itemInfo);
                break;
            case AliceGameItemType.SpecialAttack:
                usedItem = new UsedSpecialAttack(itemInfo);
                break;
            case AliceGameItemType.WaterShield:
                usedItem = new UsedWaterShield(itemInfo);
                break;
            case AliceGameItemType.TimeRabbit:
                usedItem = new UsedTimeRabbit(itemInfo);
                break;
            case AliceGameItemType.Resurrection:
                usedItem = new UsedResurrection(itemInfo);
                break;
            case AliceGameItemType.DreamingOne:
                usedItem = new UsedDreamingOne(itemInfo);
                break;
            case AliceGameItemType.DreamingTwo:
                usedItem = new UsedDreamingTwo(itemInfo);
                break;

            default:
                // Callers must check the result, because usedItem is null on failure.
                usedItem = null;
                success = false;
                break;

        }


        return success;
    }

    /// <summary>
    /// Calls StopAffect whether or not the shield is running, so the player shield and its effect
    /// are removed either way. The item keeps Reusable true from its StartAffect, so it can be used
    /// again at once.
    /// </summary>
    public void DestoryWaterShield()
    {
        UsedItem item;
        if (usedItemList.TryGetValue(AliceGameItemType.WaterShield, out item))
        {
            item.StopAffect();
        }
    }

    public void DestoryAllUsedItem(int instanceIdOfCaller)
    {
        UsedItem item = null;
        // Running items are stopped before Release so their StopAffect undoes player and scene
        // changes. After Clear, the next UseItem builds fresh instances with reset timers.
        foreach (KeyValuePair<AliceGameItemType, UsedItem> pairs in usedItemList)
        {
            item = pairs.Value;
            if (item.IsUsingItem())
            {
                item.StopAffect();
            }
            item.Release();
        }

        inGameMgr.effectController.DestroyAllOnlyOneObject(instanceIdOfCaller);

        usedItemList.Clear();
    }

    public void EnableMagicPotion(bool enable, float fTimeToAffect)
    {
        if (enable)
        {
            inGameMgr.EnableMagicPotion(true);

            StartMagicPotionAffect(fTimeToAffect);
        }
        else
        {
            inGameMgr.EnableMagicPotion(false);

            StopMagicPotionAffect();
        }
    }

    /// <summary>
    /// Same as EnableMagicPotion except for the manager flag; both dreaming modes reuse the potion
    /// start and stop routines.
    /// </summary>
    public void EnableDreamingTwo(bool enable, float fTimeToAffect)
    {
        if (enable)
        {
            inGameMgr.EnableDreamingTwo(true);

            StartMagicPotionAffect(fTimeToAffect);
        }
        else
        {
            inGameMgr.EnableDreamingTwo(false);

            StopMagicPotionAffect();
        }
    }
    public void EnableDreamingOne(bool enable, float fTimeToAffect)
    {
        if (enable)
        {
            inGameMgr.EnableDreamingOne(true);
            StartMagicPotionAffect(fTimeToAffect);
        }
        else
        {
            inGameMgr.EnableDreamingOne(false);
            StopMagicPotionAffect();
        }
    }


    /// <summary>
    /// Does nothing when there is no current character. StopMagicPotionAffect has the same guard,
    /// so the loop sound, jack spawning and monster state change only when a character is found.
    /// </summary>
    void StartMagicPotionAffect(float fTimeToAffect)
    {
        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player == null)
        {
            return;
        }

        inGameMgr.soundController.PlayLoopSound(SoundType.MagicPotionBooster);

        player.EnableMagicPotion(true, fTimeToAffect);
        inGameMgr.effectController.EnableMagicPotion(true, player.transform);

        // Jack spawning is paused for the boost and resumed by StopMagicPotionAffect.
        inGameMgr.jackController.EnableJackSpawn(false);

        inGameMgr.monsterController.EnableMagicPotion(true);
    }


    void StopMagicPotionAffect()
    {
        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player == null)
        {
            return;
        }

        inGameMgr.soundController.StopLoopSound(SoundType.MagicPotionBooster);

        player.EnableMagicPotion(false, 0f);
        inGameMgr.effectController.EnableMagicPotion(false, player.transform);

        inGameMgr.jackController.EnableJackSpawn(true);

        inGameMgr.monsterController.EnableMagicPotion(false);
    }

    /// <summary>
    /// The potion and dreaming items call this once, right after their time ends. It clears every
    /// monster and plays the blast at the player's local position.
    /// </summary>
    public void ExplosionMagicPotion()
    {
        Character player = inGameMgr.playerController.GetCurrentCharacterScript();
        if (player == null)
        {
            return;
        }

        inGameMgr.soundController.PlayOneShotSound(SoundType.MagicPotionExplosion);

        inGameMgr.monsterController.DestoryAllMonsterInScene();
        inGameMgr.effectController.UseMagicPotionExplosionEffect(player.transform.localPosition);
    }

    /// <summary>
    /// Must run before each game so UseCakeItem does nothing until a cake draw succeeds.
    /// </summary>
    public void StartGame()
    {
        selectedItemTypeByCakeUse = AliceGameItemType.NoneOrEmpty;
    }

    public void EndGame()
    {

    }

    public void UpdateWaveStage(float fCurrnetWaveStage)
    {

    }

    /// <summary>
    /// A type that has never been used has no entry and counts as not in use.
    /// </summary>
    public bool IsUsingItem(AliceGameItemType itemType)
    {
        UsedItem usedItem = null;

        if (usedItemList.TryGetValue(itemType, out usedItem))
        {
            return usedItem.IsUsingItem();
        }

        return false;
    }

    /// <summary>
    /// The ten weights sum to 100. Candy drop has the largest share at 20, and critical, lucky
    /// shot, magnetic and special attack share the smallest at 5 each.
    /// </summary>
    void InitializeRandomItemProba()
    {
        randomItemProbaByCake = new ProbaTable(1f);
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.IncreaseCandyDrop, 20f);//Increase Candy Drop Rate
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.AutoUseResurrection, 15f);//show Respawn Item
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.DreamingOne, 15f);//Dreaming1
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.DoublePoint, 10f);//Double Item
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.ScoreUp, 10f);//Score Up Item
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.IncreaseCritical, 5f);//Critical Item
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.IncreaseLuckyShot, 5f);//Lucky Shot Item
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.IncreaseItemDrop, 10f);//Item Drop Rate
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.Magnetic, 5f);//Magnet Item
        randomItemProbaByCake.AddProbaInTable((int)AliceGameItemType.AutoUseSpecialAttack, 5f);//Show Item Magic
    }

}
