/*
 * Shows the mailbox as a table of inbox items from the login response. It fills cells on demand,
 * receives gifts one at a time or all at once, and downloads senders' profile pictures. Pictures
 * load one at a time: each finished download updates the matching visible cells and starts the
 * next one, and the end of a scroll also starts one. Cell object names hold their row index, which
 * is how clicks and downloads find the inbox item behind a cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MailboxViewController : UIViewController, UITableViewDelegate
{
	RuntimeTextureLoader pictureLoader;
	UITableView tableView;
	// Pictures that failed to download are not asked for again until the screen appears again.
	HashSet<string> failedPictures = new HashSet<string>();

	int UITableViewDelegate.NumberOfCell ()
	{
		if (InboxList == null) {
			return 0;
		}

		return InboxList.Count;
	}
	
	void UITableViewDelegate.DidScrollEnd ()
	{
		TryLoadPicture();
	}
	
	void UITableViewDelegate.BindCell (int rowIndex, GameObject cell)
	{
		if (rowIndex < 0 || rowIndex >= InboxList.Count) {
			return;
		}
				
		MailCell mailCell = cell.GetComponent<MailCell>();
		AliceInboxItem inboxItem = InboxList[rowIndex];
		
		// The handler is attached only once per cell object, however often the cell is rebound.
		if (mailCell.CakeButtonHandler == null) {
			mailCell.CakeButtonHandler = CakeButtonClicked;
		}
		
		mailCell.ReceivedDate = inboxItem.DateReceived;
		// The sender id is also the key used to check the picture cache.
		mailCell.Id = inboxItem.Sender;
		
		if (facebook.Friends.ContainsKey(inboxItem.Sender)) {
			FacebookUser user = facebook.Friends[inboxItem.Sender];
			mailCell.UserName = user.name;
		}
		else {
			mailCell.UserName = "?";
		}
		
		BindPictureToCell(mailCell, mailCell.Id);
	}

	List<AliceInboxItem> InboxList
	{
		get {
			return welrelioServer.LoginResponse.InboxList;
		}
	}

	public override void Initialize()
	{
		base.Initialize();

		pictureLoader = FindObjectOfType(typeof(RuntimeTextureLoader)) as RuntimeTextureLoader;
		tableView = UIHelper.SearchComponent<UITableView>(gameObject, "WelrelioTableView");
		tableView.tableViewDelegate = this;
	}

	public override void ViewWillAppear()
	{
		base.ViewWillAppear();

		// Any download from an earlier visit is stopped, and failed pictures get another chance
		// before the rows are rebuilt.
		pictureLoader.Cancel();
		failedPictures.Clear();
		tableView.ReloadData(true);
	}

	public override void ViewWillDisappear()
	{
		base.ViewWillDisappear();

		pictureLoader.Cancel();
	}

	public void OKButtonClicked()
	{
		ShowViewController("RankingViewController", true);
	}

	public void AllButtonClicked()
	{
		if (InboxList == null || InboxList.Count == 0) {
			return;
		}

		ShowWaiting();
		
		// Only UserCake items are sent; other inbox types stay in the list.
		List<AliceInboxItem> cakeList = new List<AliceInboxItem>(InboxList.Count);
		foreach (AliceInboxItem inboxItem in InboxList) {
			if (inboxItem.Type == AliceInboxItemType.UserCake) {	
				cakeList.Add(inboxItem);
			}
		}

		welrelioServer.ReceiveMailRequest (cakeList, (response) => {
			HideWaiting();

			if (response != null) {
				List<string> receivedKeyList = new List<string>(cakeList.Count);
				// After success the received items leave the list, and their RowKeys are saved
				// locally as received.
				foreach (AliceInboxItem cakeItem in cakeList) {
					InboxList.Remove(cakeItem);
					receivedKeyList.Add(cakeItem.RowKey);
				}

				LocalSaveData.ReceivedList.AddRange(receivedKeyList);
				
				// 선물을 모두 받았습니다
				ShowLocalizedToast("POPUP_GET_ALL_CAKE");
				tableView.ReloadData(true);
			}
			else {
				ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
		}, 60000);
	}
	
	void CakeButtonClicked(MailCell clickedCell)
	{
		ShowWaiting();
		
		// The index is taken from the cell name before the request and used again to remove the
		// item when the reply arrives.
		int index = int.Parse(clickedCell.name);
		List<AliceInboxItem> itemList = new List<AliceInboxItem>();
		itemList.Add(InboxList[index]);

		welrelioServer.ReceiveMailRequest (itemList, (response) => {
			HideWaiting();

			if (response != null) {
				LocalSaveData.ReceivedList.Add(itemList[0].RowKey);
				
				// 선물을 받았습니다.
				ShowLocalizedToast("POPUP_GET_CAKE");
				InboxList.RemoveAt(index);
				
				// Keeps the scroll position across the reload.
				int visibleIndex = tableView.FirstVisibleIndex;
				tableView.ReloadData(true);
				tableView.ScrollTo(visibleIndex);
			}
			else {
				ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
		}, 60000);
	}
	
	void BindPictureToCell(MailCell cell, string key)
	{
		bool contains = pictureLoader.Contains(key);
		
		if (contains) {
			cell.MakePicture(pictureLoader.GetCollectionData(key));
		}
		else {
			cell.MakeNoPicture();
		}
	}

	void DidDownloadPicture(string key, bool success)
	{
		// Recording the failure stops TryLoadPicture, which is called at the end, from retrying
		// the same picture at once.
		if (success == false) {
			failedPictures.Add(key);
		}
		GameObject[] visibleObjects = tableView.GetVisibleCells();
		if (visibleObjects == null) {
			return;
		}
		
		foreach (GameObject cellObject in visibleObjects) {
			int index = int.Parse(cellObject.name);

			if (index < 0 || index >= InboxList.Count) {
				continue;
			}

			AliceInboxItem inboxItem = InboxList[index];

			if (facebook.Friends.ContainsKey(inboxItem.Sender) == false) {
				continue;
			}

			FacebookUser user = facebook.Friends[inboxItem.Sender];
			
			// Several visible rows can share a sender, so every row showing this user is updated.
			if (user.id == key) {
				BindPictureToCell(cellObject.GetComponent<MailCell>(), key);
			}
		}
		
		TryLoadPicture();
	}
	
	void TryLoadPicture()
	{
		// Starts nothing while a download runs, while the table is being dragged, or when this
		// screen is not the top controller.
		if (pictureLoader.Downloading) {
			return;
		}
		
		if (tableView.Dragging) {
			return;
		}
		
		if (topController == false) {
			return;
		}
		
		GameObject[] visibleObjects = tableView.GetVisibleCells();
		if (visibleObjects != null) {
			foreach (GameObject cellObject in visibleObjects) {
				int index = int.Parse(cellObject.name);
				
				if (index < 0 || index >= InboxList.Count) {
					continue;
				}
				
				AliceInboxItem inboxItem = InboxList[index];
				
				if (facebook.Friends.ContainsKey(inboxItem.Sender)) {
					FacebookUser user = facebook.Friends[inboxItem.Sender];
					
					if (user.HasPicture) {
						// The first visible row whose sender has a picture that is neither shown
						// nor failed gets a download, and the loop stops there.
						if (cellObject.GetComponent<MailCell>().HasPicture == false && failedPictures.Contains(user.id) == false) {
							pictureLoader.Download(user.PictureURL, user.id, DidDownloadPicture, 30000);
							break;
						}
					}
				}
			}
		}
	}
}
