/*
 * Shows the invite-event screen: the player's total invite count and four gifts unlocked at 10,
 * 30, 50 and 100 invites, each with a status text and a button sprite. Data-bound items are keyed
 * InviteGiftN, where N is the number of invites needed. Clicking a reached, unclaimed gift marks
 * it through the game data, syncs with the server and then rebinds the screen.
 */
using UnityEngine;

public class InviteEvent : ModalViewController
{
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		Refresh();
	}

	void Refresh()
	{
		if (welrelioServer.Logined()) {
			UIHelper.BindDataItems(transform, BindDataText, BindDataImage); 
		}
	}

	void BindDataImage(GameObject target, string key)
	{
		tk2dSlicedSprite giftButton = target.GetComponent<tk2dSlicedSprite>();
		
		if (key.StartsWith("InviteGift")) {
			// The number after the prefix is the threshold, so InviteGift30 needs 30 invites.
			int targetCount = int.Parse(key.Replace("InviteGift", string.Empty));
			
			if (LocalSaveData.InviteCount.TotalCount < targetCount) {
				// The dimmed sprite covers both unreached and already-claimed gifts; only a
				// reached, unclaimed gift gets the active one.
				giftButton.spriteId = giftButton.GetSpriteIdByName("yes_button_b");
			}
			else if (gameData.EventMarked(key)) {
				giftButton.spriteId = giftButton.GetSpriteIdByName("yes_button_b");
			}
			else {
				giftButton.spriteId = giftButton.GetSpriteIdByName("yes_button");
			}
		}
	}

	void BindDataText(GameObject target, string key)
	{
		string text = string.Empty;
		tk2dTextMesh label = target.GetComponent<tk2dTextMesh>();

		if (key == "Count") {
			text = LocalSaveData.InviteCount.TotalCount.ToString();
		}
		else if (key.StartsWith("InviteGift")) {
			int targetCount = int.Parse(key.Replace("InviteGift", string.Empty));
			bool complatedCount = (LocalSaveData.InviteCount.TotalCount >= targetCount);
			
			if (complatedCount == false) {
				text = LocalStrings.GetText("UI_LABEL_INVITE_EVENT_NOT_ACHIEVED");
			}
			else {
				if (gameData.EventMarked(key)) {
					text = LocalStrings.GetText("UI_LABEL_INVITE_EVENT_COMPLATE");
				}
				else {
					text = LocalStrings.GetText("UI_LABEL_INVITE_EVENT_SUCCESS");
				}
			}
		}

		label.text = text;
		label.Commit();
	}

	public void OKButtonClicked()
	{
		Destroy(gameObject);
	}

	void GiftButtonClicked(int targetCount)
	{
		if (LocalSaveData.InviteCount.TotalCount >= targetCount) {
			// Must match the data-bound keys so that the claim mark and the labels agree.
			string eventKey = "InviteGift" + targetCount;

			if (gameData.EventMarked(eventKey) == false) {
				AliceUserGamePlayData response = gameData.EventGift(eventKey); 

				// On failure nothing is shown.
				currentViewController.SyncToServer(response, (result) => {
					if (result) {
						Refresh();
						currentViewController.NeedToRefresh("InviteEvent");

						ShowLocalizedMessageBox("UI_LABEL_GIFT_RECEIVE");
					}
				});
			}
		}
	}

	public void Gift1ButtonClicked()
	{
		GiftButtonClicked(10);
	}

	public void Gift2ButtonClicked()
	{
		GiftButtonClicked(30);
	}

	public void Gift3ButtonClicked()
	{
		GiftButtonClicked(50);
	}

	public void Gift4ButtonClicked()
	{
		GiftButtonClicked(100);
	}
}
