/*
 * An effect that is parented to a target, limited to one per target per type, and tracked by the
 * controller. It optionally expires after an applied time by asking the controller to destroy it.
 * The caller sets ObjectIdOfAttached after InitializeForReuse so that unregistration can find the
 * owner.
 */
using UnityEngine;

public class OnlyOneEffect : BaseEffect {
  tk2dAnimatedSprite anim;
  InGameManager inGameMgr;
  float fElasedTimeSinceApply;
  float fApplyTime;

  int objectIdOfAttached;
  OnlyOneEffectType effectType;

  public int ObjectIdOfAttached {
    get { return objectIdOfAttached; }
    set { objectIdOfAttached = value; }
  }

  public OnlyOneEffectType EffectType {
    get { return effectType; }
    set { effectType = value; }
  }
  
	// Use this for initialization
	void Start () {
    inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
	}
	
	// Update is called once per frame
	void Update () {
    base.Update();

    fElasedTimeSinceApply += Time.deltaTime;
    // An fApplyTime of 0 means the effect never expires on its own. For example, an fApplyTime of
    // 3 removes the effect in the first frame where the elapsed time reaches 3 s.
    if (fApplyTime != 0 && fElasedTimeSinceApply >= fApplyTime) {
      inGameMgr.effectController.DestroyOnlyOneEffect(this);
    }
	}

  public void InitializeForReuse(OnlyOneEffectConfig effectConfig, float applyTime) {
    if (effectConfig == null) {
      return;
    }

    ReInitialize(effectConfig);

    fElasedTimeSinceApply = 0;
    fApplyTime = applyTime;
    objectIdOfAttached = 0;
    // The type is taken from the config so that DestroyOnlyOneEffect can remove the right
    // dictionary entry.
    effectType = effectConfig.effectType;

    if (anim == null) {
      anim = GetComponent<tk2dAnimatedSprite>();
    }
    anim.Play(effectConfig.name);
  }
}
