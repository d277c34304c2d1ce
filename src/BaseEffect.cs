/*
 * Base for the pooled effects: ReInitialize stores a config and clears the local rotation, and
 * Update then spins the object around Z at the config's rate times deltaTime. Update does nothing
 * until a config is set.
 */
using UnityEngine;

public class BaseEffect : MonoBehaviour {

  BaseEffectConfig baseConfig;

	// Use this for initialization
	protected void Start () {
	
	}
	
	// Update is called once per frame
	protected void Update () {

    if (baseConfig == null) {
      return;
    }

    if (baseConfig.fRotationRadianAxisZ != 0) {
      transform.RotateAround(Vector3.forward, baseConfig.fRotationRadianAxisZ * Time.deltaTime);
    }
	}

  protected void ReInitialize(BaseEffectConfig effectConfig) {
    if (effectConfig == null) {
      return;
    }

    baseConfig = effectConfig;
    // Reused instances may still carry the spin from an earlier use, so the rotation is reset
    // before the new config drives it again.
    transform.localRotation = Quaternion.identity;
  }

}
