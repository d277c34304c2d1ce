/*
 * Drives the shop screens by tapping tk2d buttons in the running scene, then checks both the
 * labels on screen and the player data behind them. Each test starts with LogIn or Open. Kept
 * reports the saved values, and Data is written directly to set up cases such as a near-cap weapon
 * or extra gold. Press lets one second run after each tap, so every later assertion sees the
 * screen after the server has answered.
 */
using System;
using Store;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The shop, the gold and rose shops and the character screen, driven through the example host's scene after a guest login.
public class ShopTests : SceneTest
{
	/// <summary>
	/// Path prefixes for buttons and labels; the gold and rose shops are instantiated under
	/// OverlayRoot, so their paths carry Unity's (Clone) suffix.
	/// </summary>
	const string Shop = "ShopViewController/View/", Gold = "OverlayRoot/GoldShop(Clone)/", Rose = "OverlayRoot/RoseShop(Clone)/", Chars = "CharacterSelectViewController/View/";

	// A tap on the button, then a second of the game (time for the server's answer).
	static void Press(string path) { GameObject.Find(path).GetComponent<tk2dButton>().Tap(); EngineHost.RunSeconds(1); }
	/// <summary>
	/// Reads several labels under the shop view in the order given, so each expected array lines up
	/// with its paths.
	/// </summary>
	static string[] Texts(params string[] paths) { return Array.ConvertAll(paths, p => Text(Shop + p)); }
	/// <summary>
	/// True when any whole text entry the scene shows equals the localized string for key.
	/// </summary>
	static bool Shows(string key) { return GameScene.Show().Contains(LocalStrings.GetText(key)); }

	[Fact]
	public void WeaponLevelsUpForThePriceOfItsLevelToTheCap()
	{
		// A second tap during the fade leaves no fader over the shop.
		LogIn();
		GameScene.Tap("RankingViewController", "GoToShop");
		GameScene.Tap("RankingViewController", "GoToShop");
		EngineHost.RunSeconds(1);
		Assert.Null(GameObject.Find("WelrelioFader(Clone)"));
		string[] labels = { "[DataText]Gold", "WeaponButton/LocalUpperLabel", "ItemPriceLabel", "BuyWeaponButton/LocalUpperLabel" };
		// Start values are 2000 gold and weapon Lv 01, with the step to Lv 02 costing 200; after
		// one buy the step to Lv 03 costs 300, so each step costs 100 times the level it reaches.
		Assert.Equal(new[] { "2000", "Lv. 01", "200", "Lv. 02" }, Texts(labels));
		Press(Shop + "BuyWeaponButton/BackgroundButton");
		Assert.Equal(new[] { "1800", "Lv. 02", "300", "Lv. 03" }, Texts(labels));
		Assert.Equal(2, Kept.GetCurrentCharacterWeaponLevel());
		// Setting the character item's value to 34 puts the weapon one step below the cap, and the
		// extra gold makes 1800 + 10000 = 11800; pressing WeaponButton makes the shop read these
		// values again.
		Data.GetItem(AliceGameItemType.AliceCharacter).CountOrValue = 34;
		Data.AddItem(AliceGameItemType.Gold, 10000);
		Press(Shop + "WeaponButton/BackgroundButton");
		Assert.Equal(new[] { "3500", "Lv. 35" }, Texts("ItemPriceLabel", "BuyWeaponButton/LocalUpperLabel"));
		// The first buy costs 3500 (11800 - 3500 = 8300) and reaches Lv 35; the second comes at
		// the cap and changes nothing, so the price reads 0 and the next level reads max.
		Press(Shop + "BuyWeaponButton/BackgroundButton");
		Press(Shop + "BuyWeaponButton/BackgroundButton");
		Assert.Equal(new[] { "8300", "Lv. 35", "0", "max" }, Texts(labels));
		Assert.Equal(new[] { 35, 8300 }, new[] { Kept.GetCurrentCharacterWeaponLevel(), Kept.GetGold() });
	}

	[Fact]
	public void ItemsAddByTheCountToTheCapsWhileGoldLasts()
	{
		Open("GoToShop");
		// Two presses raise the count to 2 at a price of 1000, so each cake costs 500.
		Press(Shop + "CakeButton/BackgroundButton");
		Press(Shop + "CakeButton/BackgroundButton");
		Assert.Equal(new[] { "2", "1000" }, Texts("BuyButton/LocalUpperLabel", "ItemPriceLabel"));
		// Buying spends 1000 of the 2000 starting gold.
		Press(Shop + "BuyButton/BackgroundButton");
		Assert.Equal(new[] { 35, 1000 }, new[] { Kept.GetItemCountOrValue(AliceGameItemType.Cake), Kept.GetGold() });
		Assert.Equal(new[] { "7", "1000" }, Texts("CakeButton/LocalUpperLabel", "[DataText]Gold"));
		// With 1000 gold left, the rabbit buy is refused with the no-gold popup.
		Press(Shop + "RabbitButton/BackgroundButton");
		Press(Shop + "BuyButton/BackgroundButton");
		Assert.True(Shows("POPUP_NO_GOLD"));
		Data.AddItem(AliceGameItemType.Gold, 10000);
		Data.AddItem(AliceGameItemType.TimeRabbit, 98);
		// With 11000 gold and 98 more rabbits the count reads 1; one buy brings Kept to 99 for
		// 1500 gold (11000 - 1500 = 9500), and the second buy is refused as full while gold stays
		// unchanged.
		Press(Shop + "RabbitButton/BackgroundButton");
		Assert.Equal("1", Text(Shop + "BuyButton/LocalUpperLabel"));
		Press(Shop + "BuyButton/BackgroundButton");
		Press(Shop + "BuyButton/BackgroundButton");
		Assert.True(Shows("UI_LABEL_SHOP_FULL"));
		Assert.Equal(new[] { 99, 9500 }, new[] { Kept.GetItemCountOrValue(AliceGameItemType.TimeRabbit), Kept.GetGold() });
	}

	[Fact]
	public void GoldShopPacksTurnRosesIntoGold()
	{
		Open("GoToShop");
		// 198 roses on top of the starting 10 make 208, exactly 5+8+15+25+55+100, so the six packs
		// spend every rose; their gold, 187500, plus the 2000 start gives 189500.
		Data.AddItem(AliceGameItemType.Money, 198);
		int[] roses = { 5, 8, 15, 25, 55, 100 }, gold = { 2500, 5000, 10000, 20000, 50000, 100000 };
		for (int i = 0; i < 6; i++) {
			Press(Shop + "GoldButton");
			// Each pack opens a confirm view showing its gold and rose price before YesButton
			// pays.
			Press(Gold + "BuyButton" + (i + 1));
			Assert.Equal(new[] { gold[i] + "", roses[i] + "" }, new[] { Text(Gold + "ConfirmView/ConfirmCountText"), Text(Gold + "ConfirmView/ConfirmPriceText") });
			Press(Gold + "ConfirmView/YesButton");
		}
		Assert.Equal(new[] { 0, 189500 }, new[] { Kept.GetMoney(), Kept.GetGold() });
		Assert.Equal(new[] { "0", "189500" }, Texts("[DataText]Rose", "[DataText]Gold"));
		// A seventh buy at 0 roses shows the short-of-roses title instead of paying.
		Press(Shop + "GoldButton");
		Press(Gold + "BuyButton1");
		Press(Gold + "ConfirmView/YesButton");
		Assert.True(Shows("UI_LABEL_SHORT_ROSE_TITLE"));
	}

	[Fact]
	public void RoseShopBuysThroughTheStoreAndSettlesPendingPurchases()
	{
		Open("GoToShop");
		Press(Shop + "MoneyButton");
		// Before StoreStandIn pays, the buy fails, the network alert shows and the 10 roses stay.
		Press(Rose + "BuyButton2");
		Assert.True(Shows("ALERT_NETWORK_FAILED"));
		Assert.Equal("10", Text(Rose + "[DataText]CurrentRose"));
		// The finally turns payments back off even when an assert fails.
		try {
			StoreStandIn.Pay(true);
			// A paid buy closes the rose shop, so BuyButton2 is gone, and adds the 35 of rose35 to
			// the 10 already held.
			Press(Rose + "BuyButton2");
			Assert.Null(GameObject.Find(Rose + "BuyButton2"));
			Assert.Equal(45, Kept.GetMoney());
			Assert.Matches("^T[0-9]+$", Kept.LastRecord.LastTransactionId);
			var sent = StandInServices.GameServer.LastBuy;
			// The server got the same id that the record keeps, with a receipt built from that id
			// and the product name.
			Assert.Equal(new[] { Kept.LastRecord.LastTransactionId, "receipt-" + sent.TransactionId + "-com.welrelio.alice.rose35" }, new[] { sent.TransactionId, sent.Receipt });
			Assert.Null(StoreStandIn.Pending);
			Press(Shop + "MoneyButton");
			// A pending rose10 purchase is settled when BuyButton6 is pressed: money goes from 45
			// to 55, the 10 of rose10, and its id becomes the last transaction.
			string id = StoreStandIn.Purchase("com.welrelio.alice.rose10");
			Press(Rose + "BuyButton6");
			Assert.Equal(new[] { 55, 55 }, new[] { Kept.GetMoney(), Data.GetMoney() });
			Assert.Equal(id, Kept.LastRecord.LastTransactionId);
			Assert.Null(StoreStandIn.Pending);
			// A pending purchase whose id equals the recorded last transaction is cleared without
			// credit, so money stays 55.
			id = StoreStandIn.Purchase("com.welrelio.alice.rose10");
			Data.LastRecord.LastTransactionId = id;
			Press(Rose + "BuyButton6");
			Assert.Null(StoreStandIn.Pending);
			Assert.Equal(new[] { 55, 55 }, new[] { Kept.GetMoney(), Data.GetMoney() });
		} finally {
			StoreStandIn.Pay(false);
		}
	}

	[Fact]
	public void CharacterSelectBuysAndUsesTheHatter()
	{
		Open("GoToCharacterSelect");
		// The first attempt, with only 10 roses, passes through RoseConfirm into the rose shop,
		// which OK closes; nothing is bought.
		Press(Chars + "HatterButton");
		Press(Chars + "BuyHatterPopup(Clone)/YesButton");
		Press("OverlayRoot/RoseConfirm(Clone)/YesButton");
		Press(Rose + "OKButton");
		// 40 more roses make 50; the second buy costs 40 and leaves 10 along with one hatter.
		Data.AddItem(AliceGameItemType.Money, 40);
		Press(Chars + "HatterButton");
		Press(Chars + "BuyHatterPopup(Clone)/YesButton");
		Assert.Equal(new[] { 10, 1 }, new[] { Kept.GetMoney(), Kept.GetItemCountOrValue(AliceGameItemType.HatCharacter) });
		Assert.Equal("Lv. 01", Text(Chars + "HatterButton/[DataText]HatterLevel"));
		Assert.Null(GameObject.Find(Chars + "HatterButton/[DataImage]BuyHatter"));
		// Once owned, a tap selects the hatter and returns to the ranking screen; Alice is chosen
		// the same way.
		Press(Chars + "HatterButton");
		Assert.Equal(AliceGameItemType.HatCharacter, Kept.CurrentCharacterType);
		Assert.Equal("RankingViewController", GameScene.Current.name);
		GameScene.Tap("RankingViewController", "GoToCharacterSelect");
		EngineHost.RunSeconds(1);
		Press(Chars + "AliceButton");
		Assert.Equal(AliceGameItemType.AliceCharacter, Kept.CurrentCharacterType);
		Assert.Equal("RankingViewController", GameScene.Current.name);
	}
}
