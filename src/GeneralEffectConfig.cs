/*
 * The settings and clip name for a general effect.
 */
using UnityEngine;

public class GeneralEffectConfig : BaseEffectConfig {
  public GeneralEffectType effectType;
  public string name;
}
