/*
 * Sells rose packs through in-app purchase and reports each store transaction to welrelioServer
 * before finishing it with the store. A buy button first checks that the server is reachable;
 * DoBuyRose then deals with any unfinished transaction instead of starting a new one.
 * SignalToServerAndFinishTransaction is the shared path: it builds the request from gameData,
 * sends it, and finishes the store transaction only once the server answers.
 */
using UnityEngine;
using System;

public class RoseShop : ModalViewController
{
	private InAppPurchase purchaser;
	/// <summary>
	/// Index n here matches BuyButton(n+1)Clicked.
	/// </summary>
	private string[] productIdList = new string[]{
		"com.welrelio.alice.rose10",
		"com.welrelio.alice.rose35",
		"com.welrelio.alice.rose60",
		"com.welrelio.alice.rose140",
		"com.welrelio.alice.rose450",
		"com.welrelio.alice.rose800",
	};
	
	protected override void Initialize()
	{
		base.Initialize();
		purchaser = (InAppPurchase)FindObjectOfType(typeof(InAppPurchase));
	}
	
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		UIHelper.BindDataItems(transform, BindDataText);
	}
	
	private void BindDataText(GameObject target, string key)
	{
		// Unmatched keys, and CurrentRose while logged out, show "0".
		string value = "0";
		tk2dTextMesh text = target.GetComponent<tk2dTextMesh>();
		if (key == "CurrentRose") {
			if (welrelioServer.Logined() == true) {
				value = welrelioServer.GamePlayData.GetMoneyString();
			}
		} else if (key.StartsWith("Rose") == true) {
			if (Application.platform == RuntimePlatform.Android) {
				// A key such as Rose35 reads the text UI_LABEL_PRICE_ROSE_35 on Android; on other
				// platforms the text keeps what the prefab shows.
				string tempKey = key.Replace("Rose", string.Empty);
				string finalKey = "UI_LABEL_PRICE_ROSE_" + tempKey;
				value = LocalStrings.GetText(finalKey);
			} else {
				return;
			}
		}

		text.text = value;
		text.Commit();
	}
	
	private void Refresh()
	{
		UIHelper.BindDataItems(transform, BindDataText);
		currentViewController.NeedToRefresh("rose");
	}

	private void SignalToServerAndFinishTransaction(string transactionId, string productId, Action<bool> EndBuy)
	{
		string currentReceipt = purchaser.GetPendingReceipt();
		DateTime transactionAt = purchaser.GetPendingTransactionDate();

		AliceItemBuyRequestResponse failedBuyResponse = gameData.BuyMoney(transactionId, productId, transactionAt, currentReceipt);
		// A null request from gameData ends the purchase as failed, and the store transaction is
		// left unfinished for a later CheckPendingTransaction.
		if(failedBuyResponse == null) {
			EndBuy(false);
			return;
		}

		welrelioServer.BuyRequest(failedBuyResponse, delegate(AliceItemBuyRequestResponse buyResponse) {
			if (buyResponse != null) {
				// The store transaction is finished only after the server returns a response, and
				// EndBuy waits for the store to confirm that it is finished.
				purchaser.FinishTransaction(transactionId);
				purchaser.BeginWaitUntilFinishTransaction(delegate() {
					EndBuy(true);
				});
			} else {
				EndBuy(false);
			}
		}, -1);
	}
	
	private bool CheckPendingTransaction()
	{
		if (purchaser.HasUnfinishedTransaction() == false) {
			return false;
		}

		string transactionId = purchaser.GetPendingTransactionId();
		if (transactionId != null) {
			string productId = purchaser.GetPendingProductId();
			// A transaction whose id matches the last recorded one, or whose product is unknown,
			// is only finished with the store and not sent to the server again.
			if (gameData.LastRecord.LastTransactionId == transactionId || productId == null) {
				purchaser.FinishTransaction(transactionId);
				ShowWaiting();
				purchaser.BeginWaitUntilFinishTransaction(delegate() {
					HideWaiting();
				});
			} else {
				ShowWaiting();
				SignalToServerAndFinishTransaction(transactionId, productId, delegate(bool result) {
					HideWaiting();
					if (result == false) {
						ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
					} else {
						Refresh();
						ShowLocalizedMessageBox("POPUP_BUY_COMPLATE");
					}
				});
			}
		}
		// Returns true whenever the store reports an unfinished transaction, so DoBuyRose starts
		// no new purchase on this click.
		return true;
	}

	private void DoBuyRose(int index)
	{
		if (CheckPendingTransaction() == true) {
			return;
		}

		string productId = productIdList[index];
		ShowWaiting();
		// A null transaction id from the store counts as a failure.
		purchaser.BeginPurchase(productId, delegate(string transactionId) {
			if (transactionId != null) {
				SignalToServerAndFinishTransaction(transactionId, productId, delegate(bool result) {
					HideWaiting();
					if (result == false) {
						ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
					} else {
						Refresh();
						ShowLocalizedToast("POPUP_BUY_COMPLATE", 0, 300, 2.5f);
						// A new purchase closes the shop, while a recovered pending purchase
						// leaves it open.
						OKButtonClicked();
					}
				});
			} else {
				HideWaiting();
				ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
		});
	}
	
	private void BuyButtonClicked(int index)
	{
		ShowWaiting();
		welrelioServer.AliveCheck(delegate(bool result) {
			HideWaiting();
			if (result == true) {
				DoBuyRose(index);
			} else {
				ShowLocalizedToast("ALERT_NETWORK_FAILED", 0, 300, 2.5f);
			}
		});
	}

	public void BuyButton1Clicked()
	{
		BuyButtonClicked(0);
	}
	
	public void BuyButton2Clicked()
	{
		BuyButtonClicked(1);
	}
	
	public void BuyButton3Clicked()
	{
		BuyButtonClicked(2);
	}
	
	public void BuyButton4Clicked()
	{
		BuyButtonClicked(3);
	}
	
	public void BuyButton5Clicked()
	{
		BuyButtonClicked(4);
	}
	
	public void BuyButton6Clicked()
	{
		BuyButtonClicked(5);
	}
	
	public void OKButtonClicked()
	{
		Destroy(gameObject);
	}
}
