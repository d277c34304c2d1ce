/*
 * Runs one pooled enemy card that falls down the screen after MonsterController places it in a
 * row. It tracks its HP against a shared MonsterLevelInfo, plays hit feedback on bullet contact,
 * and takes damage through Hitted, HittedByExplosionBullet, Damaged or Stolen. Death goes through
 * Die, which reports to MonsterController for scoring, kill count and pool release. Crossing a
 * fixed distance below the top of the screen triggers a single steal check. MonsterLevelInfo and
 * MonsterDefaultDropProba hold per-level stats and base drop percentages.
 */
using UnityEngine;

public class Monster : MonoBehaviour 
{
	/// <summary>
	/// Per-spawn state, overwritten on each InitializeForReuse.
	/// </summary>
	private class ActivatedMonster
	{
		public int lineNumber;
		public int positionIndex;
		public int level;		
		public float fHp;
		public bool alive;
		public string clipNameHitted;
		public string clipNameIdle;
	}
		
	private InGameManager inGameMgr;
	
	private ActivatedMonster activatedMonster = new ActivatedMonster();
	private tk2dAnimatedSprite anim;
	private WelrelioProgressBar hpBar;
	private MonsterLevelInfo monsterLevelInfo;
	
	private BoxCollider boxCollider;	
	/// <summary>
	/// Captured once in Awake so that the collider enlargement done by Stolen can be undone when
	/// the instance is reused.
	/// </summary>
	private Vector3 orginBoxColliderSize;
	
	private int attachedFriendObjectID;
	/// <summary>
	/// When set, the next unpaused Update calls Die.
	/// </summary>
	private bool willDieDuringUpdate;
	private bool isAttachedFriendObject;
	private bool paused;
	private bool wasStolen;
	/// <summary>
	/// Makes sure CheckMonsterStolen runs at most once per spawn.
	/// </summary>
	private bool passedbyStealLine;
	
	public bool WillDieDuringUpdate
	{
		get{
			return willDieDuringUpdate;
		}
		set{
			willDieDuringUpdate = value;
		}
	}
	
	public bool IsAttachedFriendObject
	{
		get{
			return isAttachedFriendObject;
		}
	}
	
	public int AttachedFriendObjectID
	{
		get{
			return attachedFriendObjectID;
		}
	}
	
	public bool WasStolen
	{
		get{
			return wasStolen;
		}
	}	
	
	public int GetLevel()
	{
		return activatedMonster.level;
	}
	
	public int GetLineNumber()
	{
		return activatedMonster.lineNumber;
	}
	
	public bool Alive()
	{
		return activatedMonster.alive;
	}
	
	public int GetPositionIndex()
	{
		return activatedMonster.positionIndex;
	}
	
	void Awake()
	{
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
		anim = GetComponent<tk2dAnimatedSprite>();
		
		GameObject hpBarObject = transform.Find("hpBar").gameObject;		
		hpBar = hpBarObject.GetComponent<WelrelioProgressBar>();
		boxCollider = gameObject.GetComponent<BoxCollider>();
		orginBoxColliderSize = boxCollider.size;
	}
	
	void Update()
	{
		if(paused){
			return;
		}
		
		if(willDieDuringUpdate){
			Die();
		}
		
		transform.Translate(Vector3.down * inGameMgr.monsterController.GetMonsterPixelSpeed() * Time.deltaTime);
		CheckPassbyStealLine();
		
		// Leaving through the bottom marks the monster dead and releases it without Die, so no
		// score, kill count, sound or drop is produced.
		if(transform.localPosition.y < InGameInfo.GetDownLocalPositionY()){
			activatedMonster.alive = false;
			inGameMgr.monsterController.DestroyMonster(this);
		}		
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(activatedMonster.alive == false){
			return;
		}		
		
		// Bullet contact only plays the hit sound, animation and effect; damage is applied
		// separately through Hitted.
		if(other.tag == "Bullet") {
			
			inGameMgr.soundController.PlayOneShotSound(SoundType.CardMonsterHit);
			anim.Play(activatedMonster.clipNameHitted);
			// When the hit clip finishes, the idle clip resumes.
			anim.animationCompleteDelegate = HittedCompleteDelegate;
			inGameMgr.effectController.UseDependentGeneralEffect(transform, GeneralEffectType.eff_MonsterHitted, true, 0, -70, 0);
			return;
		}
		
		// Jack contact kills outright through Die, so score and drops still apply.
		if( other.tag == "Jack") {
			Die();
			return;
		}
	}
	
	public void Hitted(float fDamage)
	{
		if(activatedMonster.alive == false){
			return;
		}		
		
		// A critical hit doubles the damage; the chance starts at 3 in StartGame.
		if(InGameInfo.proba.IsWinning(inGameMgr.monsterController.GetMonsterCriticalProba())){
			fDamage *= 2.0f;
			Vector3 effectPosition = transform.localPosition;
			effectPosition.y += -70;
			inGameMgr.effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_Critical, effectPosition, 1.5f);
			inGameMgr.soundController.PlayOneShotSound(SoundType.Critical);
		}
		
		// A lucky shot is rolled after the critical roll and replaces the damage with the full
		// level HP, killing any monster that has not healed above it.
		if(InGameInfo.proba.IsWinning(inGameMgr.monsterController.GetMonsterLuckyShotProba())){
			fDamage = monsterLevelInfo.fHp;
			inGameMgr.effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_LuckyShot, transform.localPosition, 1.5f);
			inGameMgr.soundController.PlayOneShotSound(SoundType.LuckyShot);
		}
		
		Damaged(fDamage);
	}
	
	/// <summary>
	/// MonsterController spreads half of the damage to row neighbours, and this monster then takes
	/// the full amount.
	/// </summary>
	public void HittedByExplosionBullet(float fDamage)
	{
		inGameMgr.monsterController.ExplosionDamage(fDamage, this);
		Damaged(fDamage);
	}
	
	public void Damaged(float fDamage)
	{
		if(activatedMonster.alive == false){
			return;
		}
		
		if(!hpBar.gameObject.activeSelf){
			hpBar.gameObject.SetActive(true);
		}
		
		activatedMonster.fHp -= fDamage;
		// The bar fraction is current HP over level HP: a level-1 card (110 HP) that has taken 55
		// shows 0.5.
		hpBar.Percentage = activatedMonster.fHp / monsterLevelInfo.fHp;
				
		if(activatedMonster.fHp <= 0){
			Die();
		}
	}
		
	private void HittedCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		anim.Play(activatedMonster.clipNameIdle);
	}
	
	public void InitializeForReuse(int lineNumber, int positionIndex, MonsterLevelInfo monsterInfo)
	{
		activatedMonster.lineNumber = lineNumber;
		activatedMonster.positionIndex = positionIndex;
		activatedMonster.level = monsterInfo.level;		
		activatedMonster.fHp = monsterInfo.fHp;
		activatedMonster.alive = true;
		// Clip names are built from the level name, for example CardLv1 gives CardLv1Idle.
		activatedMonster.clipNameIdle = monsterInfo.name + "Idle";
		activatedMonster.clipNameHitted = monsterInfo.name + "Hitted";
		
		monsterLevelInfo = monsterInfo;
		willDieDuringUpdate = false;
		paused = false;
		wasStolen = false;
		passedbyStealLine = false;
		
		anim.Play(activatedMonster.clipNameIdle);
		Collider boxCollider = GetComponent<Collider>();
		boxCollider.enabled = true;

		attachedFriendObjectID = 0;
		isAttachedFriendObject = false;
		hpBar.Percentage = 1;
		// The HP bar stays hidden until the first Damaged call.
		hpBar.gameObject.SetActive(false);
		
		// Undoes the half scale and doubled collider that Stolen applies.
		this.boxCollider.size = orginBoxColliderSize;
		transform.localScale = new Vector3(1,1,1);
	}	
	
	public void Die()
	{
		// The alive guard means a second Die call does nothing, so the score is counted only once.
		if(activatedMonster.alive == false){
			return;
		}
				
		activatedMonster.alive = false;
		Collider boxCollider = GetComponent<Collider>();
		boxCollider.enabled = false;
		
		// MonsterDead reads the position and line data, so it runs before DestroyMonster releases
		// the instance.
		inGameMgr.monsterController.MonsterDead(this);
		inGameMgr.monsterController.IncreaseMonsterKillCount();
		inGameMgr.monsterController.DestroyMonster(this);
		
		if(transform.localPosition.y < 0){
			inGameMgr.soundController.PlayOneShotSound(SoundType.CardMonsterDie2);
		}
		else{
			inGameMgr.soundController.PlayOneShotSound(SoundType.CardMonsterDie);
		}
		
		inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_MonsterDead, transform.localPosition);		
	}
	
	public void CheckPassbyStealLine()
	{
		if(passedbyStealLine == true){
			return ;
		}
		
		float screenHeight = InGameInfo.GetScreenHeight();
		// Distance is measured downward from the screen height in world y, and the check fires
		// once the monster is 300 or more below the top.
		float distanceFromTop = screenHeight -  transform.position.y;
		if(distanceFromTop >= 300){
			passedbyStealLine = true;
			inGameMgr.monsterController.CheckMonsterStolen(this);
		}
	}
	
	public void SettingAttachFriendObjectID(int objectID)
	{
		attachedFriendObjectID = objectID;
		isAttachedFriendObject = true;
	}
	
	public void EnablePause(bool enable){
		paused = enable;	
	}
	
	public MonsterLevelInfo GetMonsterLevelInfo()
	{
		return monsterLevelInfo;
	}	
	
	public float GetScore()
	{
		// Returns 0 before the first InitializeForReuse.
		if(monsterLevelInfo == null){
			return 0;
		}
		
		return monsterLevelInfo.fScore;
	}
	
	public Vector3 GetHpBarPosition()
	{
		// Gives the bar's position in the anchor's space, where MonsterDead places the score text.
		return hpBar.transform.localPosition + this.transform.localPosition;
	}
	
	//Steal
	public void Stolen()
	{		
		// Stealing deals half of the level HP, which kills a monster already at half HP or less.
		// The half scale with a doubled collider keeps the hit area the same size on screen (0.5 ×
		// 2 = 1).
		wasStolen = true;
		Damaged(monsterLevelInfo.fHp / 2);
		
		transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		boxCollider.size = new Vector3(orginBoxColliderSize.x * 2,  orginBoxColliderSize.y * 2, orginBoxColliderSize.z);		
	}	
}
/// <summary>
/// One instance per level is shared by every monster of that level, so rebuilding
/// goldItemDropProbaTable affects all of them.
/// </summary>
public class MonsterLevelInfo
{	
	public int level;
	public float fHp; 
	public float fScore;
	public string name;
	public MonsterDefaultDropProba defaultDropProba = new MonsterDefaultDropProba();	
	public ProbaTable goldItemDropProbaTable = new ProbaTable(0.1f);		
}
/// <summary>
/// Base drop percentages. In MonsterController's table build, gold1 is replaced by whatever remains
/// of 100.
/// </summary>
public class MonsterDefaultDropProba
{	
	public float gold1;
	public float gold2;
	public float gold3;
	public float gold4;
	public float gold5;
	public float gold6;
	public float item;	
}
