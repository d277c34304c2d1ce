/*
 * Checks game rules with no scene: the Encryption round trip and its null results, a new player's
 * items, the daily login reward, the rival swap at a ranking reset, string lookup from the strings
 * file, and BlindEffect's colour changes. GameCopy loads the game assemblies into a separate
 * context, so LocalStrings can read a file this test writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EncryptionTests
{
	[Fact]
	public void EncryptThenDecryptGivesTheTextBack_AndBadInputGivesNull()
	{
		string cipher = Encryption.Encrypt("saved play data");
		Assert.NotEqual("saved play data", cipher);
		Assert.Equal("saved play data", Encryption.Decrypt(cipher));
		// Empty input gives null from both calls.
		Assert.Null(Encryption.Encrypt(""));
		Assert.Null(Encryption.Decrypt(""));
		// A cipher whose text after the first 24 characters is not valid base64 also gives null.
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
		// Logging in again at once gives no reward and keeps the stored push id, although the new
		// client data has none.
		Assert.False(data.Login(new AliceClientData()));
		Assert.Equal("push", data.ClientData.PushId);

		// 23 hours is short of a day. 25 hours grants one rose and five cake pieces: 10 becomes 11
		// and 25 becomes 30.
		data.LastRecord.LastDailyRewardTime = DateTime.Now.AddHours(-23);
		Assert.False(data.Login(new AliceClientData()));
		data.LastRecord.LastDailyRewardTime = DateTime.Now.AddHours(-25);
		Assert.True(data.Login(new AliceClientData()));
		Assert.Equal(11, data.GetItemCountOrValue(AliceGameItemType.Money));
		Assert.Equal(30, data.GetItemCountOrValue(AliceGameItemType.Cake));
		// That login resets the reward time, so the next one gives nothing.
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
		// On a new day NextRivals becomes CurrentRivals as the same list and NextRivals becomes
		// null. A second call that day does nothing.
		Assert.True(data.CheckRankingResetted(day + 1));
		Assert.Same(next, data.CurrentRivals);
		Assert.Null(data.NextRivals);
		Assert.False(data.CheckRankingResetted(day + 1));
		// A new year's first reset follows a December one.
		data.LastRecord.LastResetDayOfYear = 361;
		data.NextRivals = new List<string> { "rival" };
		// Day 3 after day 361 counts as a new reset, although its number is smaller.
		Assert.True(data.CheckRankingResetted(3));
		Assert.Equal("rival", data.CurrentRivals[0]);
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

		// A last entry that lacks its terminator runs to the end of the file. The strings are read once a process, so a
		// second copy of the game reads this file.
		string dir = Path.Combine(Path.GetTempPath(), "strings-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(dir, "LocalStrings"));
		// B's value spans a newline and has no closing quote or semicolon.
		File.WriteAllText(Path.Combine(dir, "LocalStrings", "en-US.txt"), "\"A\" = \"one\";\n\"B\" = \"two\nlines");
		var copy = new GameCopy();
		// Sets ResourcesPath only in this copy, and the main copy's static field keeps its value.
		copy.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType("UnityEngine.EngineHost").GetField("ResourcesPath").SetValue(null, dir);
		MethodInfo getText = copy.LoadFromAssemblyName(new AssemblyName("Game")).GetType("LocalStrings").GetMethod("GetText");
		// Run on another task with a limit of 5 seconds, so the test fails rather than waiting for
		// ever if the read does not end.
		Task<object> read = Task.Run(() => getText.Invoke(null, new object[] { "B" }));
		Assert.True(read.Wait(5000));
		Assert.Equal("two\nlines", read.Result);
		Directory.Delete(dir, true);
	}
}

// The game's own assemblies loaded once more, with their own static state.
class GameCopy : AssemblyLoadContext
{
	protected override Assembly Load(AssemblyName name)
	{
		string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
		// Loads only the dll files found beside the tests, and null leaves any other assembly to
		// the default context.
		return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
	}
}

public class BlindEffectTests
{
	[Fact]
	public void ALoneSpriteTurnsPinkAndSkyBlueInTurn()
	{
		EngineHost.Reset();
		GameObject blind = new GameObject("Blind");
		tk2dSprite sprite = new GameObject("Sprite").AddComponent<tk2dSprite>();
		sprite.transform.parent = blind.transform;
		blind.AddComponent<BlindEffect>();
		var colors = new List<Color>();
		for (int i = 0; i < 3; i++) {
			EngineHost.RunSeconds(0.25f);
			colors.Add(sprite.color);
		}
		// Three samples 0.25 seconds apart: the colour changes at the second and is back at the
		// third.
		Assert.NotEqual(colors[0], colors[1]);
		Assert.Equal(colors[0], colors[2]);
	}
}
