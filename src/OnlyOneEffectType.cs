/*
 * Lists one-shot effect kinds; eff_OnlyOneMax comes last with value 7, the count of kinds before
 * it.
 */
using UnityEngine;

/// <summary>
/// 一度だけ発動するアイテムの種類
/// </summary>
public enum OnlyOneEffectType
{
    eff_UsedWaterShield,
    eff_UsedDoublePoint,
    eff_UsedMagicPotion1,
    eff_UsedMagicPotion2,
    eff_UsedMagicPotion3,
    eff_UsedMagicPotion4,
    eff_Heal100,
    eff_OnlyOneMax
}
