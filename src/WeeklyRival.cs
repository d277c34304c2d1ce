/*
 * A modal screen showing two rivals' names and pictures. ViewDidLoad finds the texture loader and
 * Facebook, then hands both bind methods to UIHelper.BindDataItems; each handler gets a target
 * object and a key.
 */
using UnityEngine;

public class WeeklyRival : ModalViewController
{
	private RuntimeTextureLoader pictureLoader;
	
	protected Facebook facebook;
	
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		
		pictureLoader = (RuntimeTextureLoader) FindObjectOfType(typeof(RuntimeTextureLoader));
		facebook = (Facebook) FindObjectOfType(typeof(Facebook));
		
		UIHelper.BindDataItems(this.transform, BindDataText, BindDataImage);
	}
	
	private string LeftUserId
	{
		// The first entry is the left rival and the second the right, so at least two entries are
		// needed.
		get { return gameData.CurrentRivals[0]; }
	}
	
	private string RightUserId
	{
		get { return gameData.CurrentRivals[1]; }
	}

	/// <summary>
	/// The picture changes only when the loader has data for that id; otherwise the sprite is left
	/// as it was.
	/// </summary>
	private void BindDataImage(GameObject target, string key)
	{
		tk2dSprite sprite = target.GetComponent<tk2dSprite>();
		
		if (key == "LeftPicture")
		{
			tk2dSpriteCollectionData spriteCollectionData = pictureLoader.GetCollectionData(LeftUserId);
			if (spriteCollectionData != null)
			{
				sprite.SwitchCollectionAndSprite(spriteCollectionData, 0);
				sprite.scale = new Vector3(1.8f, 1.8f, 1.0f);
			}
		}
		else if (key == "RightPicture")
		{
			tk2dSpriteCollectionData spriteCollectionData = pictureLoader.GetCollectionData(RightUserId);
			if (spriteCollectionData != null)
			{
				sprite.SwitchCollectionAndSprite(spriteCollectionData, 0);
				sprite.scale = new Vector3(1.8f, 1.8f, 1.0f);
			}
		}
	}

	private void BindDataText(GameObject target, string key)
	{
		string text = string.Empty;

		tk2dTextMesh textMesh = target.GetComponent<tk2dTextMesh>();

		// Names come from the Facebook friends list by rival id. An unknown key writes an empty
		// string, and Commit applies the text.
		if (key == "LeftName") {
			text = this.facebook.Friends[LeftUserId].name;
		} else if (key == "RightName") {
			text = this.facebook.Friends[RightUserId].name;
		}
		
		textMesh.text = text;
		textMesh.Commit();
	}
	
	public void OKButtonClicked()
	{
		Destroy(gameObject);
	}
}
