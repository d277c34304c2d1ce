/*
 * Enumerates general effect kinds; eff_GeneralMax comes last, so its value equals the count before
 * it.
 */
using UnityEngine;

public enum GeneralEffectType
{
    eff_CatchGold,
    eff_CatchCandy,
    eff_CatchItem,
    eff_MonsterHitted,       // カードモンスターが攻撃を受けたとき
    eff_CharacterHitted,
    eff_SpecialAttack,
    eff_MonsterDead,
    eff_JackCardExplosion,
    eff_HighScoreAtTop,
    eff_GeneralMax,
}
