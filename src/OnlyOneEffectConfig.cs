/*
 * The settings and clip name for an OnlyOne effect.
 */
using UnityEngine;

public class OnlyOneEffectConfig : BaseEffectConfig {
  public OnlyOneEffectType effectType;
  public string name;
}
