using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The client of the game server: each call posts its request as JSON to (server address)/(name
/// from AliceReuqestNames) and answers its handler with the parsed reply, or null (false) on
/// failure or time-out. The address is the setting WELRELIO_SERVER_URL.
/// </summary>
public class WelrelioServer : MonoBehaviour
{
	public const int DefaultTimeoutMilliSeconds = 30000;
	public const string DefaultServerURL = "http://127.0.0.1:8080";

	private AliceUserGamePlayData gamePlayData;
	public AliceUserGamePlayData GamePlayData {
		get { return gamePlayData; }
	}

	private AliceLoginResponse loginResponse;
	public AliceLoginResponse LoginResponse {
		get { return loginResponse; }
	}

	private bool logined = false;
	public bool Logined()
	{
		return logined;
	}

	public string GetUserId()
	{
		if (gamePlayData == null || gamePlayData.ClientData == null || gamePlayData.ClientData.FacebookId == null) {
			return string.Empty;
		}
		return gamePlayData.ClientData.FacebookId;
	}

	/// <summary>
	/// Time left until the weekly ranking reset, e.g. "2D 3H", or "5H 12M" within the last day.
	/// </summary>
	public string TimeToResetString()
	{
		if (loginResponse == null) {
			return string.Empty;
		}
		TimeSpan left = loginResponse.NextResetTime.ToUniversalTime() - DateTime.UtcNow;
		if (left < TimeSpan.Zero) {
			left = TimeSpan.Zero;
		}
		if (left.Days > 0) {
			return string.Format("{0}D {1}H", left.Days, left.Hours);
		}
		return string.Format("{0}H {1}M", left.Hours, left.Minutes);
	}

	/// <summary>
	/// False once the ranking period of the login has ended, so rivals are not sent for it.
	/// </summary>
	public bool ValidRankingTime()
	{
		return logined && DateTime.UtcNow < loginResponse.NextResetTime.ToUniversalTime();
	}

	// Login: AliceLoginRequest -> AliceLoginResponse.
	public void Login(FacebookUser me, Action<AliceLoginResponse> handler, int timeoutMilliSeconds = 0)
	{
		AliceLoginRequest request = new AliceLoginRequest();
		request.ClientData = new AliceClientData();
		if (me != null) {
			request.ClientData.FacebookId = me.id;
			request.ClientData.Name = me.name;
		}
		StartCoroutine(Post<AliceLoginResponse>(AliceReuqestNames.Login, request, timeoutMilliSeconds, (response) => {
			if (response != null && response.ServerStatus == AiceServerStatus.Normal && response.GamePlayData != null) {
				loginResponse = response;
				gamePlayData = response.GamePlayData;
				logined = true;
				if (response.YouAreTheNewUser) {
					LocalSaveData.Popup.SetTheNewUser(true);
				}
				if (response.YouvGotDailyReward) {
					LocalSaveData.Popup.SetDailyBonusTime(true);
				}
				if (response.RankingResetted) {
					LocalSaveData.Popup.SetWeeklyRivalTime(true);
				}
			}
			handler(response);
		}));
	}

	// BuyRequest: AliceItemBuyRequestResponse -> AliceItemBuyRequestResponse.
	public void BuyRequest(AliceItemBuyRequestResponse request, Action<AliceItemBuyRequestResponse> handler, int timeoutMilliSeconds = 0)
	{
		StartCoroutine(Post<AliceItemBuyRequestResponse>(AliceReuqestNames.BuyRequest, request, timeoutMilliSeconds, (response) => {
			if (response != null) {
				TakePlayData(response.GamePlayData);
			}
			handler(response);
		}));
	}

	// SyncRequest: AliceUserGamePlayData -> AliceUserGamePlayData.
	public void SyncRequest(AliceUserGamePlayData request, Action<AliceUserGamePlayData> handler)
	{
		StartCoroutine(Post<AliceUserGamePlayData>(AliceReuqestNames.SyncRequest, request, 0, (response) => {
			TakePlayData(response);
			handler(response);
		}));
	}

	// ReceiveMail: AliceReceiveMailReqeustResponse (play data with the gifts added, rowKeyList) -> AliceReceiveMailReqeustResponse.
	public void ReceiveMailRequest(List<AliceInboxItem> items, Action<AliceReceiveMailReqeustResponse> handler, int timeoutMilliSeconds)
	{
		AliceReceiveMailReqeustResponse request = gamePlayData.ReceiveMail(items);
		StartCoroutine(Post<AliceReceiveMailReqeustResponse>(AliceReuqestNames.ReceiveMail, request, timeoutMilliSeconds, (response) => {
			if (response != null) {
				TakePlayData(response.GamePlayData);
			}
			handler(response);
		}));
	}

	// SendCake: AliceSendCakeRequet -> the text "true".
	public void SendCakeRequest(string userId, Action<bool> handler)
	{
		AliceSendCakeRequet request = new AliceSendCakeRequet();
		request.sender = GetUserId();
		request.addressee = userId;
		StartCoroutine(Post<string>(AliceReuqestNames.SendCake, request, 0, (text) => handler(text == "true")));
	}

	// AliveCheck: GET, no body -> the text "true".
	public void AliveCheck(Action<bool> handler)
	{
		StartCoroutine(Post<string>(AliceReuqestNames.AliveCheck, null, 0, (text) => handler(text == "true")));
	}

	void TakePlayData(AliceUserGamePlayData accepted)
	{
		if (accepted != null) {
			gamePlayData = accepted;
		}
	}

	static string ServerURL {
		get {
			string url = Environment.GetEnvironmentVariable("WELRELIO_SERVER_URL");
			return string.IsNullOrEmpty(url) ? DefaultServerURL : url.TrimEnd('/');
		}
	}

	/// <summary>
	/// Posts the request as JSON (a GET when it is null) and gives the reply's text (T string) or
	/// its parse; default(T) on an error, an empty reply or a time-out. A timeout of 0 is the
	/// default, -1 waits for good.
	/// </summary>
	IEnumerator Post<T>(string name, object request, int timeoutMilliSeconds, Action<T> handler)
	{
		if (timeoutMilliSeconds == 0) {
			timeoutMilliSeconds = DefaultTimeoutMilliSeconds;
		}
		string url = ServerURL + "/" + name;
		WWW www = (request == null) ? new WWW(url) : new WWW(url, Encoding.UTF8.GetBytes(JSONHelper.ToJsonString(request)));
		int waitingFrom = Environment.TickCount;
		bool timeout;
		while (!NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, timeoutMilliSeconds)) {
			yield return null;
		}
		T response = default(T);
		if (timeout) {
			Logger.WriteLine("{0} timed out", name);
		} else {
			string text = NetworkHelper.ResponseTextIfNotEmpty(www);
			if (text == null) {
				Logger.WriteLine("{0} failed: {1}", name, www.error);
			} else if (typeof(T) == typeof(string)) {
				response = (T)(object)text;
			} else {
				try {
					response = JSONHelper.ToJsonObject<T>(text);
				} catch (Exception e) {
					Logger.WriteException(e);
				}
			}
		}
		NetworkHelper.CloseIfNotAndroidTimeout(www, timeout);
		handler(response);
	}
}
