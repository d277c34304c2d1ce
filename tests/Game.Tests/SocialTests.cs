/*
 * Checks the ranking screen's social features by invoking screen methods through GameScene.Tap and
 * reading both the cells on screen and the server's stored play data. Money reads the guest's gold
 * and roses, and Cakes reads the cake count of player Me. Tests that need friends call Start(true)
 * so that CheckFacebookLogin runs before LogIn.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Cakes, invitations, the invite event, the mailbox and Facebook on the ranking screen, through the example host's scene.
public class SocialTests : SceneTest
{
	const string Me = "100001";
	static int[] Money { get { AliceUserGamePlayData d = Server.PlayData(GameServerStandIn.Guest); return new[] { d.GetGold(), d.GetMoney() }; } }
	static int Cakes { get { return Server.PlayData(Me).GetItemCountOrValue(AliceGameItemType.Cake); } }

	static void Start(bool facebook)
	{
		LocalSaveData.GameFlow.CheckFacebookLogin(facebook);
		LogIn();
	}

	/// <summary>
	/// Invokes the named method on the object at target, then lets one second run so server replies
	/// land.
	/// </summary>
	static void Tap(string target, string method) { GameScene.Tap(target, method); EngineHost.RunSeconds(1); }
	/// <summary>
	/// Visible rows are named by their row index under VisibleCells.
	/// </summary>
	static RankingCell Cell(int row) { return GameObject.Find("VisibleCells/" + row).GetComponent<RankingCell>(); }
	/// <summary>
	/// Compares the sprite shown with the id that name has in the sprite's own collection.
	/// </summary>
	static bool Shows(tk2dSprite sprite, string name) { return sprite.spriteId == sprite.GetSpriteIdByName(name); }
	/// <summary>
	/// All texts under path in hierarchy order, used to read whole popups.
	/// </summary>
	static string[] Texts(string path) { return GameObject.Find(path).GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).ToArray(); }

	[Fact]
	public void CakeGoesToAFriendOnceADay()
	{
		Start(true);
		// The second tap on the same friend sends nothing, so the friend's inbox holds a single
		// cake from Me.
		Tap("VisibleCells/2", "CakeButtonClicked");
		Tap("VisibleCells/2", "CakeButtonClicked");
		AliceInboxItem cake = Server.Inbox("100003").Single();
		Assert.Equal(Me, cake.Sender);
		Assert.Equal(AliceGameItemType.Cake, cake.Gift.Type);
		// After a new login the row still refuses to send and shows the sent-state sprite, so the
		// sent time outlives the session.
		Start(true);
		Assert.Equal("Ben Carter", Cell(2).UserName);
		Assert.False(Cell(2).CanSend);
		Assert.True(Shows(Cell(2).CakeButtonImage, "ui_ranking_button_cake2"));
		// The sent time is stored as UTC ticks under SentList plus the friend id; backdating it
		// one day allows sending again.
		PlayerPrefs.SetString(LocalSaveDataKeys.SentList + ".100003", DateTime.UtcNow.AddDays(-1).Ticks.ToString());
		Assert.True(LocalSaveData.SentList.CanSend("100003"));
	}

	[Fact]
	public void InviteAddsACakePieceAndShowsTheBonus()
	{
		Start(true);
		GameScene.Drag(320, 400, 0, 300);
		// On this row the cake button sends an invitation: the invite sprite turns to its used
		// state, the invite count reaches 1 and Me's cakes read 26.
		Tap("VisibleCells/4", "CakeButtonClicked");
		Assert.Equal("Dan Evans", Cell(4).UserName);
		Assert.False(Cell(4).CanSend);
		Assert.True(Shows(Cell(4).InviteButtonImage, "ui_ranking_button_invite2"));
		Assert.Equal(new[] { 1, 26 }, new[] { LocalSaveData.InviteCount.TotalCount, Cakes });
		Assert.NotNull(GameObject.Find("InviteBonus(Clone)"));
		Assert.True(Shows(GameObject.Find("[DataImage]CakeImage").GetComponent<tk2dSprite>(), "ui_button_cake1"));
	}

	[Fact]
	public void InviteEventGivesEachRewardOnce()
	{
		// With 30 invitations set before login, the first two rewards are receivable and the last
		// two are not yet.
		PlayerPrefs.SetInt(LocalSaveDataKeys.InviteCount, 30);
		Start(false);
		GameScene.Tap("RankingViewController", "EventButtonClicked");
		const string Event = "InviteEvent(Clone)";
		Assert.Equal(new[] { "30", "Receive", "Receive", "Not yet", "Not yet" }, Texts(Event).Where(t => !t.Contains(':')));
		// Gift1 and Gift2 pay once each, Gift3 and Gift4 are refused below their thresholds, and
		// the repeated Gift1 pays nothing, so gold goes from 2000 to 8000 and roses stay 10.
		foreach (string gift in new[] { "Gift1", "Gift2", "Gift3", "Gift4", "Gift1" }) Tap(Event, gift + "ButtonClicked");
		Assert.Equal(new[] { 8000, 10 }, Money);
		Assert.Equal(new[] { "30", "Received", "Received", "Not yet", "Not yet" }, Texts(Event).Where(t => !t.Contains(':')));
		Assert.Equal("8000", Texts("[DataText]Gold")[0]);
		// At 100 invitations Gift3 and Gift4 add 35 roses together (10 to 45), while the repeated
		// Gift3 and Gift2 add nothing.
		PlayerPrefs.SetInt(LocalSaveDataKeys.InviteCount, 100);
		foreach (string gift in new[] { "Gift3", "Gift4", "Gift3", "Gift2" }) Tap(Event, gift + "ButtonClicked");
		Assert.Equal(new[] { 8000, 45 }, Money);
	}

	[Fact]
	public void MailboxReceivesOneGiftThenAll()
	{
		// Three cake gifts, 2, 72 and 0 hours old; the sender 999 is listed as ?.
		foreach (var (sender, age) in new[] { ("100002", 2.0), ("999", 72.0), ("100003", 0.0) })
			Server.PutInboxItem(Me, new AliceInboxItem { Sender = sender, DateReceived = DateTime.Now.AddHours(-age), Type = AliceInboxItemType.UserCake, Gift = new AliceGameItem { Type = AliceGameItemType.Cake, CountOrValue = 1 } });
		// Row keys in inbox order, compared at the end with the received list.
		string[] keys = Server.Inbox(Me).Select(i => i.RowKey).ToArray();
		// The senders' pictures fail once each.
		LogInWithoutPictures();
		Tap("RankingViewController", "GoToMailbox");
		EngineHost.RunSeconds(2);
		Assert.False(Loader.Downloading);
		StandInServices.Graph.Silent = false;
		Assert.Equal(new[] { "Ann Baker", "2 hours ago", "?", "3 days ago", "Ben Carter", "Just now" }, Texts("MailboxViewController"));
		// Receiving row 0 removes it from screen and server and adds one cake; AllButtonClicked
		// then takes the other two, ending at 28.
		Tap("VisibleCells/0", "CakeButtonClicked");
		Assert.Equal(new[] { "?", "3 days ago", "Ben Carter", "Just now" }, Texts("MailboxViewController"));
		Assert.Equal(new[] { 2, 26 }, new[] { Server.Inbox(Me).Count, Cakes });
		Tap("MailboxViewController", "AllButtonClicked");
		Assert.Empty(Texts("MailboxViewController"));
		Assert.Equal(new[] { 0, 28 }, new[] { Server.Inbox(Me).Count, Cakes });
		Assert.Equal(keys, LocalSaveData.ReceivedList);
	}

	[Fact]
	public void FacebookLogoutRestartsAsGuest()
	{
		Start(false);
		// Logging in from the ranking screen brings in the friends' names.
		Tap("RankingViewController", "FacebookButtonClicked");
		EngineHost.RunSeconds(1);
		Assert.Contains("Ann Baker", GameScene.Show());
		Assert.True(LocalSaveData.GameFlow.FacebookLogined);
		GameObject.Find("RankingViewController/View/LogoutButton").GetComponent<tk2dButton>().Tap();
		// Eight seconds cover the restart back to the ranking screen.
		EngineHost.RunSeconds(8);
		Assert.False(LocalSaveData.GameFlow.FacebookLogined);
		Assert.False(((Facebook)Object.FindObjectOfType(typeof(Facebook))).Logined);
		// Only the ranking screen's heading remains, with no friend rows.
		Assert.Equal(new[] { "[RankingViewController]", "YourBestScore" }, GameScene.Show().Where(t => t.StartsWith("[") || t == "YourBestScore"));
	}
}
