/*
 * Enumerates simple effect kinds from eff_Critical at zero, and declares two parameterless
 * callback delegate types.
 */
using UnityEngine;

public enum SimpleEffectType
{
    eff_Critical = 0,
    eff_500M,
    eff_1000M,
    eff_3000M,
    eff_5000M,
    eff_10000M,
    eff_15000M,
    eff_20000M,
    eff_25000M,
    eff_30000M,
    eff_Steal_Base,
    eff_Steal_Whirl,
    eff_LuckyShot,
    eff_AllClear,
    eff_Item_Gift,
}

public delegate void ExplosionFinishDelegate();

public delegate void NoneAreaClickedDelegate();
