using UnityEngine;

/// <summary>
/// Drives a round from GameRoot, and shows, hides, darkens and sets the speed of the map (the
/// InfiniteScroller's object and its sprites).
/// </summary>
public class GameController : MonoBehaviour
{
	private InGameManager inGameManager;
	private SoundPlayer soundPlayer;
	private InfiniteScroller map;

	void Start()
	{
		inGameManager = (InGameManager)FindObjectOfType(typeof(InGameManager));
		soundPlayer = (SoundPlayer)FindObjectOfType(typeof(SoundPlayer));
		// Looked up while the map is still shown, since a hidden one is not found.
		map = (InfiniteScroller)FindObjectOfType(typeof(InfiniteScroller));
	}

	public void StartGame()
	{
		ShowBackground();
		inGameManager.StartGame();
		// The map starts the round at the round's speed, not the last round's.
		UpdateMapSpeed(inGameManager.GetMapPixelSpeed(), 1f);
		soundPlayer.PlayGameMusic();
	}

	public void EndGame()
	{
		inGameManager.EndGame();
		GameViewController gameViewController = (GameViewController)FindObjectOfType(typeof(GameViewController));
		if (gameViewController != null) {
			gameViewController.GameOver();
		}
	}

	/// <summary>
	/// The map eases to the new speed over the given number of frames.
	/// </summary>
	public void UpdateMapSpeed(float mapPixelSpeed, float fFrames)
	{
		map.ChangeSpeed(mapPixelSpeed, fFrames);
	}

	public void ShowBackground()
	{
		map.gameObject.SetActive(true);
		SetMapColor(Color.white);
	}

	public void HideBackground()
	{
		map.gameObject.SetActive(false);
	}

	public void MakeDarkBackground()
	{
		SetMapColor(new Color(0.5f, 0.5f, 0.5f, 1f));
	}

	void SetMapColor(Color color)
	{
		foreach (tk2dSprite sprite in map.gameObject.GetComponentsInChildren<tk2dSprite>()) {
			sprite.color = color;
		}
	}
}
