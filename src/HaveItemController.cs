/*
 * Keeps the player's item inventory for one play and logs the changes to be sent to the server.
 * The constructor builds a catalog that maps each item type to its entry. Items arrive from the
 * server inventory through ItemSettingFromServerData, capped by availableCountPerPlay, or from
 * pickups through AddItemFromInGame. Instant pickups are used immediately and the others are
 * counted up to 99. UseHaveItem spends counts through usedItemController. Pickups and uses of
 * sync-flagged types build up in two logs that the TryGet methods copy out, and StartGame clears
 * the inventory and both logs but keeps the catalog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Catalog entry for one item type; any field InitializeItemInfo leaves unset keeps its default, so
/// needSyncCountWithServer is false unless set.
/// </summary>
public class ItemDescriptionInfo {
	public AliceGameItemType kindItemindex;		
	
	public string name;
	
	public TypeHowToUse howToUse;
	
	public bool needRotation;
	
	public bool needSyncCountWithServer;

	/// <summary>
	/// Defaults to true; the Cake, AutoUseResurrection and Magnetic entries set it to false.
	/// </summary>
	public bool needCreateClass = true;
	
	/// <summary>
	/// Caps how many of this item a single AddItemFromInvenWithCount call can load; it is 1000
	/// unless the catalog entry sets a lower value.
	/// </summary>
	public int availableCountPerPlay = 1000;
}
 
public class HaveItemController : Controller {
	
	private InGameManager inGameMgr;
	private Dictionary<AliceGameItemType, HaveItem> haveItemList;
	private Dictionary<AliceGameItemType, AliceGameItem> usedItemListForServer;
	private Dictionary<AliceGameItemType, AliceGameItem> addedItemListForServer;
	private Dictionary<AliceGameItemType, ItemDescriptionInfo> itemInfoList;
	
	public HaveItemController() {
		
		haveItemList = new Dictionary<AliceGameItemType, HaveItem>();

		usedItemListForServer = new Dictionary<AliceGameItemType, AliceGameItem>();

		addedItemListForServer = new Dictionary<AliceGameItemType, AliceGameItem>();

		// The constructor finds the manager and builds the catalog, so GetItemDescriptionInfo
		// works before StartGame is called.
		inGameMgr = (InGameManager)UnityEngine.Object.FindObjectOfType(typeof(InGameManager));
		
		// Initialize Itme Info
		InitializeItemInfo();
		
		EndGame();
	}
	
	public ItemDescriptionInfo GetItemDescriptionInfo(AliceGameItemType itemIndex) {
		ItemDescriptionInfo itemInfo = null;
		// Returns null for a type that is not in the catalog; both add methods ignore a null
		// entry.
		itemInfoList.TryGetValue(itemIndex, out itemInfo);
		return itemInfo;
	}
	
	public void Update() {
	
	}
	
	public void StartGame() {
		// Clears the inventory and both server logs, so server items must be loaded after this
		// call, not before it.
		haveItemList.Clear();
		addedItemListForServer.Clear();
		usedItemListForServer.Clear();
	}
	
	public void EndGame() {
	}
	
	public void UpdateWaveStage(float fCurrnetWaveStage) {
	
	}
	
	public void AddItemFromInGame(ItemDescriptionInfo itemInfo) {
		if (itemInfo == null) {
			return;	
		}
		
		// 캐릭터가 살아 있는 지 확인
		if(inGameMgr.playerController.AliveCurrentCharacter() == false) return;
		
		// 즉시사용 아이템은 바로 사용
		if (itemInfo.howToUse == TypeHowToUse.Instant) {
			// Instant pickups go straight to usedItemController and touch neither the inventory
			// nor the logs.
			inGameMgr.usedItemController.UseItem(itemInfo);
			
		}
		else {
			
			HaveItem findHaveItem = null;
			haveItemList.TryGetValue(itemInfo.kindItemindex, out findHaveItem);
			
			if (findHaveItem == null) {
				findHaveItem = new HaveItem(itemInfo, 1);
				haveItemList.Add(itemInfo.kindItemindex, findHaveItem);		
			}
			else {
				// A count already at 99 discards the pickup without logging it. This cap applies
				// only to pickups, so server loads can go above it.
				if(findHaveItem.GetRemainItemCount() >= 99) {
					return;
				}
				findHaveItem.IncreaseCount();
			}
			
			// Logs one added unit, but only for types with needSyncCountWithServer set.
			UpdateAddedItemListForServer(findHaveItem.GetItemDescriptionInfo());
			
			// 특수 아이템인 경우에는 인게임 화면의 갯수를 재조정
			if(itemInfo.kindItemindex == AliceGameItemType.SpecialAttack) 
			{
				inGameMgr.RefreshItemCount();
			}
			
			
		}
	}
	
	public void AddItemFromInvenWithCount(ItemDescriptionInfo itemInfo, int count) {
		if (itemInfo == null) {
			return;	
		}
		
		// The clamp applies to each call, not to the running total: a SpecialAttack count of 25
		// becomes 10, and two calls of 10 leave 20. These loads are not logged.
		int restrictMaxCount = count;
		
		if (itemInfo.availableCountPerPlay < restrictMaxCount) {
			restrictMaxCount = itemInfo.availableCountPerPlay;
		}
		
		HaveItem findHaveItem = null;
		haveItemList.TryGetValue(itemInfo.kindItemindex, out findHaveItem);
				
		if (findHaveItem == null) {
			findHaveItem = new HaveItem(itemInfo, restrictMaxCount);
			haveItemList.Add(itemInfo.kindItemindex, findHaveItem);		
		}
		else {
			findHaveItem.AddCount(restrictMaxCount);		// + 로 합산		
		}
	}
 
	public int GetItemCount(AliceGameItemType kindItemIndex) {
		int count = 0;
		
		HaveItem findHaveItem = null;
		if (haveItemList.TryGetValue(kindItemIndex, out findHaveItem) == true) {
			count = findHaveItem.GetRemainItemCount();
		}
		
		return count;
	}
	
	public void ItemSettingFromServerData(List<AliceGameItem> aliceInvenList)
	{
		if(aliceInvenList != null)
		{
			for(int cycle=0; cycle<aliceInvenList.Count; cycle++) 
			{
				AliceGameItem invenItem = aliceInvenList[cycle];
				
				// Types missing from the catalog give a null entry and are skipped by the null
				// check.
				AddItemFromInvenWithCount(GetItemDescriptionInfo(invenItem.Type), invenItem.CountOrValue);
			}
				
		}
	}

	public bool UseHaveItem(AliceGameItemType kindItemIndex, int useCount = 1) {
		
		HaveItem haveItem = null;
		bool isUsed = false;
		
		if (haveItemList.TryGetValue(kindItemIndex, out haveItem) == true) {	
			// The count drops only if the item is usable and usedItemController accepts it, so a
			// refused use costs nothing. UseItem runs once, while the count drops by useCount.
			if (haveItem.Useable(useCount) == true) {
				 
				if (inGameMgr.usedItemController.UseItem(haveItem.GetItemDescriptionInfo()) == true) {					
					haveItem.DecreaseCount(useCount);
					UpdateUsedItemListForServer(haveItem.GetItemDescriptionInfo(), useCount);						
					isUsed = true;
				}
			} 
		}
		return isUsed;
	}
	
	/// <summary>
	/// Uses the same availability test as UseHaveItem but spends and logs nothing.
	/// </summary>
	public bool UseableItem(AliceGameItemType itemType, int useCount = 1)
	{
		HaveItem haveItem = null;
		if(haveItemList.TryGetValue(itemType, out haveItem) == true)
		{
			if(haveItem.Useable(useCount) == true)
			{
				return true;
			}
		}
		return false;
	}

	public bool TryGetUsedItemList(out List<AliceGameItem> aliceGameItemList) {
		// Copies each log entry into a new object so callers cannot change the running totals; it
		// returns true even when the log is empty.
		aliceGameItemList = new List<AliceGameItem>();
		
		foreach(KeyValuePair<AliceGameItemType, AliceGameItem> item in usedItemListForServer) {
			AliceGameItem newItem = new AliceGameItem();
			newItem.Type = item.Value.Type;
			newItem.CountOrValue = item.Value.CountOrValue;
			
			aliceGameItemList.Add(newItem);
		}
	
		return true;
	}
	
	/// <summary>
	/// Makes the same kind of copy for pickups, giving one entry per synced type with its pickup
	/// count.
	/// </summary>
	public bool TryGetAddedItemList(out List<AliceGameItem> aliceGameItemList) {
		aliceGameItemList = new List<AliceGameItem>();
		
		foreach(KeyValuePair<AliceGameItemType, AliceGameItem> item in addedItemListForServer) {
			AliceGameItem newItem = new AliceGameItem();
			newItem.Type = item.Value.Type;
			newItem.CountOrValue = item.Value.CountOrValue;
			
			aliceGameItemList.Add(newItem);
		}
	
		return true;
	}
	 
	private void UpdateUsedItemListForServer(ItemDescriptionInfo itemInfo, int useCount) {
		if (itemInfo == null) {
			return;	
		}
		
		if (itemInfo.needSyncCountWithServer == false) {
			return;
		}
		
		AliceGameItem findAliceGameItem = null;
		// Uses add up per type: using 1 and then 2 leaves a single entry of 3.
		if (usedItemListForServer.TryGetValue(itemInfo.kindItemindex, out findAliceGameItem) == true) {
			findAliceGameItem.CountOrValue += useCount;
		}
		else {
			findAliceGameItem = new AliceGameItem();
			findAliceGameItem.Type = itemInfo.kindItemindex;
			findAliceGameItem.CountOrValue = useCount;
			
			usedItemListForServer.Add(findAliceGameItem.Type, findAliceGameItem);
		}
	}
	
	private void UpdateAddedItemListForServer(ItemDescriptionInfo itemInfo) {
		if (itemInfo == null) {
			return;	
		}
		
		if (itemInfo.needSyncCountWithServer == false) {
			return;
		}
		
		AliceGameItem findAliceGameItem = null;
		
		// Each call logs exactly one unit, matching one pickup.
		if (addedItemListForServer.TryGetValue(itemInfo.kindItemindex, out findAliceGameItem) == true) {
			findAliceGameItem.CountOrValue += 1;
		}
		else {
			findAliceGameItem = new AliceGameItem();
			findAliceGameItem.Type = itemInfo.kindItemindex;
			findAliceGameItem.CountOrValue = 1;
			
			addedItemListForServer.Add(findAliceGameItem.Type, findAliceGameItem);
		}
	}
	
	private void InitializeItemInfo()
	{
		// Builds twelve entries. The four Instant entries are the types ItemDropper can drop, so
		// dropped items are used on pickup. Five entries set needSyncCountWithServer:
		// SpecialAttack, TimeRabbit, Resurrection, DreamingTwo and Cake. Each name is also the
		// sprite clip that DroppedItem plays.
		itemInfoList = new Dictionary<AliceGameItemType, ItemDescriptionInfo>();

		ItemDescriptionInfo newItemInfo = null;
		
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.DoubleAttack;		
		newItemInfo.name = "DoubleAttack";
		newItemInfo.howToUse = TypeHowToUse.Instant;		
		newItemInfo.needRotation = true;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);

		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.SpecialAttack;		
		newItemInfo.name = "SpecialAttack";
		newItemInfo.howToUse = TypeHowToUse.DragToUp;		
		newItemInfo.needRotation = true;
		newItemInfo.needSyncCountWithServer = true;
		newItemInfo.availableCountPerPlay = 10;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);

		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.WaterShield;		
		newItemInfo.name = "WaterShield";
		newItemInfo.howToUse = TypeHowToUse.Instant;		
		newItemInfo.needRotation = true;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);

		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.MagicPotion;		
		newItemInfo.name = "MagicPotion";
		newItemInfo.howToUse = TypeHowToUse.Instant;		
		newItemInfo.needRotation = false;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);
		
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.DoublePoint;		
		newItemInfo.name = "DoublePoint";
		newItemInfo.howToUse = TypeHowToUse.Instant;		
		newItemInfo.needRotation = false;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);

		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.TimeRabbit;		
		newItemInfo.name = "TimeRabbit";
		newItemInfo.howToUse = TypeHowToUse.DragToDown;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = true;
		newItemInfo.availableCountPerPlay = 1;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);
		
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.Resurrection;		
		newItemInfo.name = "Resurrection";
		newItemInfo.howToUse = TypeHowToUse.ClickButton;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = true;
		newItemInfo.availableCountPerPlay = 1;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);
		
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.DreamingOne;		
		newItemInfo.name = "DreamingOne";
		newItemInfo.howToUse = TypeHowToUse.AutoUseWhenStartPlay;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = false;
		newItemInfo.availableCountPerPlay = 1;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);

		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.DreamingTwo;		
		newItemInfo.name = "DreamingTwo";
		newItemInfo.howToUse = TypeHowToUse.ClickButton;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = true;
		newItemInfo.availableCountPerPlay = 1;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);	
		
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.Cake;		
		newItemInfo.name = "Cake";
		newItemInfo.howToUse = TypeHowToUse.ClickButton;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = true;
		newItemInfo.needCreateClass = false;
		newItemInfo.availableCountPerPlay = 5;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);		
		 
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.AutoUseResurrection;		
		newItemInfo.name = "AutoUseResurrection";
		newItemInfo.howToUse = TypeHowToUse.ClickButton;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = false;
		newItemInfo.needCreateClass = false;
		newItemInfo.availableCountPerPlay = 1;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);
		
		newItemInfo = new ItemDescriptionInfo();
		newItemInfo.kindItemindex = AliceGameItemType.Magnetic;		
		newItemInfo.name = "Magnetic";
		newItemInfo.howToUse = TypeHowToUse.ClickButton;		
		newItemInfo.needRotation = false;
		newItemInfo.needSyncCountWithServer = false;
		newItemInfo.needCreateClass = false;
		newItemInfo.availableCountPerPlay = 1;
		itemInfoList.Add(newItemInfo.kindItemindex, newItemInfo);
	}
}
