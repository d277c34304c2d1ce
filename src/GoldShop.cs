/*
 * Shows a shop of six gold packs paid in roses. Picking a pack opens a confirm panel; Yes checks
 * the balance, buys through the game data and syncs the purchase with the server. The chosen pack
 * index is kept from the moment the panel opens until Yes is clicked. After a successful purchase
 * the rose label and the screen underneath are refreshed, and the modal closes itself.
 */
using UnityEngine;

public class GoldShop : ModalViewController
{
	private GameObject confirmView;
	private int targetIndex;
	private tk2dSprite productIcon;
	private tk2dTextMesh productCount, productPrice;
	/// <summary>
	/// Parallel to goldList: entry i is the rose price of the pack holding goldList[i] gold. Both
	/// arrays need exactly six entries, one for each buy button.
	/// </summary>
	private int[] priceList = { 5, 8, 15, 25, 55, 100 };
	private int[] goldList = { 2500, 5000, 10000, 20000, 50000, 100000 };

	protected override void Initialize()
	{
		base.Initialize();

		confirmView = UIHelper.SearchChildGameObject(gameObject, "ConfirmView");
		productIcon = UIHelper.SearchComponent<tk2dSprite>(confirmView, "ConfirmProductIcon");
		productCount = UIHelper.SearchComponent<tk2dTextMesh>(confirmView, "ConfirmCountText");
		productPrice = UIHelper.SearchComponent<tk2dTextMesh>(confirmView, "ConfirmPriceText");

		// The confirm panel starts hidden and only opens through BuyButtonClicked.
		confirmView.SetActive(false);
	}

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		UIHelper.BindDataItems(transform, BindDataText, null);
	}

	void BindDataText(GameObject target, string key)
	{
		if (key == "CurrentRose") {
			// Shows 0 until the player is logged in.
			string roseText = "0";
			tk2dTextMesh roseLabel = target.GetComponent<tk2dTextMesh>();

			if (welrelioServer.Logined()) {
				roseText = welrelioServer.GamePlayData.GetMoneyString();
			}

			roseLabel.text = roseText;
			roseLabel.Commit ();
		}
	}

	private void Refresh()
	{
		UIHelper.BindDataItems(transform, BindDataText, null);

		// Also asks the screen underneath to refresh its rose display.
		currentViewController.NeedToRefresh("rose");
	}

	void BuyButtonClicked(int index)
	{
		targetIndex = index;
		// Example: the third button passes 2, so the panel shows sprite gold_illust_3, a price of
		// 15 and 10000 gold.
		string spriteName = string.Format("gold_illust_{0}", targetIndex + 1);
		productIcon.spriteId = productIcon.GetSpriteIdByName(spriteName);
		int price = priceList[targetIndex];
		int count = goldList[targetIndex];
		productPrice.text = price.ToString();
		productPrice.Commit();
		productCount.text = count.ToString();
		productCount.Commit ();
		confirmView.SetActive(true);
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

	public void NoButtonClicked()
	{
		confirmView.SetActive(false);
	}

	public void YesButtonClicked()
	{
		confirmView.SetActive(false);
		DoBuyGold();
	}

	void DoBuyGold()
	{
		int price = priceList[targetIndex];
		int count = goldList[targetIndex];

		// Too few roses ends the purchase here with a message, before any request is made.
		if (gameData.HasMoney(price) == false) {
			ShowLocalizedMessageBox("UI_LABEL_SHORT_ROSE_TITLE");
			return;
		}
		AliceItemBuyRequestResponse response = gameData.BuyGold(count, price);

		currentViewController.BuyToServer(response, (result) => {
			if (result) {
				Refresh();
				ShowLocalizedToast("POPUP_BUY_COMPLATE");
				OKButtonClicked();
			}
			else {
				ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
		});
	}
}
