/*
 * Wraps this object's AudioSource for reuse. Update returns a finished non-looping sound to
 * SoundPlayer, so PlaySound must follow InitializeForReuse within the same frame.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
	SoundPlayer soundPlayer;

	// Use this for initialization
	void Awake()
	{
		soundPlayer = (SoundPlayer)FindObjectOfType(typeof(SoundPlayer));
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!audio.isPlaying)
		{
			if(audio.loop == false)
			{
				soundPlayer.DestroyOneShotSound(this);
			}
		}
	}

	public void InitializeForReuse(AudioClip playClip, float fVolume)
	{
		audio.loop = false;
		audio.priority = 128;
		audio.clip = playClip;
		audio.volume = fVolume;
	}
	
	public void PlaySound()
	{
		audio.Play();
	}
	
	public void PlayLoopSound()
	{
		audio.loop = true;
		// A lower AudioSource priority value ranks higher, so looping sounds win over one-shots at
		// 128.
		audio.priority = 127;
		audio.Play();
	}
	
	public void StopLoopSound()
	{
		audio.Stop();
		// Clearing loop makes the next Update treat the stopped sound as a finished one-shot and
		// return it to SoundPlayer.
		audio.loop = false;
	}
}
