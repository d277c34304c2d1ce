/*
 * A per-target map from effect type to the live OnlyOne effect. This map enforces the rule of one
 * effect per type per target.
 */
using UnityEngine;
using System.Collections.Generic;

// 각 오브젝트(유닛)마다 사용하는 OnlyOne 이펙트를 담고 있습니다.
class OnlyOneObject {
  Dictionary<OnlyOneEffectType, OnlyOneEffect> onlyOneEffectList = new Dictionary<OnlyOneEffectType, OnlyOneEffect>();

  public void AddEffect(OnlyOneEffectType type, OnlyOneEffect effect) {
    // Dictionary.Add throws on a duplicate type, so callers check GetEffect first.
    onlyOneEffectList.Add(type, effect);
  }

  // 지시된 OnlyOne 이펙트를 반환합니다.
  public OnlyOneEffect GetEffect(OnlyOneEffectType type) {
    OnlyOneEffect result = null;
    // Returns null when the type is absent.
    onlyOneEffectList.TryGetValue(type, out result);
    return result;
  }

  public void RemoveEffectFromList(OnlyOneEffectType type) {
    onlyOneEffectList.Remove(type);
  }
}
