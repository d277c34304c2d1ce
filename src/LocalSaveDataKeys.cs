/*
 * Holds the string keys for locally saved entries, each equal to its own name. They are grouped
 * into progress and social records, sound and input settings, terms, and login state.
 */
using UnityEngine;

public class LocalSaveDataKeys
{
	public const string NewUser = "NewUser";
	public const string InviteCount = "InviteCount";
	public const string SentList = "SentList";
	public const string DailyBonus = "DailyBonus";
	public const string WeeklyRival = "WeeklyRival";
	public const string RankUp = "RankUp";
	
	public const string SoundOff = "SoundOff";
	public const string MusicOff = "MusicOff";
	public const string InputSpeed = "InputSpeed";

	public const string TermsOfUse = "TermsOfUse";
	
	public const string FacebookLogined = "FacebookLogined";

	public const string ReceivedList = "ReceivedList";
}
