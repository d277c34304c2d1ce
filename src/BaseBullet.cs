/*
 * Holds the settings for a shot and the movement and end-of-life rules that every bullet type
 * shares. A bullet stays inert until InitializeForReuse gives it settings, a BulletInfo and a
 * destroy callback. After that, Update moves it up each frame. When it passes the screen height or
 * enters a collider tagged Monster, it hands itself to that callback, and the owner of the
 * callback decides what ending the bullet means.
 */
using UnityEngine;

public class BulletSettingData {
	public string bulletName;
	public Vector3 firePosition;
	public float fBulletPixelSpeed;
	public float fTimePerShoot;
	public Transform parentTransform;
	public BulletSettingData() {
	}
}

public abstract class BaseBullet : MonoBehaviour {
	public BulletDestroyedDelegate destroyDelegate;
	protected BulletInfo bulletInfo;
	protected BulletSettingData bulletSettingData;
	protected Bounds spriteBound;
	protected tk2dSprite tkSprite;
	protected bool needSpriteChange;
	
	protected BaseBullet() {
	}
	
	public bool NeedSpriteChange {
		get {
			return needSpriteChange;
		}
		set {
			needSpriteChange = value;
		}
	}
	
	protected void Awake () {
		// This is set when the object is created, so subclasses that swap sprites do the swap only
		// on their first InitializeForReuse and keep that sprite when the bullet is pooled again.
		needSpriteChange = true;
	}
	
	protected void Update () {
		if(bulletSettingData == null) {
			return;
		}
		// Speed is per second and is scaled by the frame time, so at 300 and 0.02 s the bullet
		// moves 6 units up.
		transform.Translate(Vector3.up * (bulletSettingData.fBulletPixelSpeed * Time.deltaTime));
		if(transform.position.y > InGameInfo.GetScreenHeight()) {
			DestroyBullet(this);
		}
	}
	
	protected void OnTriggerEnter(Collider other) {
		if(other.tag == "Monster") { 
			DestroyBullet(this); 
		}
	}
	
	void LateUpdate () {
    }
	
	public virtual void InitializeForReuse(BulletInfo bulletData, BulletSettingData settingData, BulletDestroyedDelegate callbackDestroy) {
		// If either argument is null the call returns early, so a pooled bullet keeps its previous
		// settings, data and callback.
		if(bulletData == null) {
			return;
		}
		if(settingData == null) {
			return;
		}
		bulletSettingData = settingData;
		bulletInfo = bulletData;
		destroyDelegate = callbackDestroy;
		transform.position = settingData.firePosition;
		transform.parent = settingData.parentTransform;
	}

	public virtual void DestroyBullet(BaseBullet baseBullet) {
		if(destroyDelegate != null) {
			destroyDelegate(baseBullet);
		}
	}
	
	public float GetDamage() {
		if(bulletInfo == null) {
			return 0.0f;
		}
		
		return bulletInfo.fDamage;
	}
}
