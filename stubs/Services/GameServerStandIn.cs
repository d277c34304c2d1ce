// Stand-in for the game's server (not rebuilt): keeps each user's play data and inbox (StandInServices.Data) and applies the server rules of AliceGameData.cs.
using System;
using System.Collections.Generic;
using System.Net;

public class GameServerStandIn : LoopbackServer
{
	/// <summary>The key of a user who signs in without a Facebook id.</summary>
	public const string Guest = "guest";

	static Dictionary<string, AliceUserGamePlayData> users { get { return StandInServices.Data.users; } }
	static Dictionary<string, List<AliceInboxItem>> inboxes { get { return StandInServices.Data.inboxes; } }

	// Test hooks: the status and text of the next login replies.
	public AiceServerStatus LoginStatus = AiceServerStatus.Normal;
	public string ServerText;

	/// <summary>Test hook: the user's kept play data (the live object), null for an unknown user.</summary>
	public AliceUserGamePlayData PlayData(string userId)
	{
		lock (gate) {
			AliceUserGamePlayData data;
			return users.TryGetValue(userId, out data) ? data : null;
		}
	}

	/// <summary>Test hook: the user's inbox (the live list).</summary>
	public List<AliceInboxItem> Inbox(string userId)
	{
		lock (gate) {
			List<AliceInboxItem> inbox;
			if (!inboxes.TryGetValue(userId, out inbox)) {
				inboxes[userId] = inbox = new List<AliceInboxItem>();
			}
			return inbox;
		}
	}

	/// <summary>Puts an item into the user's inbox, with a new row key and the time of now where it has none.</summary>
	public void PutInboxItem(string userId, AliceInboxItem item)
	{
		lock (gate) {
			if (item.RowKey == null) {
				item.RowKey = Guid.NewGuid().ToString("N");
			}
			if (item.DateReceived == default(DateTime)) {
				item.DateReceived = DateTime.Now;
			}
			Inbox(userId).Add(item);
		}
	}

	/// <summary>Test hook: forgets every user and inbox, in the data file too, and answers normally again.</summary>
	public void Clear()
	{
		lock (gate) {
			users.Clear();
			inboxes.Clear();
			StandInServices.Save();
			LoginStatus = AiceServerStatus.Normal;
			ServerText = null;
			Silent = false;
		}
	}

	static string UserId(AliceClientData client)
	{
		return (client != null && client.HasFacebookId()) ? client.FacebookId : Guest;
	}

	// The weekly ranking resets on Monday at 00:00 local time.
	static DateTime LastWeeklyReset()
	{
		DateTime today = DateTime.Today;
		return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
	}

	protected override object Answer(HttpListenerRequest request, string path, string body)
	{
		switch (path.Substring(1)) {
		case AliceReuqestNames.Login:
			return JSONHelper.ToJsonString(Login(JSONHelper.ToJsonObject<AliceLoginRequest>(body)));
		case AliceReuqestNames.BuyRequest:
			return JSONHelper.ToJsonString(Buy(JSONHelper.ToJsonObject<AliceItemBuyRequestResponse>(body)));
		case AliceReuqestNames.SyncRequest:
			AliceUserGamePlayData data = Keep(JSONHelper.ToJsonObject<AliceUserGamePlayData>(body));
			data.Sync();
			return JSONHelper.ToJsonString(data);
		case AliceReuqestNames.ReceiveMail:
			AliceReceiveMailReqeustResponse mail = JSONHelper.ToJsonObject<AliceReceiveMailReqeustResponse>(body);
			Keep(mail.GamePlayData).Sync();
			Take(UserId(mail.GamePlayData.ClientData), mail.rowKeyList);
			return JSONHelper.ToJsonString(mail);
		case AliceReuqestNames.SendCake:
			AliceSendCakeRequet cake = JSONHelper.ToJsonObject<AliceSendCakeRequet>(body);
			if (string.IsNullOrEmpty(cake.addressee)) {
				throw new ArgumentException("no addressee");
			}
			PutInboxItem(cake.addressee, new AliceInboxItem() {
				Sender = cake.sender,
				Type = AliceInboxItemType.UserCake,
				Gift = new AliceGameItem() { Type = AliceGameItemType.Cake, CountOrValue = 1 }
			});
			return "true";
		case AliceReuqestNames.DeleteMail:
			AliceDeleteMailRequest delete = JSONHelper.ToJsonObject<AliceDeleteMailRequest>(body);
			Take(delete.pk ?? Guest, delete.rkList);
			return "true";
		case AliceReuqestNames.AliveCheck:
			return "true";
		}
		return null;
	}

	AliceLoginResponse Login(AliceLoginRequest request)
	{
		AliceLoginResponse response = new AliceLoginResponse() { ServerStatus = LoginStatus, ServerText = ServerText };
		if (LoginStatus != AiceServerStatus.Normal) {
			return response;
		}
		AliceClientData client = request.ClientData ?? new AliceClientData();
		string id = UserId(client);
		AliceUserGamePlayData data;
		if (!users.TryGetValue(id, out data)) {
			users[id] = data = AliceUserGamePlayData.CreateNew(client);
			response.YouAreTheNewUser = true;
		} else {
			response.YouvGotDailyReward = data.Login(client);
		}
		DateTime lastReset = LastWeeklyReset();
		response.RankingResetted = data.CheckRankingResetted(lastReset.DayOfYear);
		response.NextResetTime = lastReset.AddDays(7);
		response.GamePlayData = data;
		response.InboxList = Inbox(id);
		response.signBoard = new Dictionary<string, List<AliceSignBoard>>() {
			{ "en-US", new List<AliceSignBoard>() {
				new AliceSignBoard() { title = "The weekly ranking starts again every Monday.", detail = "Beat your friends before then!" },
				new AliceSignBoard() { title = "Send cakes to your friends every day.", detail = "Five pieces make a whole cake." },
			} },
		};
		return response;
	}

	// The last purchase request, for the tests.
	public AliceItemBuyRequestResponse LastBuy;

	// A rose purchase comes with its transaction id, which the kept data records; the client has added the roses.

	AliceItemBuyRequestResponse Buy(AliceItemBuyRequestResponse request)
	{
		LastBuy = request;
		string id = UserId(request.GamePlayData.ClientData);
		AliceUserGamePlayData kept = Keep(request.GamePlayData);
		if (request.TransactionId != null) {
			kept.LastRecord.LastTransactionId = request.TransactionId;
		}
		kept.Shopping();
		return request;
	}

	AliceUserGamePlayData Keep(AliceUserGamePlayData data)
	{
		string id = UserId(data.ClientData);
		if (!users.ContainsKey(id)) {
			throw new ArgumentException("unknown user " + id);
		}
		return users[id] = data;
	}

	void Take(string userId, List<string> rowKeys)
	{
		if (rowKeys != null) {
			Inbox(userId).RemoveAll(item => rowKeys.Contains(item.RowKey));
		}
	}
}
