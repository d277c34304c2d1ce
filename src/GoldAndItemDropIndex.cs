/*
 * Gold1 to Gold6 take 0 to 5 and Item takes 6; a bullet settings struct follows.
 */
using UnityEngine;

public enum GoldAndItemDropIndex
{
    Gold1 = 0,
    Gold2,
    Gold3,
    Gold4,
    Gold5,
    Gold6,
    Item,
}

internal struct BulletConfig
{
    public float fPixelSpeedPerSec;
    public float fShotCountPerSec;
    public int maxBulletLevel;
}
