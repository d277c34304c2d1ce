/*
 * Fires bullets of one type from a ComponentManager pool. InitializeBulletForReuse destroys the
 * current pool and preloads inactive copies of a prefab. UseBullet and MakeBullet take an instance
 * and give it DestroyBullet as its callback, so each bullet that ends first notifies
 * destroyDelegate and then goes back to the pool.
 */
using UnityEngine;

public class BulletLauncherPerType {
	private ComponentManager bulletComponetMgr;
	public BulletDestroyedDelegate destroyDelegate;
	
	public BulletLauncherPerType() {
		bulletComponetMgr = new ComponentManager();
	}
	public void InitializeBulletForReuse(BaseBullet bulletPrefabs, int count) {
		bulletComponetMgr.Clear();
		bulletComponetMgr.PreloadComponent(bulletPrefabs, count); 
	}
	public void UseBullet(BaseBullet bulletPrefabs, BulletInfo bulletInfo, BulletSettingData sttingData) {
		BaseBullet newBullet = (BaseBullet) bulletComponetMgr.InstantiateComponent(bulletPrefabs);
		newBullet.InitializeForReuse(bulletInfo, sttingData,new BulletDestroyedDelegate(DestroyBullet));
	}
	public BaseBullet MakeBullet(BaseBullet bulletPrefabs, BulletInfo bulletInfo, BulletSettingData sttingData, BulletDestroyedDelegate callBackBulletDestroyed) {
		BaseBullet newBullet = (BaseBullet) bulletComponetMgr.InstantiateComponent(bulletPrefabs);
		newBullet.InitializeForReuse(bulletInfo, sttingData, new BulletDestroyedDelegate(DestroyBullet));
		// Only one outside callback is held, so each MakeBullet call replaces it for every live
		// bullet, including those launched earlier.
		destroyDelegate = callBackBulletDestroyed;
		return newBullet;
	}
	private void DestroyBullet(BaseBullet baseBullet) {
		if(destroyDelegate != null) {
			destroyDelegate(baseBullet);
		}
		bulletComponetMgr.ReleaseComponent(baseBullet);
	}
}
