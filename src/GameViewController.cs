/*
 * Drives the in-game HUD and the hand-off to the result screen. Initialize caches the
 * InGameManager and the HUD widgets. ViewDidLoad starts the game and zeroes the cached score, gold
 * and meter; FixedUpdate compares them against the manager and rewrites a label only on change.
 * Item, pause, resurrection and cake calls forward player input to the InGameManager and toggle
 * buttons and overlays. GameOver proceeds once per game: it waits, posts the score and refreshes
 * the ranking when logged in to Facebook, saves the run when logged in to the server, and then
 * opens GameResultViewController.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameViewController : UIViewController
{
	
	private InGameManager gameManager;

	private WelrelioLabel scoreLabel;
	private WelrelioLabel meterLabel;
	private WelrelioLabel earnGoldLabel;

	private WelrelioAliceButton resurrectionButton;
	private WelrelioAliceButton dreamingTwoButton; 

	
	private WelrelioTextPanel timeRabbitPanel;
	private WelrelioTextPanel specialItemPanel;
	
	public override void Initialize ()
	{
		base.Initialize();
		
		this.gameManager = (InGameManager)FindObjectOfType(typeof(InGameManager));
		
		this.scoreLabel = this.FindLabel("ScoreLabel");
		
		this.meterLabel = this.FindLabel("MeterLabel");
		
		this.earnGoldLabel = this.FindLabel("EarnGoldLabel");
		
		this.resurrectionButton = this.FindAliceButton("ResurrectionButton");

		this.dreamingTwoButton = this.FindAliceButton("DreamingButton");
		
		this.timeRabbitPanel = UIHelper.SearchComponent<WelrelioTextPanel>(this.gameObject, "TimeRabbitPanel");
		
		this.specialItemPanel = UIHelper.SearchComponent<WelrelioTextPanel>(this.gameObject, "SpecialItemPanel");
	}
	
	/// <summary>
	/// Last values written to the HUD labels. FixedUpdate compares against these, so a label is
	/// rewritten only when its integer value changes.
	/// </summary>
	int score;
	int gold;
	int meter;
	
	/// <summary>
	/// Set by the first GameOver call. It blocks later game-overs and the dreaming and pause
	/// buttons.
	/// </summary>
	bool gameOvered;
	
	private void FixedUpdate() {		
		if (this.topController == false) {
			return;
		}
		
		// The score label shows the monster score, not the total. Fractional values are truncated,
		// so 152.9 meters displays as 152M.
		int currentScore = (int)this.gameManager.GetMonsterScore();
		if (this.score != currentScore) {
			this.score = currentScore;
			this.scoreLabel.Text = this.score.ToString();
		}
		
		int currentGold = this.gameManager.GetSumOfGold();
		if (this.gold != currentGold) {
			this.gold = currentGold;
			this.earnGoldLabel.Text = this.gold.ToString();
		}
		
		int currentMeter = (int)this.gameManager.GetMeterToFlying();
		if (this.meter != currentMeter) {
			this.meter = currentMeter;
			this.meterLabel.Text = this.meter + "M";
		}
	}
	
	public override void ViewDidLoad ()
	{
		base.ViewDidLoad ();

		(GameObject.Find("GameRoot").GetComponent(typeof(GameController)) as GameController).StartGame();
		
		// The reset runs after StartGame, and the zeroed fields give FixedUpdate its first
		// comparison baseline.
		this.gameOvered = false;
		
		this.score = 0;
		this.scoreLabel.Text = this.score.ToString();
		
		this.gold = 0;
		this.earnGoldLabel.Text = this.gold.ToString();
		
		this.meter = 0;
		this.meterLabel.Text = this.meter + "M";				
	}
	
	/// <summary>
	/// Returns null, not an empty list, when there is no server login or the ranking time check
	/// fails. That null is stored in GameOverData.rivals.
	/// </summary>
	private List<string> GetNextRivals()
	{
		if(welrelioServer.Logined() == false)
		{
			return null;	
		}
		
		if(welrelioServer.ValidRankingTime() == false)
		{
			return null;				
		}
		
		return this.facebook.GetNextRivals();
	}
	
	/// <summary>
	/// Snapshot of the finished run. Float counters are truncated to int.
	/// </summary>
	private GameOverData GetGameOverData()
	{
		return new GameOverData
		{
			gold = this.gameManager.GetSumOfGold(),
			killCount = this.gameManager.GetKillMonsterCount(),
			killScore = (int)this.gameManager.GetMonsterScore(),
			meter = (int) this.gameManager.GetMeterToFlying(),
			playTimeSeconds = (int)this.gameManager.GetElapsedTimeAfterStart(),
			totalScore = (int)this.gameManager.GetSumOfScore(),
			usedItem = this.gameManager.GetUsedItemListForSaveToServer(),
			addedItem = this.gameManager.GetAddedItemListForSaveToServer(),
			rivals = this.GetNextRivals()
		};
	}
	
	/// <summary>
	/// Without a server login, the result screen opens directly and gameData.GameOver is not
	/// called. Otherwise the run is recorded and synced, and the result screen opens whether or not
	/// the sync succeeded; a failure is only logged.
	/// </summary>
	private void GameOverResult()
	{
		if(this.welrelioServer.Logined() == false)
		{
			this.ShowViewController("GameResultViewController", true);	
			return;
		}

		AliceUserGamePlayData playData = this.gameData.GameOver(this.GetGameOverData());		
		
		SyncToServer(playData, delegate(bool result) {
			if(result == false)
			{
				Logger.WriteLine("GameOver sync error");	
			}
			this.ShowViewController("GameResultViewController", true);					
		});		
	}	
	
	private void RefreshRanking()
	{
		// The ranking result is ignored, so GameOverResult runs even when the fetch fails.
		this.facebook.StartRequestRanking(delegate(bool result) 
		{
			this.GameOverResult();
		}, Facebook.DefaultTimeoutMilliSeconds);		
	}
	
		
	public void GameOver()
	{
		// The flag is checked and set inside the lock, so only the first caller continues and
		// later calls return at once.
		lock(this)
		{
			if(this.gameOvered)
			{
				return;
			}
			this.gameOvered = true;
		}
		
		// After a 0.5 second delay the waiting indicator shows. With Facebook logged in, the chain
		// is: set LastGameScore, post the score when HighScoreChanged, refresh the ranking, then
		// GameOverResult.
		this.WaitMoment(0.5f, delegate() {				
			this.ShowWaiting();
			if(this.facebook.Logined == false)
			{	
				this.GameOverResult();					

				return;
			}

			this.facebook.LastGameScore = (int)this.gameManager.GetSumOfScore();
			
			if(this.facebook.HighScoreChanged)
			{
				this.facebook.StartPostScore(delegate() 
				{
					this.RefreshRanking();	
				}, Facebook.DefaultTimeoutMilliSeconds);						
			}
			else
			{
				this.RefreshRanking();	
			}
			
		});
	}
	

	
	// 아이템
	
	public void ShowItemUseButton(AliceGameItemType itemType) {
		if (this.topController == false) {
			return;
		}
		
		// Showing resurrection hides the dreaming button. Showing dreaming leaves the resurrection
		// button as it is. Other item types are ignored.
		switch (itemType) {
			case AliceGameItemType.Resurrection:
				this.resurrectionButton.gameObject.SetActive(true);
				this.dreamingTwoButton.gameObject.SetActive(false);
				break;
			case AliceGameItemType.DreamingTwo:
				this.dreamingTwoButton.gameObject.SetActive(true);
				break;
		}
	}

	public void HideItemUseButton(AliceGameItemType itemType) {
		if (this.topController == false) {
			return;
		}
		
		switch (itemType) {
			case AliceGameItemType.Resurrection:
				this.resurrectionButton.gameObject.SetActive(false);
				break;
			case AliceGameItemType.DreamingTwo:
				this.dreamingTwoButton.gameObject.SetActive(false);
				break;
		}
	}
	
	public void EnableButton(bool enable, AliceGameItemType itemType) {
		if (this.topController == false) {
			return;
		}
		
		switch (itemType) {
			case AliceGameItemType.Resurrection:
				this.resurrectionButton.EnableButton(enable);
				break;
			case AliceGameItemType.DreamingTwo:
				this.dreamingTwoButton.EnableButton(enable);
				break;
		}
	}

	public void DreamingButtonClicked()
	{
		// Ignored after game over. The button hides itself before the item is used.
		if(this.gameOvered)
		{
			return;	
		}
		this.HideItemUseButton(AliceGameItemType.DreamingTwo);
		
		if (this.gameManager != null) {
			this.gameManager.UseDreamingItem();
		}
	}

	public void ResurrectionButtonClicked()
	{
		// Unlike the dreaming and pause handlers, this one does not check gameOvered.
		this.HideItemUseButton(AliceGameItemType.Resurrection);
		
		if (this.gameManager != null) {
			this.gameManager.ResurrectionCharacter();
		}
	}
	
	public void PauseButtonClicked()
	{
		if(this.gameOvered)
		{
			return;	
		}
		
		// The popup is created even when gameManager is null; only the pause call is guarded.
		this.CreatePrefab("PausedPopup", 0, 0, -10);
		
		if (this.gameManager != null) {
			this.gameManager.PauseGame();
		}
	}
	
	public void Resume() {
		if (this.gameManager != null) {
			this.gameManager.ResumeGame();
		}
	}
	
	public void Exit() {
		if (this.gameManager != null) {
			this.gameManager.ExitGame();
		}
	}
	
	private GameObject resurrectionFaderObject;
	
	public void ShowResurrectionFader() {
		// At most one fader exists. Repeated calls reuse it until HideResurrectionFader destroys
		// it and clears the field.
		if (this.resurrectionFaderObject == null) {
			this.resurrectionFaderObject = this.CreatePrefab("ResurrectionFader", 0, 0, -10);
		}
	}
	
	public void HideResurrectionFader() {
		if (this.resurrectionFaderObject == null) {
			return;
		}
		
		Destroy(this.resurrectionFaderObject);
		this.resurrectionFaderObject = null;
	}
	
	public void ChangeControllSpeed()
	{
		if (this.gameManager != null)
		{
			this.gameManager.ChangeControllSpeed();
		}
	}
	
	
	// 아이템 버튼
	
	public void UpdateItemCount(AliceGameItemType itemType, int count) {
		// Only the special attack and time rabbit counts have panels. Other item types are
		// ignored.
		if (this.topController == false) {
			return;
		}
		
		switch (itemType) {
			case AliceGameItemType.SpecialAttack:
				this.specialItemPanel.Text = count.ToString();
				break;
			case AliceGameItemType.TimeRabbit:
				this.timeRabbitPanel.Text = count.ToString();
				break;
		}
	}
	
	// 케이크
	
	public void CakeUsed(AliceGameItemType selectedItemType) {
		// The effect reports back through finishedDelegate, which passes the chosen item to the
		// game manager. If the prefab or its CakeUseEffect is missing, the manager is never told.
		GameObject cakeEffect = this.CreatePrefab("CakeUseEffect", 0, 0, -10);
		if (cakeEffect == null) {
			return;
		}
		
		CakeUseEffect cakeUseEffect = cakeEffect.GetComponent<CakeUseEffect>();
		if (cakeUseEffect == null) {
			return;
		}
		
		cakeUseEffect.SetSelectedCakeItemType(selectedItemType);
		cakeUseEffect.finishedDelegate = this.CallBackCakeUseEffectFinished;
	}
	
	public void CallBackCakeUseEffectFinished(AliceGameItemType selectedItemType) {
		if (this.gameManager != null) {
			this.gameManager.CakeUseEffectFinished(selectedItemType);
		}
	}
}
