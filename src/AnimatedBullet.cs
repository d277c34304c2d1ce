/*
 * A bullet drawn by a tk2d animated sprite. On its first reuse it plays the clip named by the
 * setting's bulletName and stores that sprite's bounds.
 */
using UnityEngine;

public class AnimatedBullet : BaseBullet
{
	public AnimatedBullet() {
	}
	
	public override void InitializeForReuse(BulletInfo bullet, BulletSettingData settingData, BulletDestroyedDelegate callbackDestroy) {
		base.InitializeForReuse(bullet, settingData, callbackDestroy);
		if(needSpriteChange) {
			tk2dAnimatedSprite aniSprite = GetComponent<tk2dAnimatedSprite>();
			aniSprite.Play(bulletSettingData.bulletName);
			spriteBound = aniSprite.GetBounds();
			needSpriteChange = false;
		}
	}
}
