/*
 * Base for pop-up views over the current screen. Unity's Start runs Initialize and then
 * ViewDidLoad, so subclasses override these and call the base first. Initialize finds the flow and
 * the server and captures the screen that is current at that moment. Every toast, message box and
 * waiting indicator is then forwarded to that screen.
 */
using UnityEngine;

public class ModalViewController : MonoBehaviour
{
	protected UIFlow flow;
	protected WelrelioServer welrelioServer;
	protected UIViewController currentViewController;

	protected virtual void Initialize()
	{
		flow = FindObjectOfType(typeof(UIFlow)) as UIFlow;
		welrelioServer = FindObjectOfType(typeof(WelrelioServer)) as WelrelioServer;

		currentViewController = flow.CurrentViewController;
	}

	protected virtual void ViewDidLoad()
	{
	}

	void Start()
	{
		Initialize();
		ViewDidLoad();
	}

	/// <summary>
	/// Read from the server on each access, so it reflects the latest game data.
	/// </summary>
	protected AliceUserGamePlayData gameData
	{
		get {
			return welrelioServer.GamePlayData;
		}
	}

	public void ShowLocalizedToast(string key, float x = 0, float y = 300, float showTime = 2.5f)
	{
		string message = LocalStrings.GetText(key);
		currentViewController.ShowToast(message, x, y, showTime);
	}

	public void ShowToast(string text)
	{
		currentViewController.ShowToast(text);
	}

	public void ShowLocalizedMessageBox(string key, System.Action action)
	{
		currentViewController.ShowLocalizedMessageBox(key, action);
	}

	public void ShowLocalizedMessageBox(string key)
	{
		currentViewController.ShowLocalizedMessageBox(key, (string)null);
	}

	public void ShowMessageBox(string text)
	{
		currentViewController.ShowMessageBox(text, (string)null);
	}

	public void ShowWaiting()
	{
		currentViewController.ShowWaiting();
	}

	public void HideWaiting()
	{
		currentViewController.HideWaiting();
	}

	public void ShowRoseConfirm()
	{
		currentViewController.ShowRoseConfirm ();
	}
}
