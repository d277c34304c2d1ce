/*
 * Spawns score-marker lines at the top of the screen under the scene's "Anchor" object and plays
 * an effect when a marker reaches the character. The constructor finds the InGameManager, loads
 * the two line prefabs and finds the anchor. The per-game lifecycle methods do nothing.
 */
using UnityEngine;

public class RecordNoticeController : Controller
{
	private InGameManager inGameMgr;
	
	private GameObject td2dCameraAnchor;
	private GameObject friendScoreLinePrefab;
	private GameObject myHighScoreLinePrefab;
	
	public RecordNoticeController()
	{
		inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));
		
		friendScoreLinePrefab = (GameObject)Resources.Load("GamePrefabs/FriendScoreLinePref");
		myHighScoreLinePrefab = (GameObject)Resources.Load("GamePrefabs/MyHighScoreLinePref");
		td2dCameraAnchor = GameObject.Find("Anchor");
		
		EndGame();
	}
	
	public void Update()
	{
	}
	
	public void StartGame()
	{
	}
	
	public void EndGame()
	{
	}
	
	public void UpdateWaveStage (float fCurrnetWaveStage)
	{
	}

	public void DisplayHighScoreLine()
	{
		GameObject alcScoreLine = (GameObject)Object.Instantiate(myHighScoreLinePrefab);
		Vector3 localPos  = alcScoreLine.transform.localPosition;
		// The y is set while the clone has no parent, so it acts as a world position at the screen
		// height. Reparenting keeps that world position by default and only recalculates the local
		// values.
		alcScoreLine.transform.localPosition = new Vector3(localPos.x, InGameInfo.GetScreenHeight(), localPos.z);
		alcScoreLine.transform.parent = td2dCameraAnchor.transform;
	}

	/// <summary>
	/// Returns false and creates nothing when ranker is null; otherwise it shows the friend's rank
	/// and rival flag on a new line and returns true.
	/// </summary>
	public bool DisplayFriendLine (FacebookUser ranker, tk2dSpriteCollectionData collectionData, bool isRival)
	{
		if(ranker != null)
		{
			FriendScoreLine alcScoreLine = (FriendScoreLine)Object.Instantiate(friendScoreLinePrefab.GetComponent<FriendScoreLine> ());
			alcScoreLine.SettingFriendInfomation (collectionData, ranker.rank, isRival);
			Vector3 localPos = new Vector3(alcScoreLine.transform.localPosition.x, InGameInfo.GetScreenHeight(), alcScoreLine.transform.localPosition.z);
			alcScoreLine.transform.localPosition = localPos;
			alcScoreLine.transform.parent = td2dCameraAnchor.transform;
			return true;
		}
		
		return false;
	}

	public void DestroyHighscoreLine(MyHighScoreLine highScoreLine)
	{
		Object.DestroyObject(highScoreLine.gameObject);
	}
	
	public void CollisionWithCharacter()
	{		
		// The effect plays at a fixed spot, not at the character's position.
		inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_HighScoreAtTop, new Vector3(0f, 406f, -1.5f));
	}
}
