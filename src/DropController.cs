/*
 * Picks the reward for each defeated monster by drawing from the probability table of its level
 * info, then sends the result to either the item dropper or the gold dropper. It also keeps the
 * gold multipliers for coin and ring gold. StartGame resets those multipliers and the wave stage.
 * A cake's double points locks the base multiplier until the next StartGame.
 */
using UnityEngine;
 
public class DropController : Controller
{
    GoldDropper goldDropper;
    ItemDropper itemDropper;
    /// <summary>
    /// Base gold multiplier: 1 normally and 2 with double points. The coin and ring percentages are
    /// added to it, not multiplied by it.
    /// </summary>
    float fMagnificationOfGold;

    float fAdditialCoinGoldPercent;
    float fAdditialRingGoldPercent;
    /// <summary>
    /// While true, EnableDoublePoint ignores every call, so a later EnableDoublePoint(false) cannot
    /// cancel the cake's doubling. Only StartGame clears it.
    /// </summary>
    bool affectedCakedoublePoint;
    
    public DropController()
    {
        goldDropper = new GoldDropper();
        goldDropper.Initialize();

        itemDropper = new ItemDropper();
        itemDropper.Initialize();
    }
    
    public void Update()
    {
    }
    
    public void StartGame()
    {
        fMagnificationOfGold = 1f;
        fAdditialCoinGoldPercent = 0f;
        fAdditialRingGoldPercent = 0f;
        affectedCakedoublePoint = false;
        // Starts the gold dropper at stage 0 each game. The item dropper gets no stage.
        UpdateWaveStage(0f);
    }
    
    public void EndGame()
    {
    }
    
    public void UpdateWaveStage(float fCurrnetWaveStage)
    {
        goldDropper.UpdateWaveStage(fCurrnetWaveStage);
    }

    public void DropRewardObject(Monster monster)
    {
        if (monster == null)
        {
            return;
        }

        MonsterLevelInfo monsterLevelInfo = monster.GetMonsterLevelInfo();
        if (monsterLevelInfo == null)
        {
            return;
        }

        // A result of notWinningIndex means this monster drops nothing.
        int winningIndex = monsterLevelInfo.goldItemDropProbaTable.GetWinningIndex();
        if (winningIndex == ProbaTable.notWinningIndex)
        {
            return;
        }

        if (winningIndex == (int)GoldAndItemDropIndex.Item)
        {
            itemDropper.DropItem(monster);
        }
        else
        {
            // Every winning index other than Item is passed to DropGold unchanged.
            goldDropper.DropGold(monster, winningIndex);
        }
    }

    public void DropItemReward(Monster monster)
    {
        itemDropper.DropItem(monster);
    }

    public void DestroyGoldObject(DroppedGold goldObject)
    {
        goldDropper.DestroyGold(goldObject);
    }

    public void DestroyDropItemObject(DroppedItem dropItemObject)
    {
        itemDropper.DestroyDropItem(dropItemObject);
    }

    public void SetAdditialCoinGoldPercent(float fPercnet)
    {
        fAdditialCoinGoldPercent = fPercnet;
    }

    public void SetAdditialRingGoldPercent(float fPercnet)
    {
        fAdditialRingGoldPercent = fPercnet;
    }

    public float GetCoinGoldMagnification()
    {
        // Example: double points on (2) plus a coin percentage of 0.5 gives 2.5.
        return fMagnificationOfGold + fAdditialCoinGoldPercent;
    }

    public float GetRingGoldMagnification()
    {
        return fMagnificationOfGold + fAdditialRingGoldPercent;
    }

    public void EnableDoublePoint(bool enable)
    {
        if ( affectedCakedoublePoint == true )
        {
            return;
        }

        if (enable == true)
        {
            fMagnificationOfGold = 2f;
        }
        else
        {
            fMagnificationOfGold = 1f;
        }
    }

    public void EnableDoublePointByCake()
    {
        // This call must come before the flag is set. If the flag were set first, the guard would
        // return early and the multiplier would never reach 2.
        EnableDoublePoint(true);
        affectedCakedoublePoint = true;
    }
}
