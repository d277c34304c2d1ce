using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

// The tests share one engine (static scene and clock), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each scene test starts with its own saved-data file and emptied stand-in services.
public abstract class SceneTest : IDisposable
{
	protected static GameServerStandIn Server { get { return StandInServices.GameServer; } }
	// The guest's play data as the server keeps it, and as the client has it.
	protected static AliceUserGamePlayData Kept { get { return Server.PlayData(GameServerStandIn.Guest); } }
	protected static AliceUserGamePlayData Data { get { return ((WelrelioServer)Object.FindObjectOfType(typeof(WelrelioServer))).GamePlayData; } }

	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid() + ".json");

	protected SceneTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		StandInServices.Start();
		Server.Clear();
		StandInServices.Graph.Clear();
		EngineHost.LogSink = s => { };
	}

	// The test screen's immortality is kept by the game across scenes.
	public void Dispose()
	{
		InGameInfo.characterImmotal = false;
		File.Delete(prefsFile);
	}

	protected static string Text(string path) { return GameObject.Find(path).GetComponent<tk2dTextMesh>().text; }

	// A new scene, run through the logos and the login to the ranking screen.
	protected static void LogIn()
	{
		GameScene.Start();
		EngineHost.RunSeconds(8);
	}

	protected static Facebook Facebook { get { return (Facebook)Object.FindObjectOfType(typeof(Facebook)); } }
	protected static RuntimeTextureLoader Loader { get { return (RuntimeTextureLoader)Object.FindObjectOfType(typeof(RuntimeTextureLoader)); } }

	// A Facebook login to the ranking screen whose pictures fail: the Graph stand-in stops answering once the ranking has come.
	protected static void LogInWithoutPictures()
	{
		LocalSaveData.GameFlow.CheckFacebookLogin(true);
		GameScene.Start();
		for (int i = 0; i < 600 && (Facebook == null || Facebook.FriendRankingList == null); i++) EngineHost.RunFrames(1);
		StandInServices.Graph.Silent = true;
		EngineHost.RunSeconds(8);
	}

	// After a guest login, the screen that the ranking screen's `goTo` opens.
	protected static void Open(string goTo)
	{
		LogIn();
		GameScene.Tap("RankingViewController", goTo);
		EngineHost.RunSeconds(1);
	}
}
