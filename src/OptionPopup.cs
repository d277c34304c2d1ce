using UnityEngine;

/// <summary>
/// The options: music and sound on or off and the input speed step (0, 1 or 2). Each choice is saved
/// at once and handed on to the SoundPlayer or the InGameManager.
/// </summary>
public class OptionPopup : ModalViewController
{
	SoundPlayer soundPlayer;
	InGameManager inGameManager;

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		soundPlayer = (SoundPlayer) FindObjectOfType(typeof(SoundPlayer));
		inGameManager = (InGameManager) FindObjectOfType(typeof(InGameManager));
		ShowOptions();
	}

	void ShowOptions()
	{
		SetText("MusicLabel", "UI_LABEL_OPTION_MUSIC", OnOff(!LocalSaveData.GameOption.MusicOff));
		SetText("SoundLabel", "UI_LABEL_OPTION_SOUND", OnOff(!LocalSaveData.GameOption.SoundOff));
		SetText("SpeedLabel", "UI_LABEL_OPTION_SPEED", LocalSaveData.GameOption.InputSpeed);
	}

	static string OnOff(bool on)
	{
		return LocalStrings.GetText(on ? "UI_LABEL_OPTION_ON" : "UI_LABEL_OPTION_OFF");
	}

	void SetText(string childName, string key, object value)
	{
		tk2dTextMesh textMesh = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, childName);
		textMesh.text = string.Format(LocalStrings.GetText(key), value);
		textMesh.Commit();
	}

	public void MusicButtonClicked()
	{
		bool off = !LocalSaveData.GameOption.MusicOff;
		LocalSaveData.GameOption.MusicOff = off;
		soundPlayer.EnableMusicSound(!off);
		// Switching music back on restarts no loop by itself, and the popup opens over the UI screens.
		if (!off) soundPlayer.PlayUIMusic();
		ShowOptions();
	}

	public void SoundButtonClicked()
	{
		bool off = !LocalSaveData.GameOption.SoundOff;
		LocalSaveData.GameOption.SoundOff = off;
		soundPlayer.EnableEffectSound(!off);
		ShowOptions();
	}

	public void SpeedButtonClicked()
	{
		LocalSaveData.GameOption.InputSpeed = (LocalSaveData.GameOption.InputSpeed + 1) % 3;
		inGameManager.ChangeControllSpeed();
		ShowOptions();
	}

	public void CloseButtonClicked()
	{
		Destroy(gameObject);
	}
}
