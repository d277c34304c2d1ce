/*
 * Tests the client's data classes on the stubbed engine: play data and a login response must
 * survive JSON and a deep copy, LocalSaveData must outlast a PlayerPrefs reload, the sent list
 * must block a user for about a day, and NetworkHelper.WaitForResponse must time out on a server
 * that never answers. xUnit builds a new instance for every test, so each test gets its own fresh
 * PlayerPrefs file and no stored value leaks from one test into another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class ClientDataTests
{
	public ClientDataTests()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "clientdata-" + Guid.NewGuid() + ".json"));
	}

	[Fact]
	public void PlayDataGoesThroughJsonAndBack()
	{
		AliceUserGamePlayData data = AliceUserGamePlayData.CreateNew(new AliceClientData { Device = "d", OS = "o", ClientVersion = "1.2", PushId = "p", FacebookId = "f", KakaoId = "k", Name = "n" });
		// A leap-day time with milliseconds and UTC kind, so the string comparison below fails if
		// the round trip drops or shifts any part of it.
		data.LastRecord.LastSyncTime = new DateTime(2024, 2, 29, 23, 59, 58, 123, DateTimeKind.Utc);
		data.LastRecord.LastTransactionId = "t1";
		data.SpentRecord = new List<AliceGameItem> { new AliceGameItem { Type = AliceGameItemType.DoubleAttack, CountOrValue = 300 } };
		data.PlayRecord = new AliceGamePlayRecord { BestTotalScore = 1, BestMeterScore = 2, BestKillScore = 3, BestGoldCollect = 4, TotalPlayCount = 5, TotalPlaySeconds = 6, TotalGoldCollect = 7, TotalKillCount = 8 };
		data.CurrentCharacterType = AliceGameItemType.HatCharacter;
		data.PetInventory = new List<AliceGamePet> { new AliceGamePet { Id = 2, Grade = AliceGamePetGrade.Unique, Type = AliceGamePetType.Magnet, Species = AliceGamePetSpecies.Duck, TotalPower = 9,
			Skills = new List<AliceGamePetSkill> { new AliceGamePetSkill { Type = AliceGamePetSkillType.MoreRingScore, CountOrValue = 11 } } } };
		data.CurrentRivals = new List<string> { "r1", "r2" };
		data.MarkList = new List<string>();

		string json = JSONHelper.ToJsonString(data);
		AliceUserGamePlayData back = JSONHelper.ToJsonObject<AliceUserGamePlayData>(json);

		// Comparing the two serializations checks every serialized field at once, without these
		// types needing an Equals of their own.
		Assert.Equal(json, JSONHelper.ToJsonString(back));
		Assert.Equal(data.Birthday, back.Birthday);
		Assert.Equal(DateTimeKind.Utc, back.LastRecord.LastSyncTime.Kind);
		Assert.Equal(AliceGamePetSpecies.Duck, back.PetInventory[0].Species);
		// NextRivals was never set and must stay null, while the empty MarkList must come back
		// empty rather than null.
		Assert.Null(back.NextRivals);
		Assert.Empty(back.MarkList);
		Assert.Equal(json, JSONHelper.ToJsonString(data.DeepCopy()));

		// NextResetTime is a local-kind time here, and the signboard map nests lists under a
		// culture key; re-serializing the parsed response must give the same string.
		AliceLoginResponse response = new AliceLoginResponse { GamePlayData = data, NextResetTime = DateTime.Now, signBoard = new Dictionary<string, List<AliceSignBoard>> { { "en-US", new List<AliceSignBoard> { new AliceSignBoard { title = "t" } } } } };
		string responseJson = JSONHelper.ToJsonString(response);
		Assert.Equal(responseJson, JSONHelper.ToJsonString(JSONHelper.ToJsonObject<AliceLoginResponse>(responseJson)));
	}

	[Fact]
	public void LocalSaveDataIsKeptAcrossReload()
	{
		Assert.Equal(1, LocalSaveData.GameOption.InputSpeed);
		LocalSaveData.GameOption.InputSpeed = 2;
		LocalSaveData.GameOption.MusicOff = true;
		LocalSaveData.Popup.SetTheNewUser(true);
		LocalSaveData.Popup.SetRankUpTime(3);
		LocalSaveData.GameFlow.CheckFacebookLogin(true);
		LocalSaveData.InviteCount.Increse();
		LocalSaveData.InviteCount.Increse();
		LocalSaveData.ReceivedList.Add("a");
		LocalSaveData.ReceivedList.AddRange(new List<string> { "b", "c" });

		// Throws away the stub's in-memory store and rereads the file, standing in for a restart.
		PlayerPrefs.Reload();

		Assert.Equal(2, LocalSaveData.GameOption.InputSpeed);
		Assert.True(LocalSaveData.GameOption.MusicOff);
		Assert.False(LocalSaveData.GameOption.SoundOff);
		Assert.True(LocalSaveData.Popup.IsTheNewUser());
		Assert.False(LocalSaveData.Popup.DailyBonusTime());
		Assert.Equal(3, LocalSaveData.Popup.RankUpTime());
		Assert.True(LocalSaveData.GameFlow.FacebookLogined);
		Assert.Equal(2, LocalSaveData.InviteCount.TotalCount);
		Assert.Equal(new List<string> { "a", "b", "c" }, LocalSaveData.ReceivedList);
	}

	[Fact]
	public void SentListWaitsOneDay()
	{
		Assert.True(LocalSaveData.SentList.CanSend("u1"));
		LocalSaveData.SentList.Mark("u1");
		Assert.False(LocalSaveData.SentList.CanSend("u1"));
		Assert.True(LocalSaveData.SentList.CanSend("u2"));

		// The test writes the stored send time itself, as UTC ticks under SentList + "." + user
		// id: a send 23 hours ago still blocks u1, and one 25 hours ago frees it.
		PlayerPrefs.SetString(LocalSaveDataKeys.SentList + ".u1", DateTime.UtcNow.AddHours(-23).Ticks.ToString());
		Assert.False(LocalSaveData.SentList.CanSend("u1"));
		PlayerPrefs.SetString(LocalSaveDataKeys.SentList + ".u1", DateTime.UtcNow.AddHours(-25).Ticks.ToString());
		Assert.True(LocalSaveData.SentList.CanSend("u1"));
	}

	[Fact]
	public void WaitForResponseTimesOut()
	{
		// Port 0 picks a free port; the listener never accepts or answers, so both requests stay
		// pending.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		WWW www = new WWW(url);
		WWW forever = new WWW(url);
		try {
			bool timeout;
			int waitingFrom = Environment.TickCount;
			// With a 200 ms limit counted from waitingFrom, WaitForResponse must come back true
			// with timeout set while the request is still not done; the assert inside fails the
			// test if this takes 10 seconds.
			while (!NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, 200)) {
				Assert.True(Environment.TickCount - waitingFrom < 10000);
				Thread.Sleep(10);
			}
			Assert.True(timeout);
			Assert.False(www.isDone);

			// A start 100 seconds back with a limit of -1 still gives false and no timeout, so in
			// this test -1 turns the limit off.
			Assert.False(NetworkHelper.WaitForResponse(forever, out timeout, Environment.TickCount - 100000, -1));
			Assert.False(timeout);
		} finally {
			www.Dispose();
			forever.Dispose();
			listener.Stop();
		}
	}
}
