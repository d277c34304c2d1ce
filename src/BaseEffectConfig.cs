/*
 * Per-effect settings shared by every effect config type.
 */
using UnityEngine;

public class BaseEffectConfig {
  /// <summary>
  /// Zero means no spin. BaseEffect.Update skips the rotation call entirely in that case.
  /// </summary>
  public float fRotationRadianAxisZ = 0;
}
