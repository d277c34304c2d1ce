using UnityEngine;

/// <summary>
/// The pause popup: Resume and Exit close it and hand on to the game screen.
/// </summary>
public class PausedPopup : MonoBehaviour
{
	GameViewController GameView
	{
		get { return (GameViewController)FindObjectOfType(typeof(GameViewController)); }
	}

	public void Resume()
	{
		Destroy(gameObject);
		GameView.Resume();
	}

	public void Exit()
	{
		Destroy(gameObject);
		GameView.Exit();
	}
}
