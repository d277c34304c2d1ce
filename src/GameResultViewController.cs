/*
 * Fills the end-of-run result screen from the live InGameManager counters and switches the
 * high-score and rival indicators. Initialize looks up the game objects and the two effect lines
 * once. ViewWillAppear then binds each data item through BindDataText and BindDataImage, plays
 * music, darkens the background and shows or hides the indicators. The high score comes from
 * Facebook when logged in there, else from local game data when logged in to the server, else 0.
 * Both buttons hide the game background before moving to the next view.
 */
using UnityEngine;

public class GameResultViewController : UIViewController
{
	private int highScore {
		// Zero when neither login holds, so HighScored is then false for any positive score.
		get {
		if(this.facebook.Logined)
		{
			return this.facebook.HighScore;	
		}
		else if(this.welrelioServer.Logined())
		{
			return this.gameData.GetHighScore();		
		}
		return 0;		
		}
	}
	
	bool RivalScored
	{
		get
		{
			int score = (int)this.inGameManager.GetRivalScore();
			
			return (score > 0);
		}
	}
	
	bool HighScored
	{
		get
		{
			int score = (int)this.inGameManager.GetSumOfScore();
			// The score is truncated to int first. A run counts as the high score only when it is
			// positive and exactly equals the stored best: 1200 against 1200 shows the badge, 1200
			// against 1500 does not.
			if(score > 0)
			{
				return this.highScore == score;	
			}			
			return false;
		}
	}

	
	private InGameManager inGameManager;
	private GameController gameController;
		
	private GameObject leftEffectLine;
	private GameObject rightEffectLine;
	
	public override void Initialize()
	{
		base.Initialize();
		this.inGameManager = (InGameManager)FindObjectOfType(typeof(InGameManager));
		this.gameController = (GameController)FindObjectOfType(typeof(GameController));
		
		this.leftEffectLine  = UIHelper.SearchChildGameObject(gameObject, "LeftLine");
		this.rightEffectLine = UIHelper.SearchChildGameObject(gameObject, "RightLine");
	}

	/// <summary>
	/// Called by UIHelper.BindDataItems with each bound item's key. Unknown keys leave text empty,
	/// so the mesh is not touched. Distance is rounded to no decimals and given an M suffix, so
	/// 153.7 shows as 154M.
	/// </summary>
	private void BindDataText(GameObject target, string key) {
		string text = string.Empty;
		
		tk2dTextMesh tm = target.GetComponent<tk2dTextMesh>();
		
		if (key == "Gold") {
			text = this.inGameManager.GetSumOfGold().ToString();
		}
		else if (key == "Distance") {
			text = string.Format("{0:0}M", this.inGameManager.GetMeterToFlying());
		}
		else if (key == "KillScore") {
			text = this.inGameManager.GetMonsterScore().ToString("0");
		}
		else if (key == "TotalScore") {
			text = this.inGameManager.GetSumOfScore().ToString("0");
		}
		else if (key == "Friend") {
			text = this.inGameManager.GetFriendBounsScore().ToString("0");
		}		
		else if (key == "HighScore") {
			text = this.highScore.ToString();
		}
		else if (key == "Bonus") {
			text = this.inGameManager.GetAddedMonsterScoreByItem().ToString("0");
		}
		
		if (text != string.Empty) {
			tm.text = text;
			tm.Commit();
		}
	}
	
	/// <summary>
	/// Only the Character key is handled. For any other character type the sprite keeps its current
	/// id.
	/// </summary>
	private void BindDataImage(GameObject target, string key) {
		if (key == "Character") {
			tk2dSprite sprite = target.GetComponent<tk2dSprite>();
			
			if (this.gameData.CurrentCharacterType == AliceGameItemType.AliceCharacter) {
				sprite.spriteId = sprite.GetSpriteIdByName("result_alice");
			}
			else if (this.gameData.CurrentCharacterType == AliceGameItemType.HatCharacter) {
				sprite.spriteId = sprite.GetSpriteIdByName("result_hatter");
			}
		}
	}
	
	public override void ViewWillAppear ()
	{
		base.ViewWillAppear ();
		
		UIHelper.BindDataItems(transform, BindDataText, BindDataImage);
		
		this.soundPlayer.PlayUIMusic();
		
		this.gameController.MakeDarkBackground();
		GameObject highScoreImage = UIHelper.SearchChildGameObject(gameObject, "HighScoreImage");
		highScoreImage.SetActive(this.HighScored);
		GameObject rivalMark = UIHelper.SearchChildGameObject(gameObject, "RivalMark");
		rivalMark.SetActive(this.RivalScored);
		// The effect lines are set in both branches, so they never keep the state from an earlier
		// showing of this view.
		if (this.HighScored) {
			this.soundPlayer.PlayOneShotSound(SoundType.HighScoreInResult, 1.0f, null);
			this.leftEffectLine.SetActive(true);
			this.rightEffectLine.SetActive(true);
		}
		else {
			this.leftEffectLine.SetActive(false);
			this.rightEffectLine.SetActive(false);
		}
	}
	
	public void OKButtonClicked()
	{
		this.HideGameBackGround();
		
		this.ShowViewController("RankingViewController", true);		
	}
	
	public void ShopButtonClicked()
	{
		this.HideGameBackGround();
			
		this.ShowViewController("ShopViewController", true);
	}
	
	private void HideGameBackGround() {
		// Null when Initialize's FindObjectOfType found no GameController.
		if (this.gameController != null) {
			this.gameController.HideBackground();
		}
	}
}
