/*
 * Drives the shop screen, where one item type is selected at a time and repeated taps on its
 * button raise a pending quantity. The buy buttons check gold and send that quantity to the
 * server. Item and weapon data come from the two containers found in Initialize, while counts,
 * levels and balances are read from gameData. Every refresh sets the quantity to zero and then
 * re-runs ItemClicked for the selected type, which brings it back to one and redraws the price,
 * name, description and buy button. Weapons are bought as level steps up to 35, and other items
 * are bought in units, with cakes stored as pieces.
 */
using UnityEngine;

public class ShopViewController : UIViewController
{
    WelrelioLabel itemPriceLabel;
    ItemDataContainer itemDataContainer;
    CollectionDataContainer collectionDataContainer;
    /// <summary>
    /// The item whose details and price are shown; switching to another item resets buyCount to 1
    /// in ItemClicked.
    /// </summary>
    AliceGameItemType currentSelectedItemType;
    WelrelioAliceButton buyButton;
    WelrelioAliceButton buyWeaponButton;
    WelrelioAliceButton weaponButton;
    WelrelioAliceButton timeRabbitButton;
    WelrelioAliceButton resurrectionButton;
    WelrelioAliceButton specialAttackButton;
    WelrelioAliceButton dreamingButton;
    WelrelioAliceButton cakeButton;
    WelrelioLocalText itemDescription;
    WelrelioLocalText itemName;
    /// <summary>
    /// Pending quantity, counted in level steps for the weapon and in whole units (whole cakes for
    /// cake) for other items. RefreshShop sets it to 0, and the ItemClicked call that follows
    /// raises it back to 1.
    /// </summary>
    int buyCount = 0;

    public override void Initialize()
    {
        base.Initialize();
        // Both containers must exist in the scene, since the refresh, click and price code below
        // uses them directly.
        itemDataContainer = FindObjectOfType(typeof(ItemDataContainer)) as ItemDataContainer;
        collectionDataContainer = FindObjectOfType(typeof(CollectionDataContainer)) as CollectionDataContainer;
        itemPriceLabel = FindLabel("ItemPriceLabel");
        itemDescription = gameObject.SearchComponent<WelrelioLocalText>("LocalItemDescription");
        itemName = gameObject.SearchComponent<WelrelioLocalText>("LocalItemName");
        InitializeButton();
    }

    void InitializeButton()
    {
        buyButton = FindAliceButton("BuyButton");
        buyWeaponButton = FindAliceButton("BuyWeaponButton");
        weaponButton = FindAliceButton("WeaponButton");
        timeRabbitButton = FindAliceButton("RabbitButton");
        resurrectionButton = FindAliceButton("ResurrectionButton");
        specialAttackButton = FindAliceButton("SpecialAttackButton");
        dreamingButton = FindAliceButton("DreamingButton");
        cakeButton = FindAliceButton("CakeButton");
    }

    void RefreshButton()
    {
        // Without game data nothing is redrawn and ItemClicked is not reached, so buyCount stays
        // at the 0 that RefreshShop set.
        if (gameData == null)
            return;
        weaponButton.UpperText = itemDataContainer.GetWeaponLevelString(gameData.GetCurrentCharacterWeaponLevel());
        // The weapon button shows the sprite for the level already owned, shrunk by
        // ReduceWeaponSpriteScale to fit within 115 by 110.
        UIChangeHelper.ChangeWeaponSpriteAndCollection(itemDataContainer.GetWeaponName(gameData.CurrentCharacterType, gameData.GetCurrentCharacterWeaponLevel()),
            weaponButton.Image, collectionDataContainer.GetCollectionDataByType(SpriteCollectionDataType.CollectionWeapon), 115, 110);

        timeRabbitButton.UpperText = string.Format("{0}", gameData.GetItemCountOrValue(AliceGameItemType.TimeRabbit));
        resurrectionButton.UpperText = string.Format("{0}", gameData.GetItemCountOrValue(AliceGameItemType.Resurrection));
        specialAttackButton.UpperText = string.Format("{0}", gameData.GetItemCountOrValue(AliceGameItemType.SpecialAttack));
        dreamingButton.UpperText = string.Format("{0}", gameData.GetItemCountOrValue(AliceGameItemType.DreamingTwo));

        // Cake
        cakeButton.UpperText = string.Format("{0}", (gameData.GetItemCountOrValue(AliceGameItemType.Cake) / AliceGameValues.CakePieces));

        // buyCount was just zeroed, so this call keeps the same selection and takes the buyCount
        // == 0 branch. The quantity returns to 1 without a CanHaveMore check, and the price is
        // redrawn from fresh balances.
        ItemClicked(currentSelectedItemType);
    }

    public override void NeedToRefresh(string hint)
    {
        base.NeedToRefresh(hint);
        // Any refresh request throws away the pending quantity and redraws from gameData.
        RefreshShop();
    }

    void RefreshShop()
    {
        buyCount = 0;
        if (gameData != null)
        {
            // Fills every "[DataText]" object under this view through BindDataText. This is
            // skipped without gameData because BindDataText reads it.
            UIHelper.BindDataItems(transform, BindDataText);
        }
        RefreshButton();
    }

    public override void ViewDidLoad()
    {
        base.ViewDidLoad();
        ShowSignboard();
    }

    public override void ViewWillAppear()
    {
        base.ViewWillAppear();
        // Selects the weapon before RefreshShop so the refresh redraws the weapon entry. If the
        // weapon was already selected, this tap raises the quantity, but RefreshShop puts it back
        // to 1.
        WeaponClicked();
        RefreshShop();
    }

    /// <summary>
    /// Receives the name suffix after the tag as key, so an object named "[DataText]Gold" gets the
    /// gold string. Any other key leaves newText empty and the text mesh untouched. Commit makes
    /// the tk2d mesh rebuild with the new text.
    /// </summary>
    void BindDataText(GameObject target, string key)
    {
        string newText = string.Empty;
        var tkTextMesh = target.GetComponent<tk2dTextMesh>();
        if (key == "Rose")
        {
            newText = gameData.GetMoneyString();
        }
        else if (key == "Gold")
        {
            newText = gameData.GetGoldString();
        }

        if (newText != string.Empty)
        {
            tkTextMesh.text = newText;
            tkTextMesh.Commit();
        }
    }

    public void Back()
    {
        ShowViewController("RankingViewController", true);
    }

    public void StartGameClicked()
    {
        ShowViewController("GameViewController", true);
    }

    /// <summary>
    /// Charges for buyCount level steps above the current level. For example, at level 3 with
    /// buyCount 2 the price is GetWeaponPrice(4) + GetWeaponPrice(5).
    /// </summary>
    public void BuyWeapon()
    {
        // level
        int curBulletLevel = gameData.GetCurrentCharacterWeaponLevel();
        int calcBulletLevel = curBulletLevel + buyCount;
        int price = this.WeaponPriceFromLevel(curBulletLevel, calcBulletLevel);

        // Returns before any data changes when gold is short.
        if (HasEnoughGold(price) == false)
        {
            return;
        }

        // gameData builds the purchase request; the shop is refreshed only when the server answers
        // true, and any other result shows a network alert.
        var response = gameData.BuyWeapon(buyCount, price);
        BuyToServer(response, (result) =>
        {
            if (result == true)
            {
                RefreshShop();
                ShowLocalizedToast("POPUP_BUY_COMPLATE", 0, 300, 2.5f);
            }
            else
            {
                ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
            }
        });
    }

    /// <summary>
    /// Switches character and refreshes on success, which redraws the weapon for the new character.
    /// A failed sync shows nothing.
    /// </summary>
    void SelectChacracter(AliceGameItemType characterType)
    {
        var playData = gameData.ChangeCharacter(characterType);
        SyncToServer(playData, (result) =>
        {
            if (result == true)
            {
                RefreshShop();
            }
        });
    }

    /// <summary>
    /// buyCount here is in stored units, so cake purchases arrive already converted to pieces by
    /// BuyItemClicked. price is the total for the whole purchase.
    /// </summary>
    public void BuyItem(AliceGameItemType buyItemType, int price, int buyCount = 1)
    {

        if (HasEnoughGold(price) == false)
        {
            return;
        }

        // Refuses a purchase that would push the stored count above 99 for normal items or above
        // 495 pieces for cake, and shows the shop-full message instead.
        if (buyItemType != AliceGameItemType.Cake)
        {
            if ((gameData.GetItemCountOrValue(buyItemType) + buyCount) > 99)
            {
                ShowLocalizedMessageBox("UI_LABEL_SHOP_FULL");
                return;
            }
        }
        else
        {
            if ((gameData.GetItemCountOrValue(buyItemType) + buyCount) > 495)
            {
                ShowLocalizedMessageBox("UI_LABEL_SHOP_FULL");
                return;
            }
        }
        
        var response = gameData.BuyItem(buyItemType, buyCount, price);
        BuyToServer(response, (result) =>
        {
            if (result == true)
            {
                RefreshShop();
                ShowLocalizedToast("POPUP_BUY_COMPLATE", 0, 300, 2.5f);
            }
            else
            {
                ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
            }
        });
    }

    public void WeaponClicked()
    {
        ItemClicked(AliceGameItemType.Weapon);
    }

    public void TimeRabbitClicked()
    {
        ItemClicked(AliceGameItemType.TimeRabbit);
    }

    public void ResurrectionClicked()
    {
        ItemClicked(AliceGameItemType.Resurrection);
    }

    public void SpecialAttackClicked()
    {
        ItemClicked(AliceGameItemType.SpecialAttack);
    }

    public void DreamingClicked()
    {
        ItemClicked(AliceGameItemType.DreamingTwo);
    }

    public void CakeClicked()
    {
        ItemClicked(AliceGameItemType.Cake);
    }

    public void GoldClicked()
    {
        ShowGoldShop();
    }

    public void MoneyClicked()
    {
        ShowRoseShop();
    }

    /// <summary>
    /// The price uses buyCount in whole cakes, while the count sent uses pieces. For example,
    /// buyCount 2 at unit price 100 charges 200 for 2 × CakePieces pieces.
    /// </summary>
    public void BuyItemClicked()
    {
        ItemData targetItem = itemDataContainer.GetItemData(currentSelectedItemType);
        if (targetItem == null)
            return;

        int realBuyCount = buyCount;
        // Cakes are stored as pieces. The cake button divides them back by CakePieces using
        // integer division, so leftover pieces are not shown.
        if (currentSelectedItemType == AliceGameItemType.Cake)
            realBuyCount *= AliceGameValues.CakePieces;
        int price = targetItem.price * buyCount;
        this.BuyItem(targetItem.itemType, price, realBuyCount);
    }

    public void BuyWeaponItemClicked()
    {
        BuyWeapon();
    }

    // 요청한 무기에 필요한 총 골드 계산
    int WeaponPriceFromLevel(int level, int toLevel)
    {
        // Adds up the price of each level reached, from level + 1 through toLevel. If toLevel is
        // not above level, the result is 0.
        int price = 0;
        for (int i = level; i < toLevel; i++)
        {
            price += itemDataContainer.GetWeaponPrice( i + 1);
        }
        return price;
    }

    /// <summary>
    /// Checks whether count units of the item can still be afforded and stored. ItemClicked asks
    /// this for buyCount + 1 before raising the quantity.
    /// </summary>
    bool CanHaveMore(ItemData itemData, int count)
    {
        if (itemData.itemType == AliceGameItemType.Weapon)
        {
            int curBulletLevel = gameData.GetCurrentCharacterWeaponLevel();
            // For the weapon, count is in level steps, so the cap of 35 applies to the level that
            // would result.
            int calcBulletLevel = curBulletLevel + count;

            // 35보다 큰 단위는 구입하지 못 한다.
            if (calcBulletLevel > 35)
            {
                return false;
            }

            int price = WeaponPriceFromLevel(curBulletLevel, calcBulletLevel);
            if (gameData.HasGold(price) == false)
            {
                return false;
            }
        }
        else
        {
            // Both gold and capacity must allow the purchase; the capacity limits are the same
            // ones BuyItem enforces.
            int price = itemData.price * count;
            if (gameData.HasGold(price) == false)
            {
                return false;
            }

            // 버블 아이템은 99개
            int curCount = gameData.GetItemCountOrValue(itemData.itemType);
            if (itemData.itemType == AliceGameItemType.Cake)
            {
                // count is in whole cakes here, so it is turned into pieces before it is compared
                // with the piece cap.
                if (curCount + count * AliceGameValues.CakePieces > 495)
                {
                    return false;
                }
            }
            else
            {
                if (curCount + count > 99)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A new selection starts at quantity 1. A repeat tap on the same item adds one while
    /// CanHaveMore allows it, or adds one with no check when the quantity is 0, as it is after
    /// RefreshShop. After that, the matching buy button is shown and the price and labels are
    /// redrawn.
    /// </summary>
    void ItemClicked(AliceGameItemType itemType)
    {
        ItemData targetItem = itemDataContainer.GetItemData(itemType);
        if (targetItem == null)
            return;

        if (itemType != currentSelectedItemType)
        {
            currentSelectedItemType = itemType;
            buyCount = 1;
        }
        else
        {
            if (buyCount == 0 || CanHaveMore(targetItem, buyCount + 1))
            {
                buyCount++;
            }
        }

        if (itemType == AliceGameItemType.Weapon)
        {
            buyButton.gameObject.SetActive(false);
            buyWeaponButton.gameObject.SetActive(true);

            int curBulletLevel = gameData.GetCurrentCharacterWeaponLevel();
            int calcBulletLevel = curBulletLevel + buyCount;

            // At level 35 there is nothing left to buy: the price shows 0, the button is disabled
            // and labelled max, and the sprite stays at level 35.
            if (curBulletLevel == 35)
            {
                calcBulletLevel = 35;
                itemPriceLabel.Text = 0.ToString();
                buyWeaponButton.EnableButton(false);
                buyWeaponButton.EnableBottonText(false);
                buyWeaponButton.UpperText = "max";
            }
            else
            {
                // Otherwise the label shows the total for all pending steps, and the button shows
                // the level they reach. For example, level 10 with buyCount 3 shows level 13 and
                // prices levels 11 through 13.
                int price = WeaponPriceFromLevel(curBulletLevel, calcBulletLevel);
                itemPriceLabel.Text = price.ToString();
                buyWeaponButton.EnableButton(true);
                buyWeaponButton.EnableBottonText(true);
                buyWeaponButton.UpperText = itemDataContainer.GetWeaponLevelString(calcBulletLevel);
            }

            UIChangeHelper.ChangeWeaponSpriteAndCollection(
                itemDataContainer.GetWeaponName(gameData.CurrentCharacterType, calcBulletLevel),
                buyWeaponButton.Image, collectionDataContainer.GetCollectionDataByType(SpriteCollectionDataType.CollectionWeapon), 115, 110);
        }
        else
        {
            buyButton.gameObject.SetActive(true);
            buyWeaponButton.gameObject.SetActive(false);
            UIChangeHelper.ChangeAliceButtonImage(targetItem, buyButton, collectionDataContainer.GetCollectionDataByType(SpriteCollectionDataType.CollectionUI));
            buyButton.UpperText = buyCount.ToString();
            // The total is unit price times quantity, the same product BuyItemClicked charges.
            itemPriceLabel.Text = (targetItem.price * buyCount).ToString();
            buyButton.Image.transform.localScale = new Vector3(1, 1, 1);
        }
        // Name and description are refreshed in both branches from the item's localization keys.
        itemName.SetLocalTextKeyAndUpdateText(targetItem.localNameID);
        itemDescription.SetLocalTextKeyAndUpdateText(targetItem.localDescriptionID);
    }
}
