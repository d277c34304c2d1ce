/*
 * Time rabbit item: starting it turns on the manager's time rabbit mode and keeps the item running
 * with no timer.
 */
using UnityEngine;

public class UsedTimeRabbit : UsedItem
{
    InGameManager inGameManager;

    public UsedTimeRabbit(ItemDescriptionInfo itemInfo) :
        base(itemInfo)
    {
        inGameManager = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));
    }

    public override void StartAffect()
    {
        base.StartAffect();

        TimeToAffect = 0f;

        // Set after base.StartAffect, which clears it, so Update never expires the item; it stays
        // in use until StopAffect is called from outside.
        NeedAliveDuringPlaying = true;

        inGameManager.EnableTimeRabbit(true);

    }

    public override void StopAffect()
    {
        base.StopAffect();

    }

    public override void Update()
    {
        base.Update();


    }
}
