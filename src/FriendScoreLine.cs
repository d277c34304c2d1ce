/*
 * Shows a friend's picture with a rank label and scrolls it down the screen. Each unpaused frame
 * it moves down at one and a half times the monster controller's pixel speed. Once its world y
 * reaches zero or below, it destroys the picture, tells the game manager the friend picture is no
 * longer in use, and destroys itself.
 */
using UnityEngine;

public class FriendScoreLine : MonoBehaviour
{
	InGameManager	inGameManager;
	GameObject		pictureObject = null;
	string			friendRanking;

	tk2dTextMesh	lableFriendRanking;

	bool			paused;

	void Awake()
	{
		inGameManager = (InGameManager)FindObjectOfType(typeof(InGameManager));

		lableFriendRanking = UIHelper.SearchComponent<tk2dTextMesh> (gameObject, "LabelFriendRanking"); 
		var riaivalImage = UIHelper.SearchChildGameObject (gameObject, "RivalImage");
		riaivalImage.SetActive (false);

		paused = false;
	}
	
	void Update()
	{
		if ( paused )
		{
			return;
		}

		transform.Translate (Vector3.down * (inGameManager.monsterController.GetMonsterPixelSpeed() * 1.5f * Time.deltaTime));

		if (transform.position.y <= 0.0f)
		{
			DestroyObject (pictureObject);
			inGameManager.EndUseFriendPicture();
			DestroyObject (gameObject);
		}
	}

	public void SettingFriendInfomation(tk2dSpriteCollectionData collectionData, int ranking, bool isRival)
	{
		friendRanking = string.Format ("Rank {0}", ranking);

		pictureObject = StaticFunction.MakePictureObject (collectionData);

		if (pictureObject != null)
		{
			var attachParent = transform.Find("ForAttachPicture");
			pictureObject.transform.parent = attachParent;
			// The small z offset keeps the picture from sharing the exact depth of its attach
			// point.
			pictureObject.transform.localPosition = new Vector3(0, 0, -0.0001f);
			lableFriendRanking.text = friendRanking;
			lableFriendRanking.Commit();
		}

		if (isRival)
		{
			var RivalImageObject = UIHelper.SearchChildGameObject(gameObject, "RivalImage");
			RivalImageObject.SetActive(true);
		}
	}

	public void EnablePause(bool enable)
	{
		paused = enable;
	}
}
