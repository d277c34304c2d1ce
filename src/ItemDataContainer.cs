/*
 * Keeps the game's fixed shop and item catalogue in memory. Awake fills a dictionary of item
 * records keyed by item type and a table of weapon prices keyed by level, and creates a PetData
 * instance. The public getters only read these tables. A missing key gives null, 0, an empty
 * string or false. Every getter depends on Awake having run first, because both dictionaries stay
 * null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDataContainer : MonoBehaviour 
{
    /// <summary>
    /// Holds one record per item type. Dictionary.Add throws on a duplicate key, so registering the
    /// same item type twice in InitializeItemData fails during Awake.
    /// </summary>
    private Dictionary<AliceGameItemType, ItemData> itemDataList;
    /// <summary>
    /// Maps weapon levels 1 to 35 to prices. Level n costs n × 100, except level 1, which costs 0.
    /// </summary>
    private Dictionary<int, int> weaponPriceList;

    public  PetData     petData;

    // Use this for initialization
    void Awake()
	{
        // Both tables are built before any other component can read them through this object's
        // getters. A getter called before this point meets a null dictionary.
        InitializeItemData();
        InitializeWeaponPrice();
        petData = new PetData();
	}

    /// <summary>
    /// Returns null for any item type that InitializeItemData did not register. The Get and TryGet
    /// methods below all rely on that null check.
    /// </summary>
    public ItemData GetItemData(AliceGameItemType itemType)
    {
        ItemData resultData = null;
        itemDataList.TryGetValue(itemType, out resultData);

        return resultData;
    }

	/// <summary>
	/// An unregistered level, such as 0 or 36, leaves weaponPrice at 0 through TryGetValue. That is
	/// the same value as level 1.
	/// </summary>
	public int GetWeaponPrice(int weaponLevel)
	{
		int weaponPrice = 0;
		weaponPriceList.TryGetValue(weaponLevel, out weaponPrice);

		return weaponPrice;
	}

	/// <summary>
	/// Takes the record's name from the item type and combines it with a zero-padded level. For
	/// example, RabbitCharacter at level 3 gives "missile_rabbit_03". An unregistered type returns
	/// an empty string.
	/// </summary>
	public string	GetWeaponName(AliceGameItemType characterType, int weaponLevel)
	{
		string	weaponName = string.Empty;

		ItemData weaponData = GetItemData(characterType);

		if( weaponData == null )
		{
			return weaponName;
		}
		// D2 pads only up to two digits, so level 7 becomes "07" and level 123 prints as "123".
		weaponName = string.Format("missile_{0}_{1:D2}", weaponData.name, weaponLevel);	

		return weaponName;
	}

	public string	GetWeaponLevelString(int weaponLevel)
	{

		// Level 5 gives "Lv. 05". A negative level keeps its sign in front, so -5 gives "Lv. -05".
		string	weaponLevelString = string.Format("Lv. {0:D2}", weaponLevel);	

		return weaponLevelString;
	}

    /// <summary>
    /// Weapon returns false with price 0 without reading its record, even though that record stores
    /// a price. Prices per weapon level come from GetWeaponPrice. Registered entries that never set
    /// a price still return true, with whatever price ItemData holds by default.
    /// </summary>
    public bool TryGetItemPrice(AliceGameItemType itemType, out int price)
    {
        price = 0;
        if( itemType == AliceGameItemType.Weapon )
        {
            return false;
        }

        ItemData itemData = GetItemData(itemType);
        if( itemData == null )
        {
            return false;
        }

        price = itemData.price;

        return true;
    }

    /// <summary>
    /// The result is true whenever the type is registered, even for entries such as DoublePoint
    /// that never assign a name. In that case itemName gets ItemData's default.
    /// </summary>
    public bool TryGetItemName(AliceGameItemType itemType, out string itemName)
    {
        itemName = string.Empty;

        ItemData itemData = GetItemData(itemType);
        if( itemData == null )
        {
            return false;
        }
        itemName = itemData.name;

        return true;
    }
    /// <summary>
    /// The result is true for any registered type. Entries without a localNameID, such as Money or
    /// IncreaseCritical, hand back ItemData's default for that field.
    /// </summary>
    public bool TryGetItemLocalNameID(AliceGameItemType itemType, out string localID)
    {
        localID = string.Empty;

        ItemData itemData = GetItemData(itemType);
        if( itemData == null )
        {
            return false;
        }

        localID = itemData.localNameID; 

        return true;
    }

    /// <summary>
    /// Works the same way as TryGetItemLocalNameID, but reads localDescriptionID. Character entries
    /// and others that set no description still return true.
    /// </summary>
    public bool TryGetItemLocalDescriptionID(AliceGameItemType itemType, out string localID)
    {
        localID = string.Empty;

        ItemData itemData = GetItemData(itemType);
        if( itemData == null )
        {
            return false;
        }

        localID = itemData.localDescriptionID; 

        return true;
    }

    /// <summary>
    /// Each record fills only the fields its item uses. Names and string IDs are not unique.
    /// SpecialAttack and AutoUseSpecialAttack share "shop_button_sp", the two resurrection entries
    /// share a name, and MagicPotion reuses DreamingTwo's localNameID.
    /// </summary>
    private void InitializeItemData()
    {
        itemDataList = new Dictionary<AliceGameItemType, ItemData>();
        ItemData itemData = null;

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.Money;
        itemData.name = "shop_button_rose";
        itemData.price = 5;
        itemDataList.Add(itemData.itemType, itemData);
        
        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.Gold;
        itemData.name = "shop_button_gold";
        itemData.price = 5;
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.SpecialAttack;
        itemData.name = "shop_button_sp";
        itemData.price = 500;
        itemData.localDescriptionID = "UI_LABEL_ITEM_QUEENS_DRUM_INFO";
        itemData.localNameID = "UI_LABEL_ITEM_QUEENS_DRUM_NAME";
        itemDataList.Add(itemData.itemType, itemData);
        
        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.AliceCharacter;
        itemData.name = "alice";
        itemData.price = 5;
        itemData.localNameID = "UI_LABEL_ALICE";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.HatCharacter;
        itemData.name = "hatter";
        itemData.price = 5;
        itemData.localNameID = "UI_LABEL_HATTER";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.RabbitCharacter;
        itemData.name = "rabbit";
        itemData.price = 5;
        itemData.localNameID = "UI_LABEL_RABBIT";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.SecondPetSlot;
        itemData.name = "SecondPetSlot";
        itemData.price = 30;
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.TimeRabbit;
        itemData.name = "shop_button_time";
        itemData.price = 1500;
        itemData.localDescriptionID = "UI_LABEL_ITEM_TIME_CHANGE_INFO";
        itemData.localNameID = "UI_LABEL_ITEM_TIME_CHANGE_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.Resurrection;
        itemData.name = "shop_button_resurrection";
        itemData.price = 2000;
        itemData.localDescriptionID = "UI_LABEL_ITEM_ELECTRIC_SHOCK_INFO";
        itemData.localNameID = "UI_LABEL_ITEM_ELECTRIC_SHOCK_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.DreamingTwo;
        itemData.name = "shop_button_dream";
        itemData.price = 1000;
        itemData.localDescriptionID = "UI_LABEL_ITEM_MAGIC_START_INFO";
        itemData.localNameID = "UI_LABEL_ITEM_MAGIC_START_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.Cake;
        itemData.name = "shop_button_cake";
        itemData.price = 500;
        itemData.localDescriptionID = "UI_LABEL_ITEM_CAKE_INFO";
        itemData.localNameID = "UI_LABEL_ITEM_CAKE_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.Weapon;
        itemData.name = "Weapon";
        itemData.price = 5;
        itemData.localDescriptionID = "UI_LABEL_ITEM_WEAPON_INFO";
        itemData.localNameID = "UI_LABEL_ITEM_WEAPON_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        // The AutoUse entries and every entry after them set no price. TryGetItemPrice still
        // returns true for them, using ItemData's default price.
        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.AutoUseSpecialAttack;
        itemData.name = "shop_button_sp";
        itemData.localDescriptionID = "UI_LABEL_CAKE_QUEENS_DRUM";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.AutoUseResurrection;
        itemData.name = "shop_button_resurrection";
        itemData.localDescriptionID = "UI_LABEL_CAKE_ELECTRONIC_SHOK_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.DoublePoint;
        itemData.localDescriptionID = "UI_LABEL_CAKE_GOLD_INFO";
        itemData.localNameID = "UI_ITEM_DOUBLE_GOLD_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.IncreaseCandyDrop;
        itemData.localDescriptionID = "UI_LABEL_CAKE_RING_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.IncreaseItemDrop;
        itemData.localDescriptionID = "UI_LABEL_CAKE_ITEM_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.IncreaseCritical;
        itemData.localDescriptionID = "UI_LABEL_CAKE_CRITICAL_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.IncreaseLuckyShot;
        itemData.localDescriptionID = "UI_LABEL_CAKE_LUCKYSHOT_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.Magnetic;
        itemData.localDescriptionID = "UI_LABEL_CAKE_MAGNET_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.ScoreUp;
        itemData.localDescriptionID = "UI_LABEL_CAKE_SCORE_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.DreamingOne;
        itemData.localDescriptionID = "UI_LABEL_CAKE_DRINKME_INFO";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.WaterShield;
        itemData.localNameID = "UI_ITEM_WATERSHILD_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.DoubleAttack;
        itemData.localNameID = "UI_ITEM_DOUBLE_ATTACK_NAME";
        itemDataList.Add(itemData.itemType, itemData);

        itemData = new ItemData();
        itemData.itemType = AliceGameItemType.MagicPotion;
        itemData.localNameID = "UI_LABEL_ITEM_MAGIC_START_NAME";
        itemDataList.Add(itemData.itemType, itemData);
    }

    /// <summary>
    /// The prices run linearly from 200 at level 2 to 3500 at level 35. A weapon level outside 1 to
    /// 35 has no price entry.
    /// </summary>
    private void InitializeWeaponPrice()
    {
        weaponPriceList = new Dictionary<int, int>();
        weaponPriceList.Add(1, 0);
        weaponPriceList.Add(2, 200);
        weaponPriceList.Add(3, 300);
        weaponPriceList.Add(4, 400);
        weaponPriceList.Add(5, 500);
        weaponPriceList.Add(6, 600);
        weaponPriceList.Add(7, 700);
        weaponPriceList.Add(8, 800);
        weaponPriceList.Add(9, 900);
        weaponPriceList.Add(10, 1000);
        weaponPriceList.Add(11, 1100);
        weaponPriceList.Add(12, 1200);
        weaponPriceList.Add(13, 1300);
        weaponPriceList.Add(14, 1400);
        weaponPriceList.Add(15, 1500);
        weaponPriceList.Add(16, 1600);
        weaponPriceList.Add(17, 1700);
        weaponPriceList.Add(18, 1800);
        weaponPriceList.Add(19, 1900);
        weaponPriceList.Add(20, 2000);
        weaponPriceList.Add(21, 2100);
        weaponPriceList.Add(22, 2200);
        weaponPriceList.Add(23, 2300);
        weaponPriceList.Add(24, 2400);
        weaponPriceList.Add(25, 2500);
        weaponPriceList.Add(26, 2600);
        weaponPriceList.Add(27, 2700);
        weaponPriceList.Add(28, 2800);
        weaponPriceList.Add(29, 2900);
        weaponPriceList.Add(30, 3000);
        weaponPriceList.Add(31, 3100);
        weaponPriceList.Add(32, 3200);
        weaponPriceList.Add(33, 3300);
        weaponPriceList.Add(34, 3400);
        weaponPriceList.Add(35, 3500);
    }
}
