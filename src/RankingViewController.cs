/*
 * Shows the player's friend ranking together with the main menu, and handles the menu buttons. The
 * table asks this controller for rows through UITableViewDelegate, and each row is bound from
 * facebook.FriendRankingList; when not logged in, a single offline row is shown instead. Profile
 * pictures load lazily, one at a time: TryLoadPicture requests the first visible missing picture,
 * and DidDownloadPicture updates that cell and then requests the next. Menu texts and images are
 * bound by key through UIHelper. The cake button on a row either sends a cake, or sends an invite
 * that also earns a bonus cake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingViewController : UIViewController, UITableViewDelegate
{
	private RuntimeTextureLoader pictureLoader;
	private UITableView tableView;
	/// <summary>
	/// Set only when welrelioServer is logged in during Initialize and left null otherwise, which
	/// BindCell and ShowConditionalPopup both check.
	/// </summary>
	private List<string> rivals;
	private CakeEffect cakeEffect;
	// Pictures that failed to download are not asked for again until the screen appears again.
	private HashSet<string> failedPictures = new HashSet<string>();
	
	//------------------------------------
	// UITableViewDelegate
	//------------------------------------
	int UITableViewDelegate.NumberOfCell()
	{
		// When logged out, one row remains, and BindCell fills it through BindOfflineCell with the
		// player's own best score.
		if (facebook.Logined == true)
			return facebook.FriendRankingList.Count;
		else
			return 1;
	}
	
	void UITableViewDelegate.DidScrollEnd()
	{
		// Picture requests wait until scrolling ends, so the set of visible cells is stable when
		// TryLoadPicture picks a row.
		TryLoadPicture();
	}

	void UITableViewDelegate.BindCell(int rowIndex, GameObject cell)
	{
		// Any missing Facebook state falls back to the offline row, whatever rowIndex is.
		if (facebook == null || facebook.Logined == false || facebook.FriendRankingList == null) {
			BindOfflineCell(cell);
			return;
		}

		if (rowIndex < 0 || rowIndex >= facebook.FriendRankingList.Count)
			return;

		FacebookUser user = facebook.FriendRankingList[rowIndex];
		RankingCell rankingCell = cell.GetComponent<RankingCell>();
		rankingCell.Id = user.id;
		// Assigned only once, so a reused cell keeps the handler it already has.
		if (rankingCell.CakeButtonHandler == null) {
			rankingCell.CakeButtonHandler = CakeButtonClicked;
		}
		rankingCell.OneBaseRank = user.rank;
		rankingCell.UserName = user.name;
		rankingCell.Score = user.score;

		// Shows the cached picture if the loader already holds one, otherwise a placeholder;
		// downloading is left to TryLoadPicture.
		BindPictureToCell(rankingCell, user.id);

		bool isMe = (user == facebook.Me) ? true : false;
		bool isRival = (rivals != null && rivals.Contains(user.id) == true) ? true : false;
		// Comes from the local sent list, so a friend already marked by CakeButtonClicked shows as
		// unavailable.
		bool canSend = LocalSaveData.SentList.CanSend(user.id);
		rankingCell.BindUser(isMe, isRival, user.install, canSend);
	}

	//------------------------------------
	// UIViewController
	//------------------------------------
	private int MailCount
	{
		// Zero when logged out or when the login response has no inbox list; it drives both the
		// counter text and whether the counter badge is shown.
		get {
			if (welrelioServer.Logined() == true && welrelioServer.LoginResponse.InboxList != null)
				return welrelioServer.LoginResponse.InboxList.Count;
			
			return 0;
		}
	}
	
	public override void Initialize()
	{
		base.Initialize();
		// Scene-wide objects are looked up once, and later methods use cakeEffect and
		// pictureLoader directly, so both must exist in the scene.
		cakeEffect = (CakeEffect)FindObjectOfType(typeof(CakeEffect));
		pictureLoader = (RuntimeTextureLoader)FindObjectOfType(typeof(RuntimeTextureLoader));
		tableView = UIHelper.SearchComponent<UITableView>(gameObject, "WelrelioTableView");
		// Makes the table call NumberOfCell, BindCell and DidScrollEnd on this controller.
		tableView.tableViewDelegate = this;
		UIHelper.BindLocalImages(transform, BindLocalImage);
		
		if (welrelioServer.Logined() == true) {
			rivals = gameData.CurrentRivals;
		}
	}
	
	public override void ViewWillAppear()
	{
		base.ViewWillAppear();
		// Any download left over from the last visit is stopped, and the failed set is cleared, so
		// pictures that failed earlier get one more try.
		cakeEffect.Reset();
		pictureLoader.Cancel();
		failedPictures.Clear();
		if (welrelioServer.Logined() == true) {
			// Data texts and images are rebound only when logged in; otherwise they keep what the
			// prefab shows.
			UIHelper.BindDataItems(transform, BindDataText, BindDataImage);
		}
		tableView.ReloadData(false);
		// MyRank is one-based, so MyRank 5 gives row index 3, which holds the friend ranked just
		// above the player.
		tableView.ScrollTo(facebook.MyRank - 2, false);
	}
	
	private void BindDataText(GameObject target, string key)
	{
		// Keys not listed below leave value empty, so the existing text is kept.
		string value = string.Empty;
		tk2dTextMesh text = target.GetComponent<tk2dTextMesh>();
		if (key == "Rose") {
			value = gameData.GetMoneyString();
		} else if (key == "Gold") {
			value = gameData.GetGoldString();
		} else if (key == "ResetTime") {
			value = welrelioServer.TimeToResetString();
		} else if (key == "CakeCount") {
			// Shown as, for example, "x 3".
			value = "x " + gameData.CakeCount().ToString();
		} else if (key == "MailCounter") {
			value = MailCount.ToString();
		}

		if (value != string.Empty) {
			text.text = value;
			text.Commit();
		}
	}
	
	private void BindLocalImage(GameObject target, string key)
	{
		bool kr = LocalStrings.IsKorean;
		tk2dSprite sprite = target.GetComponent<tk2dSprite>();
		// Every label sprite has a Korean and an English variant; any language other than Korean
		// uses the English one.
		string lang = (kr == true) ? "_kr" : "_en";
		string spriteName = string.Empty;
		if (key == "Pet")
			spriteName = "ui_button_pet_text" + lang;
		else if (key == "CharacterSelect")
			spriteName = "ui_button_select_text" + lang;
		else if (key == "Mailbox")
			spriteName = "ui_button_mailbox_text" + lang;		
		else if (key == "Profile")
			spriteName = "ui_button_profile_text" + lang;
		else if (key == "Setup")
			spriteName = "ui_button_setup_text" + lang;
		else if (key == "Shop")
			spriteName = "ui_button_shop_text" + lang;
		else if (key == "Start")
			spriteName = "ui_button_start" + lang;
		
		sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
	}
	
	private void BindDataImage(GameObject target, string key)
	{
		tk2dSprite sprite = target.GetComponent<tk2dSprite>();
		if (key == "Character") {
			if (gameData.CurrentCharacterType == AliceGameItemType.AliceCharacter) {
				sprite.spriteId = sprite.GetSpriteIdByName("ui_button_select_alice");
			} else {
				sprite.spriteId = sprite.GetSpriteIdByName("ui_button_select_hatter");
			}
		} else if (key == "CakeImage") {
			int cakeCount = gameData.CakeCount();
			int pieceCount = gameData.CakePieceCount();
			// With no pieces, a cake count of 0 hides the image and any positive count shows the
			// full cake5 sprite; with 3 pieces the sprite is ui_button_cake3, whatever the cake
			// count.
			if (pieceCount == 0) {
				if (cakeCount == 0) {
					sprite.renderer.enabled = false;
					sprite.spriteId = sprite.GetSpriteIdByName("ui_button_cake0");
				} else {
					sprite.renderer.enabled = true;
					sprite.spriteId = sprite.GetSpriteIdByName("ui_button_cake5");
				}
			} else {
				sprite.renderer.enabled = true;
				string spriteName = string.Format("ui_button_cake{0}", pieceCount);
				sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
			}
		} else if (key == "Facebook") {
			// The Facebook button is visible only while logged out.
			target.SetActive(!facebook.Logined);
		} else if (key == "MailCounter") {
			target.SetActive(MailCount > 0);
		}
	}
	
	private void ShowConditionalPopup()
	{
		// At most one popup is shown per call, in this priority order, and each flag is cleared
		// when its popup appears so it is shown only once.
		if (LocalSaveData.Popup.IsTheNewUser() == true) {
			LocalSaveData.Popup.SetTheNewUser(false);
			ShowLocalizedMessageBox("UI_POPUP_LAUNCHING_EVENT");
		} else if (LocalSaveData.Popup.DailyBonusTime() == true) {
			LocalSaveData.Popup.SetDailyBonusTime(false);
			CreatePrefab("DailyBonus", 0, 0, -1);
		} else if (LocalSaveData.Popup.RankUpTime() > 0) {
			GameObject go = CreatePrefab("RankUp", 0, 0, -1);
			RankUp rankUp = go.GetComponent<RankUp>();
			rankUp.step = LocalSaveData.Popup.RankUpTime();
			LocalSaveData.Popup.SetRankUpTime(0);
		} else if (LocalSaveData.Popup.WeeklyRivalTime() == true && facebook.Logined == true) {
			// The weekly rival popup waits until every rival who has a profile picture has it
			// loaded; otherwise, or with no rivals, the flag stays set and nothing is shown.
			bool pictureAllReady = true;
			if (rivals != null && rivals.Count > 0) {
				foreach (string id in rivals) {
					if (facebook.HasProfilePicture(id) == true && pictureLoader.Contains(id) == false) {
						pictureAllReady = false;
						break;
					}
				}

				if (pictureAllReady == true) {
					LocalSaveData.Popup.SetWeeklyRivalTime(false);
					CreatePrefab("WeeklyRival", 0, 0, -1);
				}
			}
		}
	}
	
	private void EndLoginToWelrelioServer(AliceLoginResponse response)
	{
		// A null response counts as a failure, the same as a status other than Normal; on failure
		// the message box callback quits the application.
		bool fail = true;
		if(response != null) {
			if(response.ServerStatus == AiceServerStatus.Normal) {
				fail = false;
			}
		}
			
		if (fail == true) {
			ShowLocalizedMessageBox("ALERT_LOGIN_FAILED", delegate() {
				Application.Quit();
			});
		} else {
			ReloadViewController();
		}
	}

	public void FacebookButtonClicked()
	{
		ShowWaiting();
		// Facebook login runs first, and welrelioServer logs in with the Facebook user only if it
		// succeeds; on failure the Facebook session is logged out again so no half login remains.
		facebook.LoginToGame(delegate(bool result) {
			if (result == false) {
				facebook.Logout();
				HideWaiting();
				ShowLocalizedMessageBox("UI_ALERT_FACEBOOK_LOGIN_ERROR");
				return;
			}
			
			welrelioServer.Login(facebook.Me, EndLoginToWelrelioServer);
		});
	}
	
	public override void ViewDidLoad()
	{
		base.ViewDidLoad();
		// The signboard and conditional popups appear only with a welrelioServer login.
		if (welrelioServer.Logined() == false) {
			ShowMessageBox("Login Failed!!! you may have a problem.");
		} else {
			ShowSignboard();
			ShowConditionalPopup();
		}
	}
	
	public override void ViewWillDisappear()
	{
		base.ViewWillDisappear();
		// Stops the loader so a pending download does not report back while this view is hidden.
		pictureLoader.Cancel();
	}
	
	//------------------------------------
	// OnClick
	//------------------------------------
	public void Logout()
	{
		facebook.Logout();
		// Loads scene index 0 after logging out.
		Application.LoadLevel(0);
	}
	
	private void StartGame()
	{
		// gameData.StartGame returns a copy that is synced first, and the game view opens only
		// after the server accepts it.
		AliceUserGamePlayData copiedData = gameData.StartGame();
		SyncToServer(copiedData, delegate(bool result) {
			if (result == true) {
				HideSignboard();
				ShowViewController("GameViewController", false);
			} else {
				ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
		});
	}
	
	public void CakeInfoButtonClicked()
	{
		ShowLocalizedMessageBox("UI_POPUP_CAKE_INFO");
	}
	
	public void StartGameClicked()
	{
		// Without a welrelioServer login, the game view opens at once with no sync. With cakes in
		// stock, the cake effect plays first and then runs StartGame.
		if (welrelioServer.Logined() == false) {
			ShowViewController("GameViewController", true);
		} else {
			if (gameData.CakeCount() > 0) {
				ShowWaiting();
				cakeEffect.StartEffect(StartGame);
			} else {
				StartGame();
			}
		}
	}
	
	public void GoToCharacterSelect()
	{
		if (welrelioServer.Logined() == false) {
			ShowMessageBox("You can't use. you are NOT logined.");
		} else {
			ShowViewController("CharacterSelectViewController", true);
		}
	}
	
	public void GoToProfile()
	{
		if (welrelioServer.Logined() == false) {
			ShowMessageBox("You can't use profile. you are NOT logined.");
		} else {
			ShowViewController("ProfileViewController", true);
		}
	}
	
	public void GoToPet()
	{
		if (welrelioServer.Logined() == false) {
			ShowMessageBox("You can't use pet. you are NOT logined.");
		} else {
			ShowViewController("PetViewController", true);
		}
	}
	
	public void GoToShop()
	{
		if (welrelioServer.Logined() == false) {
			ShowMessageBox("You can't use shop. you are NOT logined.");
		} else {
			ShowViewController("ShopViewController", true);
		}
	}
	
	public void GoToMailbox()
	{
		if (welrelioServer.Logined() == false) {
			ShowMessageBox("You can't use mailbox. you are NOT logined.");
		} else {
			ShowViewController("MailboxViewController", true);
		}
	}
	
	public void GoToTheTest()
	{
		ShowViewController("TestViewController", true);
	}
	
	public void EventButtonClicked()
	{
		CreatePrefab("InviteEvent", 0, 0, -1);
	}

	public void OptionButtonClicked()
	{
		ShowOptionPopup();
	}
	
	//------------------------------------
	// Texture
	//------------------------------------
	private void BindPictureToCell(RankingCell cell, string key)
	{
		// Never downloads anything; it only reflects what the loader already holds.
		bool contained = pictureLoader.Contains(key);
		if (contained == true) {
			cell.MakePicture(pictureLoader.GetCollectionData(key));
		} else {
			cell.MakeNoPicture();
		}
	}
	
	//------------------------------------
	// NeedRefresh
	//------------------------------------
	public override void NeedToRefresh(string hint)
	{
		base.NeedToRefresh(hint);
		// Rebinds only what each popup changed: gold and rose after the invite event, and cake
		// count and image after an invite bonus. Other hints do nothing here.
		if (hint == "InviteEvent") {
			BindDataText(UIHelper.SearchChildGameObject(gameObject, "[DataText]Gold"), "Gold");
			BindDataText(UIHelper.SearchChildGameObject(gameObject, "[DataText]Rose"), "Rose");
		} else if (hint == "InviteBonus") {
			BindDataText(UIHelper.SearchChildGameObject(gameObject, "[DataText]CakeCount"), "CakeCount");
			BindDataImage(UIHelper.SearchChildGameObject(gameObject, "[DataImage]CakeImage"), "CakeImage");
		}
	}
	
	//------------------------------------
	// Private
	//------------------------------------
	private void DidDownloadPicture(string key, bool success)
	{
		// The failure is recorded before the early return, so it holds even when this view is no
		// longer on top.
		if (success == false)
			failedPictures.Add(key);
		if (topController == false || facebook.Logined == false)
			return;

		// Visible cells are named by their row index. Only the cell of the downloaded user is
		// rebound, and then the next missing picture is requested, chaining downloads.
		GameObject[] cells = tableView.GetVisibleCells();
		if (cells == null)
			return;

		foreach (GameObject go in cells) {
			int rowIndex = int.Parse(go.name);
			FacebookUser user = facebook.FriendRankingList[rowIndex];
			if (user.id == key) {
				BindPictureToCell(go.GetComponent<RankingCell>(), key);
				break;
			}
		}
		TryLoadPicture();
	}
	
	private void TryLoadPicture()
	{
		// Runs one download at a time, and none while dragging or while this view is not on top;
		// DidScrollEnd and DidDownloadPicture call it again later.
		if (pictureLoader.Downloading == true || tableView.Dragging == true || topController == false || facebook.Logined == false)
			return;

		GameObject[] cells = tableView.GetVisibleCells();
		if (cells != null) {
			foreach (GameObject go in cells) {
				int rowIndex = int.Parse(go.name);
				if (rowIndex < 0 || rowIndex >= facebook.FriendRankingList.Count)
					continue;

				FacebookUser user = facebook.FriendRankingList[rowIndex];
				RankingCell cell = go.GetComponent<RankingCell>();
				// Picks the first visible row whose user has a picture that the cell lacks and
				// that has not failed during this visit.
				if (user.HasPicture == true && cell.HasPicture == false && failedPictures.Contains(user.id) == false) {
					pictureLoader.Download(user.PictureURL, user.id, DidDownloadPicture);
					break;
				}
			}
		}
	}
	
	private void SendCake(string userId, Action<bool> handler)
	{
		ShowWaiting();
		// The cake goes out as a Facebook request first, and welrelioServer is told only after
		// that succeeds. The waiting indicator stays up until the server answers.
		facebook.SendRequest(userId, LocalStrings.GetText("MSG_FACEBOOK_CAKE"), delegate(bool result) {
			if (result == true) {
				Action<bool> sendCakeHandler = delegate(bool serverResult) {
					HideWaiting();
					handler(serverResult);
				};
				welrelioServer.SendCakeRequest(userId, sendCakeHandler);
			} else {
				HideWaiting();
				handler(false);
			}
		});
	}
	
	private void SendInvite(string userId, Action<bool> handler)
	{
		ShowWaiting();
		facebook.SendRequest(userId, LocalStrings.GetText("MSG_FACEBOOK_INVITE"), delegate(bool result) {
			HideWaiting();
			handler(result);
		});
	}

	private void ReceiveInviteBonus(Action<bool> handler)
	{
		ShowWaiting();
		// The bonus cake is added to a deep copy, which is then synced; gameData itself is not
		// changed here.
		AliceUserGamePlayData copiedData = gameData.DeepCopy();
		copiedData.AddItem(AliceGameItemType.Cake, 1);
		SyncToServer(copiedData, delegate(bool result) {
			HideWaiting();
			handler(result);
		});
	}
	
	private void CakeButtonClicked(RankingCell clickedCell)
	{
		// Installed friends get a cake and others get an invite. On success either way, the friend
		// is marked in the local sent list and the cell is disabled, so it cannot be sent to
		// again.
		if (clickedCell.CanSend == false) {
			return;
		}

		string userId = clickedCell.Id;
		if (clickedCell.Installed == true) {
			SendCake(userId, 
			         delegate(bool result) {
				if (result == true) {
					soundPlayer.PlayOneShotSound(SoundType.CakeUse, 1f);
					LocalSaveData.SentList.Mark(userId);
					clickedCell.CanSend = false;
					ShowLocalizedToast("POPUP_SEND_CAKE", 0, 300, 2.5f);
				}
			});
		} else {
			SendInvite(userId, 
             delegate(bool result) {
				if (result == true) {
					// An accepted invite also earns one cake through ReceiveInviteBonus, and the
					// cake display is refreshed and the bonus popup shown only if that sync
					// succeeds.
					LocalSaveData.InviteCount.Increse();
					LocalSaveData.SentList.Mark(userId);
					clickedCell.CanSend = false;
					ReceiveInviteBonus(
						delegate(bool bonusReceived) {
							if (bonusReceived == true) {
								NeedToRefresh("InviteBonus");
								CreatePrefab("InviteBonus", 0, 0, -1);
							}
					});
				}
			});
		}
	}

	private void BindOfflineCell(GameObject cell)
	{
		RankingCell rankingCell = cell.GetComponent<RankingCell>();
		// Stands in for the whole list when logged out: rank 1, the player's high score (or 0
		// without a welrelioServer login), no picture, and no send button.
		rankingCell.OneBaseRank = 1;
		rankingCell.UserName = "YourBestScore";

		if(welrelioServer.Logined()) {
			rankingCell.Score = gameData.GetHighScore();
		} else {
			rankingCell.Score = 0;
		}

		rankingCell.MakeNoPicture();
		rankingCell.BindUser(true, false, false, false);
	}
}
