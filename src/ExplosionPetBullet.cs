/*
 * An animated bullet that reports explosion hits, carrying its damage, to the Monster component of
 * any Monster-tagged collider it enters.
 */
using UnityEngine;

public class ExplosionPetBullet : AnimatedBullet {
	public ExplosionPetBullet() {
	}
	private void Awake() {
		base.Awake();
	}
	
	private void Update () {
		base.Update();
	}
    
	private void OnTriggerEnter(Collider other) {
		if(other.tag == "Monster") {
			Monster target = other.GetComponent<Monster>();
			target.HittedByExplosionBullet(GetDamage());
		}
		// The base handler runs after the hit is reported, so the damage lands before the destroy
		// callback releases this bullet.
		base.OnTriggerEnter(other);
	}
	
	public override void InitializeForReuse(BulletInfo bullet, BulletSettingData settingData, BulletDestroyedDelegate callbackDestroy) {
		base.InitializeForReuse(bullet, settingData, callbackDestroy);
	}

	public override void DestroyBullet(BaseBullet baseBullet) {
		base.DestroyBullet(baseBullet);
	}
}
