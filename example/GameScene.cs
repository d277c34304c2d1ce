// The host's part of the engine: the scene roots the game's scripts find by type or name, and the commands.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameScene
{
	public static readonly string[] Screens = {
		"KakaoLogoViewController", "WelrelioLogoViewController", "LoginViewController", "RankingViewController",
		"ShopViewController", "CharacterSelectViewController", "GameViewController", "GameResultViewController",
		"ProfileViewController", "MailboxViewController", "TestViewController", "PetViewController" };

	public static void Start(int seed = 0)
	{
		StandInServices.Start();
		EngineHost.Reset(seed);
		EngineHost.SceneBuilder = Build;
		EngineHost.BuildScene(Build);
	}

	static GameObject FromView(string path, string name)
	{
		var g = (GameObject)Object.Instantiate(Resources.Load(path));
		g.name = name;
		return g;
	}

	static T Root<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	public static void Build()
	{
		// Created first, so it wakes first: it looks for GameViewController before UIFlow turns the screens off.
		FromView("Scene/InGameManager", "InGameManager");
		Root<GameController>("GameRoot");
		foreach (string screen in Screens) FromView(screen, screen);
		GameObject.Find("RankingViewController").GetComponentInChildren<UITableView>().TableViewCell = (GameObject)Resources.Load("RankingCell");
		GameObject.Find("MailboxViewController").GetComponentInChildren<UITableView>().TableViewCell = (GameObject)Resources.Load("MailCell");
		Root<WelrelioServer>("WelrelioServer");
		Root<Facebook>("Facebook");
		Root<SoundPlayer>("SoundPlayer");
		Root<RuntimeTextureLoader>("RuntimeTextureLoader");
		Root<ItemDataContainer>("ItemDataContainer");
		Root<CollectionDataContainer>("CollectionDataContainer");
		Root<InAppPurchase>("InAppPurchase");
		Root<CakeEffect>("CakeEffect").gameObject.AddComponent<tk2dSprite>();
		Root<Camera>("Camera").gameObject.AddComponent<tk2dCamera>();
		var overlay = new GameObject("OverlayRoot");
		// The news ticker sits at the top of the overlay; its tween's end shows the next item.
		WelrelioSignboard signboard = FromView("Scene/WelrelioSignboard", "WelrelioSignboard").GetComponent<WelrelioSignboard>();
		signboard.transform.parent = overlay.transform;
		signboard.transform.localPosition = new Vector3(0, 390, -2);
		signboard.GetComponentInChildren<TweenPosition>().onFinished = tween => signboard.TimeToChangeText();
		var letterBox = new GameObject("LetterBox");
		foreach (string side in new[] { "TopLetterBox", "BottomLetterBox", "TopLetterBoxForIPhone5", "BottomLetterBoxForIPhone5" })
			new GameObject(side).transform.parent = letterBox.transform;
		Root<UIFlow>("UIFlow").RootViewController = GameObject.Find("KakaoLogoViewController").GetComponent<UIViewController>();
	}

	public static UIViewController Current { get { return ((UIFlow)Object.FindObjectOfType(typeof(UIFlow))).CurrentViewController; } }

	// What a tk2dButton does: the message to the named active object.
	public static void Tap(string objectName, string method)
	{
		GameObject target = GameObject.Find(objectName);
		if (target == null) Debug.Log("tap: no active object " + objectName);
		else target.SendMessage(method);
		EngineHost.RunFrames(1);
	}

	// One touch: pressed at x,y, moved by dx,dy over six frames, then lifted.
	public static void Drag(float x, float y, float dx, float dy)
	{
		const int steps = 6;
		var step = new Vector2(dx / steps, dy / steps);
		EngineHost.QueueTouches(new Touch(0, new Vector2(x, y), Vector2.zero, TouchPhase.Began));
		for (int i = 1; i <= steps; i++) EngineHost.QueueTouches(new Touch(0, new Vector2(x + step.x * i, y + step.y * i), step, TouchPhase.Moved));
		EngineHost.QueueTouches(new Touch(0, new Vector2(x + dx, y + dy), Vector2.zero, TouchPhase.Ended));
		EngineHost.RunFrames(steps + 2);
	}

	// The current screen's name, then the texts of the active objects on it and on the overlay.
	public static List<string> Show()
	{
		UIViewController screen = Current;
		var lines = new List<string> { "[" + (screen == null ? "" : screen.name) + "]" };
		foreach (GameObject root in new[] { screen == null ? null : screen.gameObject, GameObject.Find("OverlayRoot") })
			if (root != null)
				foreach (tk2dTextMesh text in root.GetComponentsInChildren<tk2dTextMesh>())
					if (!string.IsNullOrEmpty(text.text)) lines.Add(text.text);
		return lines;
	}
}
