using System;
using System.Collections.Generic;
using Xunit;

public class EncryptionTests
{
	[Fact]
	public void EncryptThenDecryptGivesTheTextBack_AndBadInputGivesNull()
	{
		string cipher = Encryption.Encrypt("saved play data");
		Assert.NotEqual("saved play data", cipher);
		Assert.Equal("saved play data", Encryption.Decrypt(cipher));
		Assert.Null(Encryption.Encrypt(""));
		Assert.Null(Encryption.Decrypt(""));
		Assert.Null(Encryption.Decrypt(cipher.Substring(0, 24) + "not base64 at all!"));
	}
}

public class ServerRuleTests
{
	[Fact]
	public void CreateNewGivesTheStartingInventory()
	{
		var data = AliceUserGamePlayData.CreateNew(new AliceClientData());
		Assert.Equal(2000, data.GetItemCountOrValue(AliceGameItemType.Gold));
		Assert.Equal(10, data.GetItemCountOrValue(AliceGameItemType.Money));
		Assert.Equal(25, data.GetItemCountOrValue(AliceGameItemType.Cake));
		Assert.True(data.HasItem(AliceGameItemType.AliceCharacter));
		Assert.Equal(AliceGameItemType.AliceCharacter, data.CurrentCharacterType);
	}

	[Fact]
	public void LoginGrantsTheDailyRewardOnceAWholeDayHasPassed()
	{
		var data = AliceUserGamePlayData.CreateNew(new AliceClientData { PushId = "push" });
		Assert.False(data.Login(new AliceClientData()));
		Assert.Equal("push", data.ClientData.PushId);

		data.LastRecord.LastDailyRewardTime = DateTime.Now.AddHours(-23);
		Assert.False(data.Login(new AliceClientData()));
		data.LastRecord.LastDailyRewardTime = DateTime.Now.AddHours(-25);
		Assert.True(data.Login(new AliceClientData()));
		Assert.Equal(11, data.GetItemCountOrValue(AliceGameItemType.Money));
		Assert.Equal(30, data.GetItemCountOrValue(AliceGameItemType.Cake));
		Assert.False(data.Login(new AliceClientData()));
	}

	[Fact]
	public void CheckRankingResettedSwapsInTheNextRivalsOnce()
	{
		var data = AliceUserGamePlayData.CreateNew(new AliceClientData());
		var next = new List<string> { "friend" };
		data.NextRivals = next;
		int day = data.LastRecord.LastResetDayOfYear;
		Assert.False(data.CheckRankingResetted(day));
		Assert.True(data.CheckRankingResetted(day + 1));
		Assert.Same(next, data.CurrentRivals);
		Assert.Null(data.NextRivals);
		Assert.False(data.CheckRankingResetted(day + 1));
	}
}

public class LocalStringsTests
{
	[Fact]
	public void ReadsTheStringsFileAndAnswersUnknownForAnAbsentKey()
	{
		Assert.Equal("OK", LocalStrings.GetText("UI_BUTTON_OK"));
		Assert.Equal("{0} days ago", LocalStrings.GetText("UI_LABEL_TIMESAGO_DAY"));
		Assert.Equal("Unknown", LocalStrings.GetText("NO_SUCH_KEY"));
	}
}
