/*
 * An animated sprite effect that plays its config's clip once and then hands itself back to the
 * effect controller's pool. If attached, it follows a target by copying the target's localPosition
 * plus a fixed offset every frame.
 */
using UnityEngine;

public class GeneralEffect : BaseEffect {

  tk2dAnimatedSprite anim;

  InGameManager inGameMgr;
  Vector3 toAttachPosition;
  Vector3 addPosition;

  Transform toAttachTransform;
  bool isAttached = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    base.Update();

    if (isAttached == true) {
      // If the target is destroyed or inactive, the effect stays at the target's last known
      // position.
      if (toAttachTransform != null && toAttachTransform.gameObject.activeInHierarchy == true) {
        toAttachPosition = toAttachTransform.localPosition;
      }
      transform.localPosition = toAttachPosition + addPosition;
    }
	}

  public void InitializeForReuse(GeneralEffectConfig effectConfig) {
    if (effectConfig == null) {
      return;
    }

    ReInitialize(effectConfig);
    // The sprite and callback are fetched once per instance. Pooled reuse skips this, so the
    // delegate is hooked only once.
    if (anim == null) {
      anim = GetComponent<tk2dAnimatedSprite>();
      anim.animationCompleteDelegate = AnimationCompleteDelegate;

      // The manager is needed only by the completion callback, to reach the controller's release
      // method.
      inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
    }

    anim.PlayFromFrame(effectConfig.name, 0);
    // Attachment state from an earlier use is cleared. ToAttachTransform must be called again
    // after this method to follow a new target.
    toAttachTransform = null;
    toAttachPosition = Vector3.zero;
    addPosition = Vector3.zero;
    isAttached = false;

    anim.color = Color.white;   // 혹시 오염될지도 모르니 초기화
  }

  void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
    inGameMgr.effectController.DestroyGeneralEffect(this);
  }

  public void AddLocalPosition(float addPositionX, float addPositionY, float addPositionZ) {
    addPosition = new Vector3(addPositionX, addPositionY, addPositionZ);
  }

  public void ToAttachTransform(Transform toTransform) {
    if (toTransform == null) {
      return;
    }

    toAttachTransform = toTransform;
    // The target's position is recorded now, so the first Update has a valid base even if the
    // target is already inactive.
    toAttachPosition = toTransform.localPosition;
    isAttached = true;
  }

}
