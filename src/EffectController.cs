/*
 * Creates, positions and releases the game's visual effects. The constructor loads the prefabs,
 * builds a config table for each effect kind keyed by its enum, and sets up one ComponentManager
 * per kind; effects are taken with InstantiateComponent and handed back through the Destroy
 * methods, which the effects call themselves when they finish. OnlyOne effects are tracked per
 * target object by instance ID, so a target holds at most one effect of each such type and a
 * repeat request restarts it. General, simple and text effects are parented under the "Anchor"
 * object. Update drives a timed special-attack burst that drops grey general effects at random
 * spots.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectController : Controller {
  /// <summary>
  /// A type missing from a table yields a null config, and the effect's InitializeForReuse then
  /// returns without playing or resetting anything.
  /// </summary>
  Dictionary<OnlyOneEffectType, OnlyOneEffectConfig> onlyOneConfigList;   // 이펙트 세팅
  Dictionary<GeneralEffectType, GeneralEffectConfig> generalConfigList;
  Dictionary<SimpleEffectType, SimpleEffectConfig> simpleConfigList;

  /// <summary>
  /// Keyed by Transform.GetInstanceID of the target. UseOnlyOneEffect creates entries lazily, and
  /// only DestroyAllOnlyOneObject removes them.
  /// </summary>
  Dictionary<int, OnlyOneObject> onlyOneObjectList; // 특정 오브젝트(유닛)마다 사용중인 이펙트

  /// <summary>
  /// There is one manager per effect kind, and each effect must be released to the same manager it
  /// came from.
  /// </summary>
  ComponentManager onlyOneEffectComponentMgr;
  ComponentManager generalEffectComponentMgr;
  ComponentManager simpleEffectComponentMgr;
  ComponentManager textEffectComponentMgr;

  /// <summary>
  /// The prefab fields must be loaded before PreloadComponent and every Use method run, because
  /// each of those reads a component off a prefab.
  /// </summary>
  GameObject onlyOneEffectPref;
  GameObject generalEffectPref;
  GameObject simpleEffectPref;
  GameObject textEffectPref;
  GameObject explosionMagicPotionPref;
  GameObject timeRabbitEffectPref;

  
  /// <summary>
  /// Found once by name at construction. Local positions given to the independent effects are
  /// relative to this object.
  /// </summary>
  GameObject td2dCameraAnchor;

  /// <summary>
  /// The burst is active only while this is true. Update clears it once fApplyTimeToSpecialEffect
  /// has passed.
  /// </summary>
  bool enableSpecialAttack;
  /// <summary>
  /// Counts toward the next spawn and is reset to zero after each spawn.
  /// </summary>
  float fElapsedTimeSinceUseSpecialEffect;
  /// <summary>
  /// Counts from the moment EnableSpecialAttackEffect(true) is called and ends the burst.
  /// </summary>
  float fElapsedTimeSinceStartSpecialEffect;
  float fApplyTimeToSpecialEffect;  // 특수공격에서 표시할 시간
  float fSpecialEffectIntavalTime;  // 특수공격의 간격 시간


  public EffectController() {
    onlyOneEffectPref = (GameObject)Resources.Load("GamePrefabs/OnlyOneEffectPref");
    generalEffectPref = (GameObject)Resources.Load("GamePrefabs/GeneralEffectPref");
    simpleEffectPref = (GameObject)Resources.Load("GamePrefabs/SimpleEffectPref");
    textEffectPref = (GameObject)Resources.Load("GamePrefabs/TextEffectPref");
    explosionMagicPotionPref = (GameObject)Resources.Load("GamePrefabs/ExplosionMagicPotionPref");
    timeRabbitEffectPref = (GameObject)Resources.Load("GamePrefabs/TimeRabbitEffectPref");

    InitializeOnlyOneEffectConfig();
    InitializeGeneralEffectConfig();
    InitializeSimpleEffectConfig();

    textEffectComponentMgr = new ComponentManager();
    onlyOneEffectComponentMgr = new ComponentManager();
    generalEffectComponentMgr = new ComponentManager();
    simpleEffectComponentMgr = new ComponentManager();

    onlyOneObjectList = new Dictionary<int, OnlyOneObject>();

    td2dCameraAnchor = GameObject.Find("Anchor");

    enableSpecialAttack = false;

    // With a 2.0 s duration this spawns at most about 30 effects, because 2.0 / 0.066 ≈ 30.
    fSpecialEffectIntavalTime = 0.066f;     // anim 하나를 초당 15 fps
    fApplyTimeToSpecialEffect = 2.0f;

    // The preload counts are 3, 10, 5 and 5 instances per kind.
    onlyOneEffectComponentMgr.PreloadComponent(onlyOneEffectPref.GetComponent<OnlyOneEffect>(), 3);
    generalEffectComponentMgr.PreloadComponent(generalEffectPref.GetComponent<GeneralEffect>(), 10);
    simpleEffectComponentMgr.PreloadComponent(simpleEffectPref.GetComponent<SimpleEffect>(), 5);
    textEffectComponentMgr.PreloadComponent(textEffectPref.GetComponent<TextEffect>(), 5);
  }

  /// <summary>
  /// Nothing happens here unless a burst is active.
  /// </summary>
  public void Update() {
    if (enableSpecialAttack == true) {
      fElapsedTimeSinceUseSpecialEffect += Time.deltaTime;
      fElapsedTimeSinceStartSpecialEffect += Time.deltaTime;

      // The timer is set to zero instead of having the interval subtracted, so the overshoot from
      // a long frame is dropped and the spawn rate can only fall below one per interval.
      if (fElapsedTimeSinceUseSpecialEffect >= fSpecialEffectIntavalTime) {
        fElapsedTimeSinceUseSpecialEffect = 0.0f;
        // Random.Range with ints excludes the maximum. For example, with left −240 and right 240,
        // X falls in −190..189, which keeps spawns 50 units in from each side. The Y range uses
        // −100 from the up bound and +200 from the down bound.
        int randomPositionX = Random.Range((int)(InGameInfo.GetLeftLocalPositionX() + 50), (int)(InGameInfo.GetRightLocalPositionX() - 50));
        int randomPositionY = Random.Range((int)(InGameInfo.GetUpLocalPositionY() - 100), (int)(InGameInfo.GetDownLocalPositionY() + 200));

        // The z of −2.0 becomes −2.001 after the general-effect z bias. The colour tints the
        // sprite grey at full alpha.
        UseIndependentGeneralEffect(GeneralEffectType.eff_SpecialAttack, new Vector3(randomPositionX, randomPositionY, -2.0f), new Color(0.47f, 0.47f, 0.47f, 1.0f));
      }

      // The check runs after the spawn, so the frame that ends the burst can still produce one
      // last effect.
      if (fElapsedTimeSinceStartSpecialEffect >= fApplyTimeToSpecialEffect) {
        enableSpecialAttack = false;
      }
    }
  }

  public void StartGame() {
    
  }

  public void EndGame() {
  }

  public void UpdateWaveStage(float fCurrnetWaveStage) {
  }

  // OnlyOne 이펙트의 config 정보를 초기화한다.
  private void InitializeOnlyOneEffectConfig() {
    // Dictionary.Add throws on a repeated key, so each enum value may appear only once. The name
    // is the animation clip that the effect plays.
    onlyOneConfigList = new Dictionary<OnlyOneEffectType, OnlyOneEffectConfig>();
    OnlyOneEffectConfig newConfig = null;

    // Eff_UsedWaterShield
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_UsedWaterShield;
    newConfig.name = "Eff_UsedWaterShield";
    // This makes BaseEffect.Update rotate the shield by −10 × deltaTime around Z every frame while
    // it is shown.
    newConfig.fRotationRadianAxisZ = -10f;
    onlyOneConfigList.Add(newConfig.effectType, newConfig);

    // Eff_UsedDoublePoint
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_UsedDoublePoint;
    newConfig.name = "Eff_UsedDoublePoint";
    onlyOneConfigList.Add(newConfig.effectType, newConfig);

    // Eff_UsedMagicPotion1
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_UsedMagicPotion1;
    newConfig.name = "Eff_UsedMagicPotion1";
    onlyOneConfigList.Add(newConfig.effectType, newConfig);

    // Eff_UsedMagicPotion2
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_UsedMagicPotion2;
    newConfig.name = "Eff_UsedMagicPotion2";
    onlyOneConfigList.Add(newConfig.effectType, newConfig);

    // Eff_UsedMagicPotion3
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_UsedMagicPotion3;
    newConfig.name = "Eff_UsedMagicPotion3";
    onlyOneConfigList.Add(newConfig.effectType, newConfig);

    // Eff_UsedMagicPotion4
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_UsedMagicPotion4;
    newConfig.name = "Eff_UsedMagicPotion4";
    onlyOneConfigList.Add(newConfig.effectType, newConfig);

    // Eff_Heal100
    newConfig = new OnlyOneEffectConfig();
    newConfig.effectType = OnlyOneEffectType.eff_Heal100;
    newConfig.name = "Eff_Heal100";
    onlyOneConfigList.Add(newConfig.effectType, newConfig);
  }

  // General 이펙트의 config 정보를 초기화한다.
  private void InitializeGeneralEffectConfig() {
    // Every general effect here has default settings except CharacterHitted, which spins like the
    // water shield.
    generalConfigList = new Dictionary<GeneralEffectType, GeneralEffectConfig>();
    GeneralEffectConfig newConfig = null;

    // Eff_CatchGold
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_CatchGold;
    newConfig.name = "Eff_CatchGold";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_CatchCandy
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_CatchCandy;
    newConfig.name = "Eff_CatchCandy";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_CatchItem
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_CatchItem;
    newConfig.name = "Eff_CatchItem";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_MonsterHitted
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_MonsterHitted;
    newConfig.name = "Eff_MonsterHitted";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_CharacterHitted
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_CharacterHitted;
    newConfig.name = "Eff_CharacterHitted";
    newConfig.fRotationRadianAxisZ = -10f;
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_SpecialAttack
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_SpecialAttack;
    newConfig.name = "Eff_SpecialAttack";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_MonsterDead
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_MonsterDead;
    newConfig.name = "Eff_MonsterDead";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_JackCardExplosion
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_JackCardExplosion;
    newConfig.name = "Eff_JackCardExplosion";
    generalConfigList.Add(newConfig.effectType, newConfig);

    // Eff_HighScoreAtTop
    newConfig = new GeneralEffectConfig();
    newConfig.effectType = GeneralEffectType.eff_HighScoreAtTop;
    newConfig.name = "Eff_HighScoreAtTop";
    generalConfigList.Add(newConfig.effectType, newConfig);
  }

  // Simple 이펙트의 config 정보를 초기화한다.
  private void InitializeSimpleEffectConfig() {
    // The names here are the animation clip names, and they do not follow the enum names.
    simpleConfigList = new Dictionary<SimpleEffectType, SimpleEffectConfig>();
    SimpleEffectConfig newConfig = null;

    //eff_Critical
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_Critical;
    newConfig.name = "ef_critical_2x";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_500M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_500M;
    newConfig.name = "ef_score_500m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_1000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_1000M;
    newConfig.name = "ef_score_1000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_3000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_3000M;
    newConfig.name = "ef_score_3000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_5000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_5000M;
    newConfig.name = "ef_score_5000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_10000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_10000M;
    newConfig.name = "ef_score_10000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_15000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_15000M;
    newConfig.name = "ef_score_15000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_20000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_20000M;
    newConfig.name = "ef_score_20000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_25000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_25000M;
    newConfig.name = "ef_score_25000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_30000M
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_30000M;
    newConfig.name = "ef_score_30000m";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_Steal_Base
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_Steal_Base;
    newConfig.name = "ef_steal_base";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_Steal_Whirl
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_Steal_Whirl;
    newConfig.name = "ef_steal_whirl";
    // This spins twice as fast as the −10 used by the other rotating effects.
    newConfig.fRotationRadianAxisZ = -20.0f;
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_LuckyShot
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_LuckyShot;
    newConfig.name = "ef_lucky";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_AllClear
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_AllClear;
    newConfig.name = "ef_allclear";
    simpleConfigList.Add(newConfig.effectType, newConfig);

    //eff_Item_Gift
    newConfig = new SimpleEffectConfig();
    newConfig.effectType = SimpleEffectType.eff_Item_Gift;
    newConfig.name = "ef_item_gift";
    // This is the only simple config that turns tweenScaling off. Every other simple config keeps
    // the default of true.
    newConfig.tweenScaling = false;
    simpleConfigList.Add(newConfig.effectType, newConfig);
  }

  // Get Method
  //****************************************************************************************************//
  private OnlyOneEffect UseOnlyOneEffect(Transform toAttachTransform, OnlyOneEffectType effectType, float applyTime) {
    // A missing entry leaves toAttachObject null, which triggers creation of the per-target record
    // just below.
    OnlyOneObject toAttachObject = null;
    onlyOneObjectList.TryGetValue(toAttachTransform.GetInstanceID(), out toAttachObject);

    if (toAttachObject == null) {
      toAttachObject = new OnlyOneObject();
      onlyOneObjectList.Add(toAttachTransform.GetInstanceID(), toAttachObject);
    }

    // If this target already has an effect of this type, the same instance is reused.
    // InitializeForReuse then restarts its animation and its timer instead of stacking a second
    // copy.
    OnlyOneEffect result = toAttachObject.GetEffect(effectType);
    if (result == null) {
      // 리스트에 없다면 새롭게 생성한다.
      result = (OnlyOneEffect)onlyOneEffectComponentMgr.InstantiateComponent(onlyOneEffectPref.GetComponent<OnlyOneEffect>());
      // Registering the effect here is what lets later calls for the same target and type find it.
      // DestroyOnlyOneEffect undoes this registration.
      toAttachObject.AddEffect(effectType, result);      
    }

    OnlyOneEffectConfig newConfig = null;
    onlyOneConfigList.TryGetValue(effectType, out newConfig);
    // InitializeForReuse also clears the effect's attached ID. UseDependentOnlyOneEffect sets it
    // again afterwards, so this method must not be called on its own.
    result.InitializeForReuse(newConfig, applyTime);

    return result;
  }

  private GeneralEffect UseGeneralEffect(GeneralEffectType effectType) {
    // The instance plays its clip in InitializeForReuse and returns itself to this pool when the
    // clip completes.
    GeneralEffect result = (GeneralEffect)generalEffectComponentMgr.InstantiateComponent(generalEffectPref.GetComponent<GeneralEffect>());
    GeneralEffectConfig newConfig = null;
    generalConfigList.TryGetValue(effectType, out newConfig);
    result.InitializeForReuse(newConfig);
    // The effect is parented after initialisation, so callers set localPosition relative to the
    // anchor afterwards.
    result.transform.parent = td2dCameraAnchor.transform;

    return result;
  }

  private SimpleEffect UseSimpleEffect(SimpleEffectType effectType, float fApplyTime) {
    SimpleEffect result = (SimpleEffect)simpleEffectComponentMgr.InstantiateComponent(simpleEffectPref.GetComponent<SimpleEffect>());
    SimpleEffectConfig newConfig = null;
    simpleConfigList.TryGetValue(effectType, out newConfig);
    result.InitializeForReuse(newConfig, fApplyTime);
    result.transform.parent = td2dCameraAnchor.transform;

    return result;
  }

  // Set Method
  //****************************************************************************************************//


  public void UseDependentOnlyOneEffect(Transform toAttachTransform, OnlyOneEffectType effectType, float applyTime, bool upToAttachedObject) {
    // This overload uses zero offsets.
    UseDependentOnlyOneEffect(toAttachTransform, effectType, applyTime, upToAttachedObject, 0, 0, 0);
  }

  /// <summary>
  /// An applyTime of 0 keeps the effect until it is destroyed explicitly. Any other value makes it
  /// remove itself after that many seconds.
  /// </summary>
  public void UseDependentOnlyOneEffect(Transform toAttachTransform, OnlyOneEffectType effectType, float applyTime, bool upToAttachedObject, float addPositionX, float addPositionY, float addPositionZ) {
    if (toAttachTransform == null) {
      return;
    }

    OnlyOneEffect newEffect = UseOnlyOneEffect(toAttachTransform, effectType, applyTime);
    
    if (newEffect == null) {
      return;
    }

    // The effect becomes a child of the target, so it moves with the target with no per-frame
    // work.
    newEffect.transform.parent = toAttachTransform;
    // A small z bias puts the effect on one side or the other of the target in depth: −0.001 when
    // upToAttachedObject is true and +0.001 otherwise. The caller's offsets are added on top.
    if (upToAttachedObject) {
      newEffect.transform.localPosition = new Vector3(0 + addPositionX, 0 + addPositionY, -0.001f + addPositionZ);
    }else {
      newEffect.transform.localPosition = new Vector3(0 + addPositionX, 0 + addPositionY, 0.001f + addPositionZ);
    }

    // This runs after InitializeForReuse, which zeroes the ID. DestroyOnlyOneEffect(effect) uses
    // this ID to find and unregister the owning record.
    newEffect.ObjectIdOfAttached = toAttachTransform.GetInstanceID();
  }

  public void UseIndependentGeneralEffect(GeneralEffectType effectType, Vector3 localPosition) {
    GeneralEffect newEffect = UseGeneralEffect(effectType);
    if (newEffect == null) {
      return;
    }

    // localPosition is a Vector3 struct passed by value, so only this copy is shifted by −0.001 in
    // z.
    localPosition.z -= 0.001f;
    newEffect.transform.localPosition = localPosition;
  }

  public void UseIndependentGeneralEffect(GeneralEffectType effectType, Vector3 localPosition, Color addColor) {
    GeneralEffect newEffect = UseGeneralEffect(effectType);

    if (newEffect == null) {
      return;
    }

    localPosition.z -= 0.001f;
    newEffect.transform.localPosition = localPosition;

    // The tint stays on the pooled instance until GeneralEffect.InitializeForReuse resets the
    // colour to white on its next use.
    tk2dAnimatedSprite sprite = newEffect.gameObject.GetComponent<tk2dAnimatedSprite>();
    sprite.color = addColor;    
  }

  /// <summary>
  /// A simple effect lasts 1.0 s unless fApplyTime is given.
  /// </summary>
  public void UseIndependentSimpleEffect(SimpleEffectType effectType, Vector3 localPosition, float fApplyTime = 1.0f) {
    SimpleEffect newEffect = UseSimpleEffect(effectType, fApplyTime);
    if (newEffect == null) {
      return;
    }

    localPosition.z -= 0.001f;
    newEffect.transform.localPosition = localPosition;
  }

  public void UseIndependentTextEffect(string message, Vector3 localPosition, float applyTime, float scaleMagnification = 1.0f, TextAnchor textAnchor = TextAnchor.MiddleCenter) {
    // Text effects come from their own pool and skip the config lookup. InitializeForReuse runs
    // first, then the text and its lifetime are set, the effect is parented, and the scale and
    // anchor are applied.
    TextEffect newEffect = (TextEffect)textEffectComponentMgr.InstantiateComponent(textEffectPref.GetComponent<TextEffect>());
    newEffect.InitializeForReuse();
    newEffect.SettingText(message, applyTime);
    newEffect.transform.parent = td2dCameraAnchor.transform;
    newEffect.SettingScale(scaleMagnification);
    newEffect.SettingTextAnchor(textAnchor);

    localPosition.z -= 0.001f;
    newEffect.transform.localPosition = localPosition;
  }

  // 오브젝트에 붙는 타입
  public void UseDependentGeneralEffect(Transform toAttachTransform, GeneralEffectType effectType, bool upToAttachedObject, float addPositionX, float addPositionY, float addPositionZ) {
    if (toAttachTransform == null) {
      return;
    }

    GeneralEffect newEffect = UseGeneralEffect(effectType);
    if (newEffect == null) {
      return;
    }

    // The depth bias is folded into the offset. For example, upToAttachedObject with addPositionZ
    // 0 gives an offset z of −0.001.
    if (upToAttachedObject) {
      addPositionZ += -0.001f;
    }
    else {
      addPositionZ += 0.001f;
    }

    // The effect stays under the anchor and is not parented to the target. Instead,
    // GeneralEffect.Update copies the target's localPosition plus this offset every frame.
    newEffect.ToAttachTransform(toAttachTransform);
    newEffect.AddLocalPosition(addPositionX, addPositionY, addPositionZ);
  }

  public void UseDependentGeneralEffect(Transform toAttachTransform, GeneralEffectType effectType, bool upToAttachedObject) {
    UseDependentGeneralEffect(toAttachTransform, effectType, upToAttachedObject, 0, 0, 0);
  }

  /// <summary>
  /// GeneralEffect calls this from its animation-complete callback to return itself to the pool.
  /// </summary>
  public void DestroyGeneralEffect(GeneralEffect effect) {
    generalEffectComponentMgr.ReleaseComponent(effect);
  }

  public void DestroySimpleEffect(SimpleEffect effect) {
    simpleEffectComponentMgr.ReleaseComponent(effect);
  }

  public void DestroyTextEffect(TextEffect effect) {
    textEffectComponentMgr.ReleaseComponent(effect);
  }

  /// <summary>
  /// The effect is unregistered from its owner's record before release, so the next
  /// UseOnlyOneEffect for that target and type creates a fresh instance rather than reusing a
  /// released one. If no record matches the stored ID, the effect is only released.
  /// </summary>
  public void DestroyOnlyOneEffect(OnlyOneEffect effect) {
    if (effect == null) {
      return;
    }

    OnlyOneObject targetObject = null;
    if (onlyOneObjectList.TryGetValue(effect.ObjectIdOfAttached, out targetObject)) {
      targetObject.RemoveEffectFromList(effect.EffectType);
    }

    onlyOneEffectComponentMgr.ReleaseComponent(effect);
  }

  /// <summary>
  /// This overload reads the instance ID from the Transform. If the target has no effect of that
  /// type, GetEffect returns null and the call ends at the null check.
  /// </summary>
  public void DestroyOnlyOneEffect(Transform toAttachTransform, OnlyOneEffectType effectType) {
    OnlyOneObject targetObject = null;
    if (onlyOneObjectList.TryGetValue(toAttachTransform.GetInstanceID(), out targetObject)) {
      OnlyOneEffect effect = targetObject.GetEffect(effectType);
      DestroyOnlyOneEffect(effect);
    }
  }

  public void DestroyOnlyOneEffect(int idOfAttached, OnlyOneEffectType effectType) {
    OnlyOneObject targetObject = null;
    if (onlyOneObjectList.TryGetValue(idOfAttached, out targetObject)) {
      OnlyOneEffect effect = targetObject.GetEffect(effectType);
      DestroyOnlyOneEffect(effect);
    }
  }
  
  /// <summary>
  /// Enabling resets both timers, so calling it during a burst extends the burst to a full 2.0 s
  /// from now. Disabling stops spawning at once and leaves the timers as they are.
  /// </summary>
  public void EnableSpecialAttackEffect(bool enable) {    
    if (enable == true) {
      enableSpecialAttack = true;
      fElapsedTimeSinceUseSpecialEffect = 0.0f;
      fElapsedTimeSinceStartSpecialEffect = 0.0f;
    }
    else {
      enableSpecialAttack = false;
    }
  }

  public void EnableMagicPotion(bool enable, Transform toAttachTransform) {
    if (toAttachTransform == null) {
      return;
    }

    if (enable == true) {
      // The applyTime of 0 keeps all four layers until they are disabled. With the +0.001 bias,
      // the z offsets become 0.0009, 0.0008, 0.0007 and 0.0006, which stacks the layers in a fixed
      // order. The second layer is also shifted −190 in Y.
      UseDependentOnlyOneEffect(toAttachTransform, OnlyOneEffectType.eff_UsedMagicPotion1, 0, false, 0, 0, -0.0001f);
      UseDependentOnlyOneEffect(toAttachTransform, OnlyOneEffectType.eff_UsedMagicPotion2, 0, false, 0, -190f, -0.0002f);
      UseDependentOnlyOneEffect(toAttachTransform, OnlyOneEffectType.eff_UsedMagicPotion3, 0, false, 0, 0, -0.0003f);
      UseDependentOnlyOneEffect(toAttachTransform, OnlyOneEffectType.eff_UsedMagicPotion4, 0, false, 0, 0, -0.0004f);
    }
    else {
      DestroyOnlyOneEffect(toAttachTransform.GetInstanceID(), OnlyOneEffectType.eff_UsedMagicPotion1);
      DestroyOnlyOneEffect(toAttachTransform.GetInstanceID(), OnlyOneEffectType.eff_UsedMagicPotion2);
      DestroyOnlyOneEffect(toAttachTransform.GetInstanceID(), OnlyOneEffectType.eff_UsedMagicPotion3);
      DestroyOnlyOneEffect(toAttachTransform.GetInstanceID(), OnlyOneEffectType.eff_UsedMagicPotion4);
    }
  }

  public void UseMagicPotionExplosionEffect(Vector3 localPosition) {
    // This object is created outside the pools. ExplosionMagicPotion destroys its own GameObject
    // when its TweenScale finishes.
    ExplosionMagicPotion newObject = (ExplosionMagicPotion)Object.Instantiate(explosionMagicPotionPref.GetComponent<ExplosionMagicPotion>());
    newObject.transform.parent = td2dCameraAnchor.transform;
    newObject.transform.localPosition = localPosition;
  }

  public void UseTimeRabbitEffect() {
    // The rabbit effect is also created outside the pools, and this method keeps no reference to
    // it.
    GameObject timeRabbitObject = (GameObject)Object.Instantiate(timeRabbitEffectPref);
    timeRabbitObject.transform.parent = td2dCameraAnchor.transform;
  }

  /// <summary>
  /// This is used when a target object goes away.
  /// </summary>
  public void DestroyAllOnlyOneObject(int instanceIdOfAttached) {
    // Walks every type below eff_OnlyOneMax, so any new type must be declared before it.
    for (uint effectId = 0; effectId < (uint)OnlyOneEffectType.eff_OnlyOneMax; ++effectId) {
      DestroyOnlyOneEffect(instanceIdOfAttached, (OnlyOneEffectType)effectId);
    }

    // The record is dropped after its effects are released, so a later UseOnlyOneEffect for the
    // same ID starts with a new, empty record.
    onlyOneObjectList.Remove(instanceIdOfAttached);
  }
}
