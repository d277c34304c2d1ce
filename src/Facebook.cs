/*
 * Signs the player in to Facebook through native iOS calls or Android plugin calls, then loads the
 * player's profile, friends and app scores from the Graph API. Each load is a coroutine that polls
 * a WWW request every frame until it answers or times out. LoginToGame runs the steps in a fixed
 * order (login, me, friends, scores), starting each only if the one before produced data, and
 * marks the player logged in only after the scores arrive. The scores step writes score and
 * install flags into the shared me and friends objects, then builds and sorts friendRankingList to
 * assign ranks, which FindNextRanker, GetNextRivals and MyRank read afterwards. The JSON classes
 * at the end turn responses into these objects and return null instead of throwing when reading a
 * field fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;

public class Facebook : MonoBehaviour {
	/// <summary>
	/// 120000 ms (60 × 2 × 1000), two minutes per request; every paged request gets its own fresh
	/// window, so a multi-page fetch can take longer in total.
	/// </summary>
	public const int DefaultTimeoutMilliSeconds = 60 * 2 * 1000;

    // The setting FACEBOOK_GRAPH_URL points the Graph requests at another address (the stand-in service).
    public static readonly string FacebookGraphURL = Environment.GetEnvironmentVariable ("FACEBOOK_GRAPH_URL") ?? "https://graph.facebook.com";
	/// <summary>
	/// Goes into the path of the app scores request built in RequestRanking.
	/// </summary>
	public const string FacebookAppID = "YOUR_FACEBOOK_APP_ID";

    #region C-API
    /// <summary>
    /// Entry points linked into the iOS app binary ("__Internal"); each is called only behind a
    /// PluginHelper.IPhone check, while Android reaches the same operations through
    /// PluginHelper.AndroidCall by name.
    /// </summary>
    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="IOS_FacebookLogined")]
    static extern bool IOS_FacebookLogined();
    
    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="IOS_FacebookGetAccessToken")]
    static extern string IOS_FacebookGetAccessToken();
    
    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="IOS_FacebookLogout")]
    static extern void IOS_FacebookLogout();

    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="IOS_FacebookStatusCode")]
    static extern int IOS_FacebookStatusCode();
    
    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="IOS_FacebookLogin")]
    static extern void IOS_FacebookLogin();
    
    [System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint="IOS_FacebookSendRequest")]
    static extern bool IOS_FacebookSendRequest(string addressee, string text);
    #endregion
	
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; while none exists in the scene, the
	/// search repeats on every access.
	/// </summary>
	RuntimeTextureLoader pictureLoader;
	private RuntimeTextureLoader PictureLoader {
		get {
			if (pictureLoader == null) {
				pictureLoader = (RuntimeTextureLoader)FindObjectOfType (typeof(RuntimeTextureLoader));
			}
			return pictureLoader;
		}
	}
	
	/// <summary>
	/// Stays null until a scores fetch succeeds; after SortRanking it holds every friend plus me,
	/// highest score first, and the user at index i has rank i + 1.
	/// </summary>
	List<FacebookUser> friendRankingList;
	public List<FacebookUser> FriendRankingList {
		get { return friendRankingList; }
	}
	
	/// <summary>
	/// Keyed by Graph user id and replaced wholesale by each friends fetch; it is null when the
	/// first page could not be parsed, which LoginToGame treats as failure.
	/// </summary>
	Dictionary<string, FacebookUser> friends;
	public Dictionary<string, FacebookUser> Friends {
		get { return friends; }
	}
	
	/// <summary>
	/// Scans from the lowest-ranked end upward and returns the first user with a strictly higher
	/// score, i.e. the nearest user still ahead. Example: with scores 900, 500, 300 and score 400,
	/// it checks 300 (not higher), then 500, and returns the 500 user; with score 900 nobody is
	/// higher and the result is null. Needs friendRankingList to be set.
	/// </summary>
	FacebookUser FindNextRanker (int score)
	{
		for (int i = friendRankingList.Count - 1; i >= 0; i--) {
			if (score < friendRankingList [i].score) {
				return friendRankingList [i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// EndRequest gets null when not logged in, while the picture loader is busy, or when nobody is
	/// ahead. It gets the ranker at once when there is no real picture or the picture is already
	/// loaded under its id. Otherwise it gets the ranker from the download callback, whatever its
	/// success flag, with a 30000 ms timeout passed to Download.
	/// </summary>
	public void BeginNextRankerRequest (int score, Action<FacebookUser> EndRequest)
	{
		if (!Logined || PictureLoader.Downloading) {
			EndRequest (null);
			return;
		}
		FacebookUser ranker = FindNextRanker (score);
		if (ranker == null) {
			EndRequest (null);
			return;
		}
		
		if (!ranker.HasPicture || PictureLoader.Contains (ranker.id)) {
			EndRequest (ranker);
			return;
		}
		PictureLoader.Download (ranker.PictureURL, ranker.id, delegate(string key, bool success) {
			EndRequest (ranker);
		}, 30000);
	}
	
	/// <summary>
	/// Expects me to be set and userId to be either me or a key of friends; the dictionary indexer
	/// throws KeyNotFoundException for any other id, unlike HasProfilePicture, which returns false.
	/// </summary>
	public string GetPictureURL (string userId)
	{
		if (me.id == userId) {
			return me.picture.data.url;
		} else {
			return friends [userId].picture.data.url;
		}
	}
	
	/// <summary>
	/// A null id, an unknown friend or a friend without parsed picture data all give false; only
	/// the me branch reads me.picture.data directly, so me and its picture must be present.
	/// </summary>
	public bool HasProfilePicture (string userId)
	{
		if (userId == null) {
			return false;
		}
		if (me.id == userId) {
			return !me.picture.data.is_silhouette;
		}
		if (friends != null && friends.ContainsKey (userId)) {
			FacebookUser friend = friends [userId];
			if (friend != null && friend.picture != null && friend.picture.data != null) {
				return !friend.picture.data.is_silhouette;
			}
		}
		return false;
	}
	
	#region player's data
	private FacebookUser me;
	public FacebookUser Me {
		get { return me; }
	}
	
	/// <summary>
	/// Reads me.score, which RequestRanking and a successful PostScore update; it is 0 while logged
	/// out because Logout sets me to null.
	/// </summary>
	public int HighScore {
		get {
			if (me != null) {
				return me.score;
			}
			return 0;
		}
	}

	private int lastGameScore;
	public int LastGameScore {
		get {
			return lastGameScore;
		}
		set {
			lastGameScore = value;
		}
	}
	
	/// <summary>
	/// Strictly greater: with HighScore 500, a last game of 500 gives false and 501 gives true.
	/// </summary>
	public bool HighScoreChanged {
		get { return lastGameScore > HighScore; }
	}
	
	/// <summary>
	/// 0 means no rank yet; SortRanking triggers the rank-up popup only when the previous value was
	/// above 0, and Logout resets it.
	/// </summary>
	private int myRank = 0;
	public int MyRank {
		get { return myRank; }
	}

	private bool logined = false;
	public bool Logined {
		get { return logined; }
	}
	
	private string accessToken = null;
	public string AccessToken {
		// Fetched from the native layer on first read and cached until Logout clears it, so the
		// next login reads a fresh token; if the native call returns null, it is asked again on
		// the next read. Other platforms get a fixed string.
		get {
			if (accessToken == null) {
				if (PluginHelper.IPhone) {
                    accessToken = IOS_FacebookGetAccessToken();
				} else if (PluginHelper.Android) {
					accessToken = PluginHelper.AndroidCall<string> ("FacebookAccessToken");
				} else {
					accessToken = "YOUR_FACEBOOK_ACCESS_TOKEN";
				}
			}
			return accessToken;
		}
	}

	/// <summary>
	/// Clears the player's own state and token after the native logout; friends and
	/// friendRankingList stay in memory, but GetNextRivals and BeginNextRankerRequest check Logined
	/// first.
	/// </summary>
	public void Logout ()
	{
		if (PluginHelper.IPhone) {
			IOS_FacebookLogout();
		} else if (PluginHelper.Android) {
			PluginHelper.AndroidCall ("FacebookLogout");
		}
		LocalSaveData.GameFlow.CheckFacebookLogin(false);
		logined = false;
		lastGameScore = 0;
		myRank = 0;
		me = null;
		accessToken = null;
	}
	#endregion

	/// <summary>
	/// WaitingFacebookResponse reads 0 as still pending, 1 as success and any other value as
	/// failure; other platforms return 1, so login and requests resolve as successful immediately.
	/// </summary>
	int GetStatusCode ()
	{
		if (PluginHelper.IPhone) {
			return IOS_FacebookStatusCode();
		} else if (PluginHelper.Android) {
			return PluginHelper.AndroidCall<int> ("GetFacebookStatusCode");
		} else {
			return 1;
		}
	}
	
	/// <summary>
	/// Only starts the native login; its outcome is polled afterwards through GetStatusCode. Does
	/// nothing on other platforms.
	/// </summary>
	void Login ()
	{
		if (PluginHelper.IPhone) {
			IOS_FacebookLogin();
		} else if (PluginHelper.Android) {
			PluginHelper.AndroidCall ("FacebookLogin");
		}
	}
	
#region graph request
	void StartRequestMe (Action endRequestMe, int timeoutMilliSeconds = DefaultTimeoutMilliSeconds)
	{
		this.StartCoroutine (RequestMe (endRequestMe, timeoutMilliSeconds));
	}
	
	/// <summary>
	/// Returns null for null input, for text that fails to deserialize, and for valid JSON whose
	/// top level is not an object, because the failed cast is caught too.
	/// </summary>
	JsonObject ParseFacebookResult (string resultJsonString)
	{
		try {
			if (resultJsonString == null) {
				return null;
			}
			return (JsonObject)SimpleJson.SimpleJson.DeserializeObject (resultJsonString);
		} catch (Exception) {
			
		}
		return null;
	}
	
	/// <summary>
	/// Yields one frame at a time until NetworkHelper.WaitForResponse reports completion or a
	/// timeout, counted in milliseconds from waitingFrom. Only a parsed object replaces me; on
	/// timeout or bad text, me keeps its earlier value, which is null after Logout, so LoginToGame
	/// can detect the failure. endRequestMe runs on every path.
	/// </summary>
	IEnumerator RequestMe (Action endRequestMe, int timeoutMilliSeconds)
	{
		string url = string.Format ("{0}/me?fields=id,name,gender,picture,permissions,age_range,email&access_token={1}", FacebookGraphURL, AccessToken);
		WWW www = new WWW (url);
		int waitingFrom = Environment.TickCount;
		bool timeout;
		while (!NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, timeoutMilliSeconds)) {
			yield return null;
		}
		if (!timeout) {
			string result = NetworkHelper.ResponseTextIfNotEmpty (www);
			JsonObject jsonObject = ParseFacebookResult (result);
			if (jsonObject != null) {
				me = FacebookUser.FromJsonObject (jsonObject);
			} else {
				if (www.error != null) {
					Logger.WriteLine (www.error);
				}
			}
		}
		NetworkHelper.CloseIfNotAndroidTimeout (www, timeout);
		endRequestMe ();
	}

	void StartRequestFriends (Action endRequestFriends, int timeoutMilliSeconds = DefaultTimeoutMilliSeconds)
	{
		this.StartCoroutine (RequestFriends (endRequestFriends, timeoutMilliSeconds));
	}
	
	/// <summary>
	/// The first page replaces friends outright; after that, each paging.next link is fetched with
	/// its own timeout window and merged in, and whatever was gathered before a failing page is
	/// kept.
	/// </summary>
	IEnumerator RequestFriends (Action endRequestFriends, int timeoutMilliSeconds)
	{
		string url = string.Format ("{0}/me/friends?fields=gender,name,picture&access_token={1}", FacebookGraphURL, AccessToken);
		WWW www = new WWW (url);
		int waitingFrom = Environment.TickCount;
		bool timeout;
		while (!NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, timeoutMilliSeconds)) {
			yield return null;
		}
		if (!timeout) {
			string result = NetworkHelper.ResponseTextIfNotEmpty (www);
			JsonObject jsonObject = ParseFacebookResult (result);
			friends = FacebookFriends.FromJsonObject (jsonObject);
			string nextURL = FacebookPaging.Next (jsonObject);
			bool nextTimeout;
			while (nextURL != null) {
				WWW nextRequest = new WWW (nextURL);
				waitingFrom = Environment.TickCount;
				while (!NetworkHelper.WaitForResponse(nextRequest, out nextTimeout, waitingFrom, timeoutMilliSeconds)) {
					yield return null;
				}
				// Cleared first so a timed-out, textless or unparseable page ends paging; only a
				// page that parses sets it again.
				nextURL = null;
				if (!nextTimeout) {
					string nextResponseText = NetworkHelper.ResponseTextIfNotEmpty (nextRequest);
					if (nextResponseText != null) {
						JsonObject nextJsonObject = ParseFacebookResult (nextResponseText);
						Dictionary<string, FacebookUser> moreFriends = FacebookFriends.FromJsonObject (nextJsonObject);
						if (moreFriends != null) {
							foreach (string key in moreFriends.Keys) {
								// A friend repeated by a later page keeps one entry.
								friends [key] = moreFriends [key];
							}
						}
						nextURL = FacebookPaging.Next (nextJsonObject);
					}
				}
				NetworkHelper.CloseIfNotAndroidTimeout (nextRequest, nextTimeout);
			}
		}
		NetworkHelper.CloseIfNotAndroidTimeout (www, timeout);
		endRequestFriends ();
	}
	
	/// <summary>
	/// The callback gets true only when the first scores page parsed.
	/// </summary>
	public void StartRequestRanking (Action<bool> endRequestRanking, int timeoutMilliSeconds = DefaultTimeoutMilliSeconds)
	{
		this.StartCoroutine (RequestRanking (endRequestRanking, timeoutMilliSeconds));
	}
	
	/// <summary>
	/// Orders by score descending, then installed users before others, then me before anyone tied
	/// with me, then by name with string.Compare. Ranks are then numbered 1, 2, 3… down the list,
	/// so tied users still get distinct ranks; for example, me and a friend both at 300 and both
	/// installed puts me first. If the rank was 5 before and is 3 now, SetRankUpTime receives 2; no
	/// call happens on the first ranking (beforeRank 0) or when the rank stays the same or drops.
	/// </summary>
	void SortRanking ()
	{
		int beforeRank = myRank;
		Comparison<FacebookUser> comparison = delegate(FacebookUser x, FacebookUser y) {
			if (y.score != x.score) {
				return y.score - x.score;
			}
			if (y.install && !x.install) {
				return 1;
			}
			if (!y.install && x.install) {
				return -1;
			}
			if (x.id == y.id) {
				return 0;
			}
			if (x.id == me.id) {
				return -1;
			}
			if (y.id == me.id) {
				return 1;
			}
			return string.Compare (x.name, y.name);
		};
		friendRankingList.Sort (comparison);
		
		int currentRank = 1;
		foreach (FacebookUser user in friendRankingList) {
			user.rank = currentRank++;
		}
		
		// Valid because RequestRanking adds the me object itself to the list, so it was numbered
		// in the loop above.
		myRank = me.rank;

		if (beforeRank > 0) {
			if (myRank < beforeRank) {
				LocalSaveData.Popup.SetRankUpTime(beforeRank - myRank);
			}
		}
	}

	/// <summary>
	/// Collects every page of app scores, with a fresh timeout per page; a first page that fails to
	/// parse fails the whole fetch, while a bad later page only stops paging. Merging sets me.score
	/// from my entry, and score plus install on friends found in the dictionary; entries for other
	/// users are ignored, and friends with no entry keep their previous values.
	/// </summary>
	IEnumerator RequestRanking (Action<bool> endRequestRanking, int timeoutMilliSeconds)
	{
		bool success = false;
		string url = string.Format ("{0}/{1}/scores?access_token={2}", FacebookGraphURL, FacebookAppID, AccessToken);
		WWW www = new WWW (url);
		int waitingFrom = Environment.TickCount;
		bool timeout;
		while (!NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, timeoutMilliSeconds)) {
			yield return null;
		}
		if (!timeout) {
			FacebookRankingData rankingData = null;
			string result = NetworkHelper.ResponseTextIfNotEmpty (www);
			JsonObject jsonObject = ParseFacebookResult (result);
			if (jsonObject != null) {
				rankingData = FacebookRankingData.FromJsonObject (jsonObject);
				if (rankingData != null) {
					string nextURL = FacebookPaging.Next (jsonObject);
					bool nextTimeout;
					while (nextURL != null) {
						WWW nextRequest = new WWW (nextURL);
						waitingFrom = Environment.TickCount;
						while (!NetworkHelper.WaitForResponse(nextRequest, out nextTimeout, waitingFrom, timeoutMilliSeconds)) {
							yield return null;
						}
						nextURL = null;
						if (!nextTimeout) {
							string nextResponseText = NetworkHelper.ResponseTextIfNotEmpty (nextRequest);
							JsonObject nextJsonObject = ParseFacebookResult (nextResponseText);
							FacebookRankingData moreRanking = FacebookRankingData.FromJsonObject (nextJsonObject);
							if (moreRanking != null) {
								foreach (FacebookScoreData score in moreRanking.data) {
									rankingData.data.Add (score);
								}
							}
							nextURL = FacebookPaging.Next (nextJsonObject);
						}
						NetworkHelper.CloseIfNotAndroidTimeout (nextRequest, nextTimeout);
					}
				}
			}
			if (rankingData != null) {
				foreach (FacebookScoreData ranker in rankingData.data) {
					if (ranker.user.id == me.id) {
						me.score = ranker.score;
					} else if (friends.ContainsKey (ranker.user.id)) {
						FacebookUser friend = friends [ranker.user.id];
						friend.score = ranker.score;
						friend.install = true;
					}
				}
				// Rebuilt only on success, with room for me after the friends.
				friendRankingList = new List<FacebookUser> (friends.Count + 1);
				friendRankingList.AddRange (friends.Values);
				friendRankingList.Add (me);
				success = true;
			}
		}
		NetworkHelper.CloseIfNotAndroidTimeout (www, timeout);
		// Runs whenever a list exists, so a failed fetch re-sorts the previous list.
		if (friendRankingList != null) {
			SortRanking ();
		}
		endRequestRanking (success);
	}
	
	/// <summary>
	/// Needs at least three ranked users and works from index = MyRank - 1. At the top it offers
	/// the two users below, each only if installed; at the bottom, the two above unconditionally;
	/// in between, the one above plus the one below if installed. Fewer than two ids gives null.
	/// Example: with five users and MyRank 3, it returns the rank-2 id and, if installed, the
	/// rank-4 id.
	/// </summary>
	public List<string> GetNextRivals ()
	{
		if (!Logined) {
			return null;
		}
		if (friendRankingList == null || friendRankingList.Count < 3) {
			return null;
		}
		List<string> nextRivalIdList = new List<string> ();
		int index = myRank - 1;
		if (index == 0) {
			if (friendRankingList [index + 1].install) {
				nextRivalIdList.Add (friendRankingList [index + 1].id);
			}
			if (friendRankingList [index + 2].install) {
				nextRivalIdList.Add (friendRankingList [index + 2].id);
			}
		} else if (index == friendRankingList.Count - 1) {
			nextRivalIdList.Add (friendRankingList [index - 1].id);
			nextRivalIdList.Add (friendRankingList [index - 2].id);
		} else {
			nextRivalIdList.Add (friendRankingList [index - 1].id);
			if (friendRankingList [index + 1].install) {
				nextRivalIdList.Add (friendRankingList [index + 1].id);
			}
		}
		if (nextRivalIdList.Count < 2) {
			return null;
		}
		return nextRivalIdList;
	}
	
	public void StartPostScore (Action endPostScore, int timeoutMilliSeconds = DefaultTimeoutMilliSeconds)
	{
		this.StartCoroutine (PostScore (endPostScore, timeoutMilliSeconds));
	}
	
	/// <summary>
	/// Posts LastGameScore as the form field score without comparing it to HighScore. Only a
	/// response body exactly equal to "true" counts as success and copies the value into me.score;
	/// a timeout leaves me unchanged and logs nothing. endPostScore runs on every path.
	/// </summary>
	IEnumerator PostScore (Action endPostScore, int timeoutMilliSeconds)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("score", LastGameScore);
		string url = string.Format ("{0}/me/scores?access_token={1}", FacebookGraphURL, AccessToken);
		WWW www = new WWW (url, form);
		int waitingFrom = Environment.TickCount;
		bool timeout;
		while (!NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, timeoutMilliSeconds)) {
			yield return null;
		}
		if (!timeout) {
			string result = NetworkHelper.ResponseTextIfNotEmpty (www);
			if (result == "true") {
				Logger.WriteLine ("score changed");
				me.score = lastGameScore;
			} else {
				Logger.WriteLine ("score change failed");
				if (www.error != null) {
					Logger.WriteLine (www.error);
				}
			}
		}
		NetworkHelper.CloseIfNotAndroidTimeout (www, timeout);
		endPostScore ();
	}
#endregion

#region facebook call
	/// <summary>
	/// Checks the native status once, then once per frame while it stays 0; there is no timeout, so
	/// it keeps waiting for as long as the status is pending. The handler may be null and receives
	/// true only for status 1.
	/// </summary>
	IEnumerator WaitingFacebookResponse (Action<bool> handler)
	{
		int statusCode = GetStatusCode ();
		while (statusCode == 0) {
			yield return 0;
			statusCode = GetStatusCode ();
		}
		if (handler != null) {
			handler (statusCode == 1);
		}
	}
	
	/// <summary>
	/// Sends a request.
	/// </summary>
	/// <param name='addressee'>
	/// Facebook ID
	/// </param>
	/// <param name='text'>
	/// content of message
	/// </param>
	public void SendRequest (string addressee, string text, Action<bool> handler)
	{
		// The bool returned by IOS_FacebookSendRequest is not used; the outcome comes from polling
		// the status code. On other platforms nothing is sent and the handler is called directly
		// with true, so it must not be null there.
		if (PluginHelper.IPhone) {
            IOS_FacebookSendRequest(addressee, text);
		} else if (PluginHelper.Android) {
			PluginHelper.AndroidCall ("FacebookSendRequest", addressee, text);
		} else {
			handler (true);
			return;
		}
		this.StartCoroutine (WaitingFacebookResponse (handler));
	}
#endregion
	
#region login
	void StartLogin (Action<bool> EndLogin)
	{
		Login();
		this.StartCoroutine (WaitingFacebookResponse (EndLogin));
	}

	/// <summary>
	/// Chains login, profile, friends and scores through nested callbacks, so each request starts
	/// only after the previous one finished. handler is called once: with false at the first step
	/// that fails, or with true after scores succeed, which is also the only point where logined
	/// becomes true and CheckFacebookLogin(true) is recorded.
	/// </summary>
	public void LoginToGame (Action<bool> handler)
	{
		StartLogin (delegate(bool result) {
			if (result) {
				Logger.WriteLine ("Facebook Login Success");
				StartRequestMe (delegate() {
					if (me != null) {
						Logger.WriteLine ("Facebook Request Me Success");
						Logger.WriteLine (string.Format ("login [{0} / {1}]", me.name, me.id));
						StartRequestFriends (delegate() {
							if (friends != null) {
								Logger.WriteLine ("Facebook Request Friends Success");
								StartRequestRanking (delegate(bool rankingSuccess) {
									if (rankingSuccess) {
										Logger.WriteLine ("Facebook Request Ranking Success!");
										LocalSaveData.GameFlow.CheckFacebookLogin(true);
										logined = true;
										handler (true);
									} else {
										Logger.WriteLine ("Facebook Request Ranking Failed!");
										handler (false);
									}
								}, DefaultTimeoutMilliSeconds);
							} else {
								Logger.WriteLine ("Facebook Request Friends Failed");
								handler (false);
							}
						}, DefaultTimeoutMilliSeconds);
					} else {
						Logger.WriteLine ("Facebook Request Me Failed");
						handler (false);
					}
				}, DefaultTimeoutMilliSeconds);
			} else {
				Logger.WriteLine ("Facebook Login failed");
				handler (false);
			}
		});
	}
#endregion
}

/// <summary>
/// Holds the cursor URLs from a Graph response's paging object; either one stays null when its key
/// is absent, and a non-string value makes FromJsonObject return null.
/// </summary>
public class FacebookPaging
{
	public string previous;
	public string next;
	
	public static FacebookPaging FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			FacebookPaging data = new FacebookPaging ();
			if (jsonObject.ContainsKey ("next")) {
				data.next = (string)jsonObject ["next"];
			}
			if (jsonObject.ContainsKey ("previous")) {
				data.previous = (string)jsonObject ["previous"];
			}
			return data;
		} catch (Exception) {
			
		}
		return null;
	}
	
	/// <summary>
	/// Returns paging.next, or null when the response, its paging object or the next link is absent
	/// or unreadable; the request loops stop on that null.
	/// </summary>
	public static string Next (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			if (jsonObject.ContainsKey ("paging")) {
				FacebookPaging paging = FromJsonObject ((JsonObject)jsonObject ["paging"]);
				if (paging != null) {
					return paging.next;
				}
			}
			return null;
		} catch (Exception) {
			
		}
		return null;
	}
}

/// <summary>
/// Both fields are read unconditionally; a value of the wrong type, such as a non-bool
/// is_silhouette, throws inside the try and the result is null.
/// </summary>
public class FacebookPictureData
{
	public string url;
	public bool is_silhouette;
	
	public static FacebookPictureData FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			return new FacebookPictureData () {
				url = (string)jsonObject ["url"],
				is_silhouette = (bool)jsonObject ["is_silhouette"]
			};
		} catch (Exception) {
			
		}
		return null;
	}
}

/// <summary>
/// Returns null when data does not parse, so any FacebookPicture produced here has non-null data.
/// </summary>
public class FacebookPicture
{
	public FacebookPictureData data;
	
	public static FacebookPicture FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			FacebookPicture picture = new FacebookPicture ();
			picture.data = FacebookPictureData.FromJsonObject ((JsonObject)jsonObject ["data"]);
			if (picture.data == null) {
				return null;
			}
			return picture;
		} catch (Exception) {
			
		}
		return null;
	}
}

/// <summary>
/// Name and id come from JSON, while score, rank and install are filled in later by RequestRanking
/// and SortRanking. HasPicture and PictureURL read picture.data directly, so they need picture to
/// be set.
/// </summary>
public class FacebookUser
{
	public string name;
	public string id;
	public FacebookPicture picture;
	public string gender;
	public int score = 0;
	public int rank = 0;
	public bool install = false;

	public bool HasPicture {
		get {
			return !picture.data.is_silhouette;
		}
	}
	
	public string PictureURL {
		get {
			return picture.data.url;
		}
	}
	
	/// <summary>
	/// picture and gender are optional keys; a picture that fails to parse leaves picture null
	/// while the user is still returned.
	/// </summary>
	public static FacebookUser FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			FacebookUser user = new FacebookUser ();
			user.name = (string)jsonObject ["name"];
			user.id = (string)jsonObject ["id"];
			if (jsonObject.ContainsKey ("picture")) {
				user.picture = FacebookPicture.FromJsonObject ((JsonObject)jsonObject ["picture"]);
			}
			if (jsonObject.ContainsKey ("gender")) {
				user.gender = (string)jsonObject ["gender"];
			}
			return user;
		} catch (Exception) {
			
		}
		return null;
	}
}

public class FacebookScoreData
{
	public FacebookUser user;
	public int score = 0;
	
	/// <summary>
	/// The score is read as a long and narrowed to int; an entry whose user does not parse becomes
	/// null, which makes the enclosing FacebookRankingData null.
	/// </summary>
	public static FacebookScoreData FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			FacebookScoreData data = new FacebookScoreData ();
			long score = (long)jsonObject ["score"];
			data.score = (int)score;
			data.user = FacebookUser.FromJsonObject ((JsonObject)jsonObject ["user"]);
			if (data.user == null) {
				return null;
			}
			return data;
		} catch (Exception) {
			
		}
		return null;
	}
}

/// <summary>
/// All or nothing: a missing data array or any entry that fails to parse makes the whole page null.
/// In RequestRanking a null first page fails the fetch, while a null later page only ends paging.
/// </summary>
public class FacebookRankingData
{
	public List<FacebookScoreData> data;
	
	public static FacebookRankingData FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			FacebookRankingData rankingData = new FacebookRankingData ();
			JsonArray scoreArray = (JsonArray)jsonObject ["data"];
			rankingData.data = new List<FacebookScoreData> (scoreArray.Count);
			foreach (JsonObject scoreObject in scoreArray) {
				FacebookScoreData data = FacebookScoreData.FromJsonObject (scoreObject);
				if (data == null) {
					return null;
				}
				rankingData.data.Add (data);
			}
			return rankingData;
		} catch (Exception) {
			
		}
		return null;
	}
}

/// <summary>
/// Maps each friend by id, and a repeated id within one page keeps the last entry. A missing data
/// key or any friend that fails to parse gives null for the whole page.
/// </summary>
public class FacebookFriends
{
	public static Dictionary<string, FacebookUser> FromJsonObject (JsonObject jsonObject)
	{
		try {
			if (jsonObject == null) {
				return null;
			}
			if (!jsonObject.ContainsKey ("data")) {
				return null;
			}
			JsonArray friendArray = (JsonArray)jsonObject ["data"];
			Dictionary<string, FacebookUser> friends = new Dictionary<string, FacebookUser> (friendArray.Count);
			foreach (JsonObject friendObject in friendArray) {
				FacebookUser user = FacebookUser.FromJsonObject (friendObject);
				if (user == null) {
					return null;
				}
				friends [user.id] = user;
			}
			return friends;
		} catch (Exception) {
			
		}
		return null;
	}
}
