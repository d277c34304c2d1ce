/*
 * Holds a captured friend's picture on a monster and removes it either one second after release or
 * on the next frame once it is marked to die. A picture object is built and parented under the
 * ForAttachPicture child. Release detaches this object from its parent, shows the Thanks child and
 * hides this object's own renderer. Update then counts time until Die destroys the picture and
 * hands this instance to the monster controller. Pausing freezes both the countdown and the
 * pending death.
 */
using UnityEngine;

public class FriendInJail : MonoBehaviour
{
	bool		releasedFromMonster;
	bool		willDieDuringUpdate;
	bool		paused;
	float		fElapsedTimeSinceReleased;
	GameObject	pictureObject = null;
	InGameManager inGameMgr;

	void Awake()
	{
		releasedFromMonster = false;
		willDieDuringUpdate = false;
		paused = false;

		fElapsedTimeSinceReleased = 0f;

		var thanksObject = transform.Find("Thanks");
		thanksObject.gameObject.SetActive(false);

		var riaivalImage = UIHelper.SearchChildGameObject (gameObject, "RivalImage");
		riaivalImage.SetActive (false);


		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
	}
	
	void Update()
	{
		if ( paused )
		{
			return;
		}

		// Release takes priority: once released, the one-second countdown runs even if
		// SetWillDieDuringUpdate was also called.
		if ( releasedFromMonster )
		{
			fElapsedTimeSinceReleased += Time.deltaTime;
			if ( fElapsedTimeSinceReleased >= 1f )
			{
				Die();
			}
		}
		else if (willDieDuringUpdate)
		{
			Die();
		}
	}

	public void SettingFriendInfomation(tk2dSpriteCollectionData collectionData, bool isRival)
	{
		pictureObject = StaticFunction.MakePictureObject (collectionData);
		
		if (pictureObject != null)
		{
			var attachParent = transform.Find("ForAttachPicture");
			pictureObject.transform.parent = attachParent;
			pictureObject.transform.localPosition = Vector3.zero;
		}

		if (isRival)
		{
			var RivalImageObject = UIHelper.SearchChildGameObject(gameObject, "RivalImage");
			RivalImageObject.SetActive(true);
		}
	}

	public void ReleaseFromMonster()
	{
		releasedFromMonster = true;
		fElapsedTimeSinceReleased = 0f;
		transform.parent = null;	// 몬스터에게서 독립

		var thanksObject = transform.Find("Thanks");
		thanksObject.gameObject.SetActive(true);
		gameObject.renderer.enabled = false;
	}

	public void Die()
	{
		DestroyObject (pictureObject);
		inGameMgr.monsterController.DestoryFriendInJail(this);
	}
	public void SetWillDieDuringUpdate()
	{
		transform.parent = null;	// 몬스터에게서 독립
		willDieDuringUpdate = true;
	}

	public void EnablePause(bool enable)
	{
		paused = enable;
	}
}
