/*
 * Each test moves the game by pressing buttons found by their scene path and running the engine
 * host's frames, then reads the outcome from the live objects: playing audio sources, the
 * character's position, label texts, the wave stage and bullet sprites. Press runs one frame after
 * each tap, so that tap's effects are in place before the next step.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The options and the test screen, driven through the example host's scene after a guest login.
public class OptionsTests : SceneTest
{
	const string Popup = "OverlayRoot/OptionPopup(Clone)/", Test = "TestViewController/View/";
	static InGameManager Game { get { return (InGameManager)Object.FindObjectOfType(typeof(InGameManager)); } }

	static void Press(string path) { GameObject.Find(path).GetComponent<tk2dButton>().Tap(); EngineHost.RunFrames(1); }
	/// <summary>
	/// The test treats a looping source as the music.
	/// </summary>
	static AudioSource[] Playing() { return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(a => a.isPlaying).ToArray(); }

	// How far the character moves for a 60 px drag in a round.
	static float Drag()
	{
		Transform character = Game.playerController.GetCurrentCharacterScript().transform;
		float x = character.localPosition.x;
		GameScene.Drag(320, 200, 60, 0);
		return character.localPosition.x - x;
	}

	[Fact]
	public void OptionsAreKeptAndHandedOn()
	{
		Open("OptionButtonClicked");
		Press(Popup + "MusicButton");
		Press(Popup + "MusicButton");
		Assert.Contains(Playing(), a => a.loop);
		Press(Popup + "MusicButton");
		Assert.DoesNotContain(Playing(), a => a.loop);
		Press(Popup + "SoundButton");
		Press(Popup + "SpeedButton");
		Assert.Equal(1.5f, Game.playerController.GetCharacterSpeedMagnification());
		Press(Popup + "CloseButton");
		PlayerPrefs.Reload();
		// A restart, then a round: no music, no effects, and the faster drag.
		Open("StartGameClicked");
		EngineHost.RunSeconds(5);
		Assert.True(Game.StartedGame());
		Assert.Empty(Playing());
		// A 60 px drag at 1.5 times speed should move the character 90, checked to one decimal
		// place.
		Assert.Equal(90, Drag(), 1);
	}

	[Fact]
	public void TestScreenSetsTheRound()
	{
		LogIn();
		Press("RankingViewController/View/TestButton");
		EngineHost.RunSeconds(1);
		Press(Test + "ImmortalButton");
		Press(Test + "ShortWaveButton");
		Press(Test + "WeaponLvUpButton");
		Press(Test + "WeaponLvUpButton");
		Assert.Equal(new[] { "True", "15 Sec", "3 -> 4" }, new[] { "ImmortalButton/ImmortalLabel", "ShortWaveButton/ShortWaveLabel", "WeaponLvUpButton/WeaponLevel" }.Select(p => Text(Test + p)));
		Press(Test + "StartButton");
		while (Game.GetElapsedTimeAfterStart() < 14.9f) EngineHost.RunFrames(1);
		Assert.Equal(0, Game.GetWaveStage());
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(1, Game.GetWaveStage());
		// At least one bullet must use the level-3 missile sprite, whose id is looked up by name
		// through the CakeEffect sprite.
		int level3 = GameObject.Find("CakeEffect").GetComponent<tk2dSprite>().GetSpriteIdByName("missile_alice_03");
		Assert.Contains(Object.FindObjectsOfType(typeof(BaseBullet)), b => ((BaseBullet)b).GetComponent<tk2dSprite>().spriteId == level3);
		// With the immortal option on, the round must still be running a minute later.
		EngineHost.RunSeconds(60);
		Assert.True(Game.StartedGame());
	}
}
