/*
 * Runs the game from scene start on the engine host's clock and checks the screens shown, the log
 * lines and the stored data. Each test builds the scene with GameScene.Start, advances time in
 * seconds or frames, and taps buttons or calls screen methods by name. The constructor routes
 * engine log output into log, so tests can check messages such as the ranking request result and
 * opened URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The start (logos, login, the ranking screen), driven through the example host's scene with the stand-in services.
public class StartTests : SceneTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets an empty log.
	/// </summary>
	readonly List<string> log = new List<string>();

	public StartTests()
	{
		EngineHost.LogSink = log.Add;
	}

	// Builds the scene, runs it and gives what `show` prints.
	static List<string> Run(float seconds)
	{
		GameScene.Start();
		EngineHost.RunSeconds(seconds);
		return GameScene.Show();
	}

	static IEnumerable<string> Texts(string popup) { return GameObject.Find(popup).GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text); }

	/// <summary>
	/// Presses the first button of the message box, the OK of every alert here.
	/// </summary>
	static void TapOK() { GameScene.Tap("WelrelioMessageBox(Clone)", "FirstButtonClicked"); }

	[Fact]
	public void LogosThenLogin()
	{
		GameScene.Start();
		// The first logo screen is up at 1.45 s and the second by 1.95 s; that view is scaled
		// above 2 at 2.25 s and settles to 1 by 3.25 s, and login shows by 3.85 s.
		EngineHost.RunSeconds(1.45f);
		Assert.Equal("KakaoLogoViewController", GameScene.Current.name);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("WelrelioLogoViewController", GameScene.Current.name);
		Transform view = GameScene.Current.transform.Find("View");
		EngineHost.RunSeconds(0.3f);
		Assert.True(view.localScale.x > 2);
		EngineHost.RunSeconds(1);
		Assert.Equal(1, view.localScale.x);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("LoginViewController", GameScene.Current.name);
	}

	[Fact]
	public void GuestLoginOpensRanking()
	{
		// An inbox cake waits for the guest before login; afterwards the data shows 2000 gold, 10
		// roses and 25 cakes.
		Server.PutInboxItem(GameServerStandIn.Guest, new AliceInboxItem { Type = AliceInboxItemType.UserCake, Gift = new AliceGameItem { Type = AliceGameItemType.Cake, CountOrValue = 1 } });
		List<string> shown = Run(8);
		AliceUserGamePlayData data = Server.PlayData(GameServerStandIn.Guest);
		Assert.Equal(new[] { 2000, 10, 25 }, new[] { data.GetGold(), data.GetMoney(), data.GetItemCountOrValue(AliceGameItemType.Cake) });
		// The screen lists the ranking heading, roses, gold and a count of 1, then a timer in days
		// and hours or hours and minutes, then the best-score block.
		Assert.Equal(new[] { "[RankingViewController]", "10", "2000", "1" }, shown.Take(4));
		Assert.Matches(@"^\d+D \d+H$|^\d+H \d+M$", shown[4]);
		Assert.Equal(new[] { "YourBestScore", "NO SCORE", "x 5" }, shown.Skip(5).Take(3));
	}

	[Fact]
	public void FacebookLoginListsFriendsByScore()
	{
		LocalSaveData.GameFlow.CheckFacebookLogin(true);
		// The second page of friends repeats one from the first.
		StandInServices.Graph.RepeatFriend("100002");
		List<string> shown = Run(8);
		Assert.NotNull(Server.PlayData(StandInServices.Graph.PlayerId));
		Assert.Contains("Facebook Request Ranking Success!", log);
		// The repeated friend appears once, and rows run by score: 3400, 1200, 800, 150.
		Assert.Equal(new[] { "Ann Baker", "3400", "Sam Porter", "1200", "Ben Carter", "800", "4", "Cora Diaz", "150" }, shown.Skip(4).Take(9));
	}

	static UITableView Table { get { return GameObject.Find("RankingViewController/View/WelrelioTableView").GetComponent<UITableView>(); } }
	/// <summary>
	/// Counts ranking cells that have a picture loaded.
	/// </summary>
	static int Pictures() { return GameObject.Find("RankingViewController").GetComponentsInChildren<RankingCell>().Count(c => c.HasPicture); }

	[Fact]
	public void FriendsPicturesLoadAndAFailedOneWaitsForTheNextVisit()
	{
		LogInWithoutPictures();
		Assert.False(Loader.Downloading);
		Assert.Equal(0, Pictures());
		StandInServices.Graph.Silent = false;
		// With pictures allowed, a visit to the shop and back retries the failed downloads, and
		// all four cells get one.
		TapOK();
		GameScene.Tap("RankingViewController", "GoToShop");
		EngineHost.RunSeconds(1);
		GameScene.Tap("ShopViewController", "Back");
		EngineHost.RunSeconds(3);
		Assert.Equal(4, Pictures());

		// A cancelled download does not answer, and does not end the next one.
		var answered = new List<string>();
		Loader.Download(StandInServices.Graph.Url + "/picture/100003", "cancelled", (key, ok) => answered.Add(key));
		Loader.Cancel();
		Loader.Download(StandInServices.Graph.Url + "/picture/100004", "next", (key, ok) => answered.Add(key));
		EngineHost.RunSeconds(1);
		Assert.Equal(new[] { "next" }, answered);
	}

	[Fact]
	public void RankingTableScrollsByDragsAndKeepsToItsRows()
	{
		LocalSaveData.GameFlow.CheckFacebookLogin(true);
		Run(8);
		TapOK();
		// A tap is no drag, wherever the last touch ended.
		GameScene.Drag(320, 400, 0, 60);
		EngineHost.RunSeconds(1);
		EngineHost.QueueTouches(new Touch(0, new Vector2(200, 600), Vector2.zero, TouchPhase.Began));
		EngineHost.RunFrames(1);
		Assert.False(Table.Dragging);
		EngineHost.QueueTouches(new Touch(0, new Vector2(200, 600), Vector2.zero, TouchPhase.Ended));
		EngineHost.RunFrames(1);

		// Reloaded with fewer rows while scrolled to the bottom, the table binds only rows that are there.
		List<FacebookUser> rows = Facebook.FriendRankingList;
		// Four copied rows are added and the table scrolled to the bottom; then those four are
		// removed from index 5 and the table reloaded.
		rows.AddRange(rows.Take(4).ToList());
		Table.ReloadData(false);
		Table.ScrollToBottom(false);
		rows.RemoveRange(5, 4);
		Table.ReloadData(false);
		Assert.Equal(new[] { "1", "2", "3", "4" }, Table.GetVisibleCells().Select(c => c.name));
	}

	[Fact]
	public void LoginReplyGates()
	{
		// Clears the server, sets its login reply and runs five seconds from a new scene.
		List<string> Gate(AiceServerStatus status, string text = null, bool silent = false)
		{
			Server.Clear();
			Server.LoginStatus = status;
			Server.ServerText = text;
			Server.Silent = silent;
			return Run(5);
		}
		// On a stopped service, the alert's OK quits.
		Assert.Contains(LocalStrings.GetText("UI_ALERT_UNDER_CONSTRUCTION"), Gate(AiceServerStatus.Stopped));
		TapOK();
		Assert.True(EngineHost.QuitRequested);
		// On a low version, OK opens the LINK_IPHONE link, which is logged as OpenURL.
		Assert.Contains(LocalStrings.GetText("UI_ALERT_LOW_VERSION"), Gate(AiceServerStatus.KickLowVersion));
		TapOK();
		Assert.Contains("OpenURL " + LocalStrings.GetText("LINK_IPHONE"), log);
		// A normal reply with text stays on login and shows that text; OK continues to the ranking
		// screen.
		Assert.Equal("[LoginViewController]", Gate(AiceServerStatus.Normal, "Happy holidays!")[0]);
		Assert.Contains("Happy holidays!", GameScene.Show());
		TapOK();
		EngineHost.RunSeconds(1);
		Assert.Equal("RankingViewController", GameScene.Current.name);
		// With no reply, the login-failed alert shows and OK quits.
		Assert.Contains(LocalStrings.GetText("ALERT_LOGIN_FAILED"), Gate(AiceServerStatus.Normal, null, true));
		TapOK();
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TickerShowsSignboardItems()
	{
		Run(8);
		// Signboard items come from the login response under en-US; the ticker shows the first,
		// then the next after ten seconds, and a tap shows the current item's detail.
		List<AliceSignBoard> items = ((WelrelioServer)Object.FindObjectOfType(typeof(WelrelioServer))).LoginResponse.signBoard["en-US"];
		tk2dTextMesh ticker = GameObject.Find("WelrelioSignboard/TextLabel").GetComponent<tk2dTextMesh>();
		Assert.Equal(items[0].title, ticker.text);
		EngineHost.RunSeconds(10);
		Assert.Equal(items[1].title, ticker.text);
		GameObject.Find("WelrelioSignboard").GetComponent<tk2dButton>().Tap();
		Assert.Contains(items[1].detail, GameScene.Show());
	}

	[Fact]
	public void RankingPopupsOneAVisit()
	{
		LocalSaveData.GameFlow.CheckFacebookLogin(true);
		// One popup per visit: the first login shows the launch-event popup and no rank-up.
		LocalSaveData.Popup.SetRankUpTime(2);
		Assert.Contains(LocalStrings.GetText("UI_POPUP_LAUNCHING_EVENT"), Run(8));
		Assert.Null(GameObject.Find("RankUp(Clone)"));
		AliceUserGamePlayData data = Server.PlayData(StandInServices.Graph.PlayerId);
		// Moving the last daily reward back a day gives the daily bonus on the next visit, roses
		// 10 to 11, still with no rank-up.
		data.LastRecord.LastDailyRewardTime = data.LastRecord.LastDailyRewardTime.AddDays(-1);
		Assert.Equal("11", Run(8)[1]);
		Assert.NotNull(GameObject.Find("DailyBonus(Clone)"));
		Assert.Null(GameObject.Find("RankUp(Clone)"));
		Run(8);
		// Only the third visit shows the rank-up popup, listing ranks 2 and 3 with their friends.
		Assert.Equal(new[] { "2", "2", "Sam Porter", "1200", "3", "Ben Carter", "800" }, Texts("RankUp(Clone)"));
		// Resetting the day and setting next rivals brings the weekly rival popup instead of the
		// rank-up.
		data.LastRecord.LastResetDayOfYear = 0;
		data.NextRivals = new List<string> { "100002", "100003" };
		Run(8);
		Assert.Equal(new[] { "Ann Baker", "Ben Carter" }, Texts("WeeklyRival(Clone)"));
		Assert.Null(GameObject.Find("RankUp(Clone)"));
	}
}
