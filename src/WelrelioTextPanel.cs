/*
 * A WelrelioLabel that also controls the tk2dSprite on its own object, found on first use, so the
 * panel image can be set by id or name.
 */
using UnityEngine;

public class WelrelioTextPanel : WelrelioLabel
{
	private tk2dSprite image;
	public tk2dSprite Image {
		get {
			if (this.image == null) {
				this.image = gameObject.GetComponent<tk2dSprite>();
			}
			return this.image;
		}
	}
	
	public void SetImageSpriteId(int id) {
		this.Image.spriteId = id;
	}
	
	public void SetImageSpriteByName(string name) {
		this.Image.spriteId = this.Image.GetSpriteIdByName(name);
	}
}
