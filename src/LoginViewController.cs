/*
 * Logs into the game server, first through Facebook when a previous Facebook login was saved.
 * Depending on the server's reply, it routes to the ranking screen or to a blocking message.
 */
using UnityEngine;

public class LoginViewController : UIViewController
{
	float beginTime;

	public void StartWithFacebook()
	{
		// The Facebook result is not checked; the game server login runs either way.
		facebook.LoginToGame((result) => {
			LoginToWelrelioServer ();
		});
	}

	public void StartWithNonFacebook()
	{
		LoginToWelrelioServer();
	}

	void LoginToWelrelioServer()
	{
		welrelioServer.Login(facebook.Me, (response) => {
			if (response != null) {
				// Checks run in this order: server stopped, client too old, a server notice, then
				// normal entry. A null response means the login failed, and the app quits.
				if (response.ServerStatus == AiceServerStatus.Stopped) {
					ShowLocalizedMessageBox("UI_ALERT_UNDER_CONSTRUCTION", () => {
						Application.Quit();
					});
				}
				else if (response.ServerStatus == AiceServerStatus.KickLowVersion) {
					string linkToAppStore = LocalStrings.GetText("LINK_IPHONE");
					if (Application.platform == RuntimePlatform.Android) {
						linkToAppStore = LocalStrings.GetText("LINK_ANDROID");
					}

					ShowLocalizedMessageBox("UI_ALERT_LOW_VERSION", () => {
						Application.OpenURL(linkToAppStore);
					});
				}
				else if (response.ServerText != null && response.ServerText.Length > 0) {
					ShowMessageBox(response.ServerText, () => {
						ShowViewController("RankingViewController");
					});
				}
				else {
					// Keeps this screen up for at least 1.5 seconds from load; a reply after 0.4
					// seconds waits another 1.1.
					float elapsedTime = Time.time - beginTime;
					
					if (elapsedTime > 1.5f) {
						ShowViewController("RankingViewController");
					}
					else {
						WaitMoment(1.5f - elapsedTime, () => {
							ShowViewController("RankingViewController");
						});
					}
				}
			}
			else {
				ShowLocalizedMessageBox("ALERT_LOGIN_FAILED", () => {
					Application.Quit();
				});
			}
		}, 60000);
	}
	
	public override void ViewDidLoad()
	{
		base.ViewDidLoad();
		
		beginTime = Time.time;

		if (LocalSaveData.GameFlow.FacebookLogined) {
			StartWithFacebook();
		}
		else {
			StartWithNonFacebook();
		}
	}
}
