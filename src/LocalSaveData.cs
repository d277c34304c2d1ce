/*
 * Keeps the game's device-side settings and records as typed accessors over PlayerPrefs, grouped
 * by area. Flags are stored as int 0 or 1, counts and steps as plain ints, per-friend send times
 * as tick strings, and the received mail keys as one JSON list. Nothing is cached: every getter
 * reads PlayerPrefs again and every setter writes to it straight away, so other code using the
 * same keys sees the same values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// What the game keeps on the device, in PlayerPrefs under the keys of LocalSaveDataKeys.
/// </summary>
public class LocalSaveData
{
	static bool GetBool(string key)
	{
		// A missing key reads as false, and any nonzero int reads as true.
		return PlayerPrefs.GetInt(key, 0) != 0;
	}

	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static class Popup
	{
		public static bool IsTheNewUser() { return GetBool(LocalSaveDataKeys.NewUser); }
		public static void SetTheNewUser(bool value) { SetBool(LocalSaveDataKeys.NewUser, value); }
		public static bool DailyBonusTime() { return GetBool(LocalSaveDataKeys.DailyBonus); }
		public static void SetDailyBonusTime(bool value) { SetBool(LocalSaveDataKeys.DailyBonus, value); }
		public static bool WeeklyRivalTime() { return GetBool(LocalSaveDataKeys.WeeklyRival); }
		public static void SetWeeklyRivalTime(bool value) { SetBool(LocalSaveDataKeys.WeeklyRival, value); }
		public static int RankUpTime() { return PlayerPrefs.GetInt(LocalSaveDataKeys.RankUp, 0); }
		public static void SetRankUpTime(int step) { PlayerPrefs.SetInt(LocalSaveDataKeys.RankUp, step); }
	}

	public static class GameFlow
	{
		public static bool FacebookLogined {
			get { return GetBool(LocalSaveDataKeys.FacebookLogined); }
		}

		public static void CheckFacebookLogin(bool logined)
		{
			SetBool(LocalSaveDataKeys.FacebookLogined, logined);
		}

		public static bool TermsOfUseChecked {
			get { return GetBool(LocalSaveDataKeys.TermsOfUse); }
		}
	}

	public static class GameOption
	{
		public static bool MusicOff {
			get { return GetBool(LocalSaveDataKeys.MusicOff); }
			set { SetBool(LocalSaveDataKeys.MusicOff, value); }
		}

		public static bool SoundOff {
			get { return GetBool(LocalSaveDataKeys.SoundOff); }
			set { SetBool(LocalSaveDataKeys.SoundOff, value); }
		}

		/// <summary>
		/// Step 0, 1 or 2 of PlayerController.SetControllSpeed; 1 is its normal speed.
		/// </summary>
		public static int InputSpeed {
			// Reads 1, the normal step, until a value has been stored.
			get { return PlayerPrefs.GetInt(LocalSaveDataKeys.InputSpeed, 1); }
			set { PlayerPrefs.SetInt(LocalSaveDataKeys.InputSpeed, value); }
		}
	}

	public static class InviteCount
	{
		public static int TotalCount {
			get { return PlayerPrefs.GetInt(LocalSaveDataKeys.InviteCount, 0); }
		}

		public static void Increse()
		{
			// Read-modify-write: on a device with no stored key, the first call stores 1.
			PlayerPrefs.SetInt(LocalSaveDataKeys.InviteCount, TotalCount + 1);
		}
	}

	/// <summary>
	/// When each friend was last sent a cake or an invite: DateTime ticks (UTC) under SentList.userId.
	/// </summary>
	public static class SentList
	{
		public static bool CanSend(string userId)
		{
			string ticks = PlayerPrefs.GetString(LocalSaveDataKeys.SentList + "." + userId, null);
			// True when the friend has no mark or the mark is at least one full day old. For
			// example, after a mark at 10:00 UTC, sending is allowed again from 10:00 UTC the next
			// day. Times are kept in UTC, so a change of time zone does not shift the wait.
			return string.IsNullOrEmpty(ticks) || DateTime.UtcNow - new DateTime(long.Parse(ticks), DateTimeKind.Utc) >= TimeSpan.FromDays(1);
		}

		public static void Mark(string userId)
		{
			PlayerPrefs.SetString(LocalSaveDataKeys.SentList + "." + userId, DateTime.UtcNow.Ticks.ToString());
		}
	}

	/// <summary>
	/// The row keys of the mails received, read from PlayerPrefs on each use; Add and AddRange save.
	/// </summary>
	public static SavedList ReceivedList {
		// Each get builds a new list from the stored JSON. Two lists fetched separately don't see
		// each other's additions, and whichever saves last overwrites the other.
		get {
			string json = PlayerPrefs.GetString(LocalSaveDataKeys.ReceivedList, null);
			return new SavedList(string.IsNullOrEmpty(json) ? new List<string>() : JSONHelper.ToJsonObject<List<string>>(json));
		}
	}

	public class SavedList : List<string>
	{
		public SavedList(IEnumerable<string> keys) : base(keys) { }

		/// <summary>
		/// Add and AddRange hide the List methods rather than override them. Calls through a
		/// List&lt;string&gt; reference, and Remove, Clear or the indexer, change only this copy
		/// and are not saved.
		/// </summary>
		public new void Add(string key) { base.Add(key); Save(); }

		public new void AddRange(IEnumerable<string> keys) { base.AddRange(keys); Save(); }

		void Save() { PlayerPrefs.SetString(LocalSaveDataKeys.ReceivedList, JSONHelper.ToJsonString(this)); }
	}
}
