/*
 * Base state machine for timed items, driven by per-frame Update calls. StartAffect resets the
 * start timer and marks the item running and not reusable. Update adds frame time until
 * TimeToAffect is reached, then calls StopAffect. While stopped and not reusable, it counts the
 * cooldown until the item can be used again. The shown subclasses set their duration and cooldown
 * after calling base.StartAffect, and override StopAffect to undo their effect.
 */
using UnityEngine;

public class UsedItem
{
    float fElapsedTimeSinceStart;
    float fElapsedTimeSinceStop;
    float cooldownTime = 0f;
    float timeToAffect = 0f;

    bool started = false;
    bool reusable = true;
    bool needCallUpdate = false;
    /// <summary>
    /// When true, Update skips the duration timer, so the item stays running until StopAffect is
    /// called from outside.
    /// </summary>
    bool needAliveDuringPlaying = false;

    public UsedItem(ItemDescriptionInfo itemInfo)
    {

    }

    public float GetElaspedTimeSinceStart()
    {
        return fElapsedTimeSinceStart;
    }

    public bool Started
    {
        get { return started; }
    }

    public bool NeedCallUpdate
    {
        get { return needCallUpdate; }
    }

    public float TimeToAffect
    {
        get { return timeToAffect; }
        set { timeToAffect = value; }
    }
    public float CooldownTime
    {
        get { return cooldownTime; }
        set { cooldownTime = value; }
    }
    public bool Reusable
    {
        get { return reusable; }
        set { reusable = value; }
    }

    public bool NeedAliveDuringPlaying
    {
        get { return needAliveDuringPlaying; }
        set { needAliveDuringPlaying = value; }
    }


    public virtual void StartAffect()
    {
        fElapsedTimeSinceStart = 0f;
        started = true;
        reusable = false;

        // Never cleared here, so once an item has started the controller calls its Update every
        // frame from then on.
        needCallUpdate = true;

        // Cleared on every start, so a subclass that needs it must set it after calling
        // base.StartAffect.
        needAliveDuringPlaying = false;

    }

    public virtual void StopAffect()
    {
        started = false;
        fElapsedTimeSinceStop = 0f;
    }

    public virtual void Release()
    {

    }

    public virtual void Update()
    {
        if (started)
        {
            if (!NeedAliveDuringPlaying)
            {
                fElapsedTimeSinceStart += Time.deltaTime;

                if (fElapsedTimeSinceStart >= timeToAffect)
                {
                    started = false;
                    StopAffect();

                    // With zero cooldown the item is reusable at once. Otherwise the else branch
                    // counts fElapsedTimeSinceStop, which StopAffect reset, up to cooldownTime.
                    // For example, with a cooldown of 1 the item becomes usable one second after
                    // it stops.
                    if (cooldownTime == 0f)
                    {
                        reusable = true;
                    }
                }
            }

        }
        else
        {
            if (!reusable)
            {
                fElapsedTimeSinceStop += Time.deltaTime;
                if (fElapsedTimeSinceStop >= cooldownTime)
                {
                    reusable = true;
                }
            }

        }


    }    

    public bool IsUsingItem()
    {
        return started;
    }

}
