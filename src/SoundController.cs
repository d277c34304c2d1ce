/*
 * Forwards sound requests to the scene's SoundPlayer at full volume, placing played sounds under
 * the "Anchor" object; its lifecycle methods do nothing.
 */
using UnityEngine;

public class SoundController : Controller
{
	private SoundPlayer soundPlayer;
	
	private GameObject tk2dCameraAnchor;
	
	public SoundController()
	{
		tk2dCameraAnchor = GameObject.Find("Anchor");
		soundPlayer = (SoundPlayer)Object.FindObjectOfType(typeof(SoundPlayer));
	}

	public void Update()
	{
	}
	
	public void StartGame()
	{	
	}
	
	public void EndGame()
	{
	}
	
	public void UpdateWaveStage (float fCurrnetWaveStage)
	{
	}
	
	public void PlayLoopSound (SoundType soundType)
	{
		soundPlayer.PlayLoopSound(soundType, 1f, this.tk2dCameraAnchor.transform);
	}

	public void StopLoopSound (SoundType soundType)
	{
		soundPlayer.StopLoopSound(soundType);
	}
	
	public void PlayOneShotSound (SoundType soundType)
	{
		soundPlayer.PlayOneShotSound(soundType, 1f, this.tk2dCameraAnchor.transform);
	}
}
