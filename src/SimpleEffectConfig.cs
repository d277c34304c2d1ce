/*
 * The settings and clip name for a simple effect.
 */
using UnityEngine;

public class SimpleEffectConfig : BaseEffectConfig {
  public SimpleEffectType effectType;
  public string name;
  public bool tweenScaling = true;
}
