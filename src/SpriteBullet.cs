/*
 * A bullet drawn by a static tk2d sprite. On its first reuse it switches to the sprite named by
 * bulletName and records that sprite's bounds.
 */
using UnityEngine;


public class SpriteBullet : BaseBullet
{
	public SpriteBullet() {
	}
	
	public override void InitializeForReuse(BulletInfo bullet, BulletSettingData settingData, BulletDestroyedDelegate callbackDestroy) {
		base.InitializeForReuse(bullet, settingData, callbackDestroy);
		
		if(needSpriteChange) {	
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			int newSpriteId = sprite.GetSpriteIdByName(bulletSettingData.bulletName);
			sprite.spriteId = newSpriteId;
			spriteBound = sprite.GetBounds();
			needSpriteChange = false;
		}
	}
}
