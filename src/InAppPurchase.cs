using UnityEngine;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Store;

/// <summary>
/// The app store, through the native plugin on a device and the store stand-in elsewhere. A paid
/// purchase stays pending (id, product, receipt, date) until FinishTransaction.
/// </summary>
public class InAppPurchase : MonoBehaviour
{
	#region C-API
	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchaseBegin")]
	static extern void IOS_InAppPurchaseBegin(string productId);

	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchaseStatusCode")]
	static extern int IOS_InAppPurchaseStatusCode();

	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchasePendingTransactionId")]
	static extern string IOS_InAppPurchasePendingTransactionId();

	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchasePendingProductId")]
	static extern string IOS_InAppPurchasePendingProductId();

	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchasePendingReceipt")]
	static extern string IOS_InAppPurchasePendingReceipt();

	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchasePendingTransactionDate")]
	static extern double IOS_InAppPurchasePendingTransactionDate();

	[DllImport ("__Internal", EntryPoint="IOS_InAppPurchaseFinishTransaction")]
	static extern void IOS_InAppPurchaseFinishTransaction(string transactionId);
	#endregion

	/// <summary>
	/// The handler gets the new transaction's id, or null when the purchase failed or went unpaid.
	/// </summary>
	public void BeginPurchase(string productId, Action<string> handler)
	{
		if (PluginHelper.IPhone) {
			IOS_InAppPurchaseBegin(productId);
		} else if (PluginHelper.Android) {
			PluginHelper.AndroidCall("InAppPurchaseBegin", productId);
		} else {
			handler(StoreStandIn.Purchase(productId));
			return;
		}
		StartCoroutine(WaitingPurchase(handler));
	}

	IEnumerator WaitingPurchase(Action<string> handler)
	{
		// Status 0 means the store has not answered yet; only 1 is a paid purchase.
		int statusCode = 0;
		// This coroutine only starts on a device, so any non-iPhone case takes the Android call.
		// Any nonzero status ends the loop, and every value other than 1 gives the handler null.
		while ((statusCode = PluginHelper.IPhone ? IOS_InAppPurchaseStatusCode() : PluginHelper.AndroidCall<int>("InAppPurchaseStatusCode")) == 0) {
			yield return 0;
		}
		// On success the id comes from the pending-transaction query, the same id
		// FinishTransaction later expects.
		handler(statusCode == 1 ? GetPendingTransactionId() : null);
	}

	public bool HasUnfinishedTransaction()
	{
		// Only null means nothing is pending; an empty string would still count as an unfinished
		// transaction.
		return GetPendingTransactionId() != null;
	}

	public string GetPendingTransactionId()
	{
		if (PluginHelper.IPhone) return IOS_InAppPurchasePendingTransactionId();
		if (PluginHelper.Android) return PluginHelper.AndroidCall<string>("InAppPurchasePendingTransactionId");
		StoreTransaction t = StoreStandIn.Pending;
		return t != null ? t.Id : null;
	}

	public string GetPendingProductId()
	{
		if (PluginHelper.IPhone) return IOS_InAppPurchasePendingProductId();
		if (PluginHelper.Android) return PluginHelper.AndroidCall<string>("InAppPurchasePendingProductId");
		StoreTransaction t = StoreStandIn.Pending;
		return t != null ? t.ProductId : null;
	}

	public string GetPendingReceipt()
	{
		if (PluginHelper.IPhone) return IOS_InAppPurchasePendingReceipt();
		if (PluginHelper.Android) return PluginHelper.AndroidCall<string>("InAppPurchasePendingReceipt");
		StoreTransaction t = StoreStandIn.Pending;
		return t != null ? t.Receipt : null;
	}

	/// <summary>
	/// The plugin gives seconds since 1970 (UTC).
	/// </summary>
	public DateTime GetPendingTransactionDate()
	{
		if (PluginHelper.IPhone || PluginHelper.Android) {
			double seconds = PluginHelper.IPhone ? IOS_InAppPurchasePendingTransactionDate() : PluginHelper.AndroidCall<double>("InAppPurchasePendingTransactionDate");
			// Adds the plugin's seconds to the 1970 UTC epoch, e.g. 86400 seconds gives 2 January
			// 1970 at midnight UTC.
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
		}
		StoreTransaction t = StoreStandIn.Pending;
		return t != null ? t.Date : DateTime.MinValue;
	}

	public void FinishTransaction(string transactionId)
	{
		if (PluginHelper.IPhone) {
			IOS_InAppPurchaseFinishTransaction(transactionId);
		} else if (PluginHelper.Android) {
			PluginHelper.AndroidCall("InAppPurchaseFinishTransaction", transactionId);
		} else {
			StoreStandIn.Finish(transactionId);
		}
	}

	/// <summary>
	/// The handler runs once the store holds no unfinished transaction.
	/// </summary>
	public void BeginWaitUntilFinishTransaction(Action handler)
	{
		StartCoroutine(WaitingFinish(handler));
	}

	IEnumerator WaitingFinish(Action handler)
	{
		// Checked once per frame; if the transaction is never finished, the handler never runs.
		while (HasUnfinishedTransaction()) {
			yield return 0;
		}
		handler();
	}
}
