/*
 * Runs a modal that compares the player with the friend one place below them in the Facebook
 * friend ranking list. Data is bound only when the Facebook component reports a login. The
 * player's 1-based rank is converted to an index, and the six name, id and score properties read
 * the list at that index and the next one. Step is public and is shown as-is, and OK destroys the
 * modal.
 */
using UnityEngine;
using System;

public class RankUp : ModalViewController 
{
	private RuntimeTextureLoader pictureLoader;
	protected Facebook facebook;
	
	private int myIndex = 0;
	
	public int step;
	
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		
		pictureLoader = (RuntimeTextureLoader)FindObjectOfType(typeof(RuntimeTextureLoader));
		facebook = (Facebook)FindObjectOfType(typeof(Facebook));
		
		if (facebook.Logined) {
			// MyRank is 1-based. For example, rank 3 gives index 2, so the "your" entries are read
			// from index 3 and shown as rank 4.
			myIndex = facebook.MyRank - 1;
			UIHelper.BindDataItems(transform, new Action<GameObject, string>(BindDataText), new Action<GameObject, string>(BindDataImage));
		}
	}
	
	/// <summary>
	/// Each of these properties reads the list on every access, so the list needs at least myIndex
	/// + 2 entries at bind time.
	/// </summary>
	private string MyId
	{
		get {
			return facebook.FriendRankingList[myIndex].id;
		}
	}
	
	private string YourId
	{
		get {
			return facebook.FriendRankingList[myIndex + 1].id;
		}
	}
	
	private string MyScore
	{
		get {
			return facebook.FriendRankingList[myIndex].score.ToString();
		}
	}
	
	private string YourScore
	{
		get {
			return facebook.FriendRankingList[myIndex + 1].score.ToString();
		}
	}
	
	private string MyName
	{
		get {
			return facebook.FriendRankingList[myIndex].name;
		}
	}
	
	private string YourName
	{
		get {
			return facebook.FriendRankingList[myIndex + 1].name;
		}
	}
	
	/// <summary>
	/// Any key other than "YourPicture" shows the player's own picture. If the loader has no
	/// texture for that id, or its collection is null, the sprite is left as it was.
	/// </summary>
	private void BindDataImage(GameObject target, string key) 
	{
		tk2dSprite sprite = target.GetComponent<tk2dSprite>();
		
		string targetID = MyId;
		if (key == "YourPicture") {
			targetID = YourId;
		}
		
		if (pictureLoader.Contains(targetID)) {
			tk2dSpriteCollectionData spriteCollection = pictureLoader.GetCollectionData(targetID);
			
			if (spriteCollection != null) {
				sprite.SwitchCollectionAndSprite(spriteCollection, 0);
				// The 1.8 scale matches the one RankingCell uses for loaded pictures.
				sprite.scale = new Vector3(1.8f, 1.8f, 1);
			}
		}
	}
	
	/// <summary>
	/// Unlike the profile binder, this always writes and commits, so an unmatched key clears the
	/// mesh to an empty string.
	/// </summary>
	private void BindDataText(GameObject target, string key)
	{
		string text = string.Empty;
		tk2dTextMesh textMesh = target.GetComponent<tk2dTextMesh>();
		
		if (key == "MyName") {
			text = MyName;
		} else if (key == "YourName") {
			text = YourName;
		} else if (key == "MyScore") {
			text = MyScore;
		} else if (key == "YourScore") {
			text = YourScore;
		} else if (key == "MyRank") {
			text = (myIndex + 1).ToString();
		} else if (key == "YourRank") {
			text = (myIndex + 2).ToString();
		} else if (key == "Step") {
			text = step.ToString();
		}
		
		textMesh.text = text;
		textMesh.Commit();
	}
	
	public void OKButtonClicked()
	{
		Destroy(gameObject);
	}
}
