/*
 * Applies the game's rules to a player's save record (AliceUserGamePlayData): reading balances,
 * buying characters, weapons, items, gold and pet slots, buying, equipping and selling pets,
 * applying game results, mail gifts and event rewards. Most changing operations first check the
 * balance or slot on the original data. They then work on a JSON deep copy and return that copy,
 * or wrap it in a request response. The caller's data stays untouched, and null means the change
 * was refused or the copy failed. RemovePet and the private spent-history helpers edit the object
 * they are called on, so they are used here only on copies. Pet slots are items whose value is the
 * equipped pet's Id, with 0 meaning empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AliceUserGamePlayDataExtensions
{		
	/// <summary>
	/// Copies by serialising to JSON and parsing back, so the copy shares no lists or objects with
	/// the original; anything JSONHelper does not serialise is lost, and callers treat a null
	/// result as failure.
	/// </summary>
	public static AliceUserGamePlayData DeepCopy( this AliceUserGamePlayData thisData)
	{
        string raw = JSONHelper.ToJsonString(thisData);
		return JSONHelper.ToJsonObject<AliceUserGamePlayData>(raw);
	}
	
	/// <summary>
	/// The weapon level is stored as the item count under the current character's own item type, so
	/// each character keeps its own level.
	/// </summary>
	public static int GetCurrentCharacterWeaponLevel( this AliceUserGamePlayData thisData)
	{                
		return thisData.GetItemCountOrValue(thisData.CurrentCharacterType);
	}

	public static int GetCharacterWeaponLevel(this AliceUserGamePlayData thisData, AliceGameItemType type)
	{                
		return thisData.GetItemCountOrValue(type);
	}

	public static int GetGold( this AliceUserGamePlayData thisData)
	{
		return thisData.GetItemCountOrValue(AliceGameItemType.Gold);
	}
	
	public static string GetGoldString( this AliceUserGamePlayData thisData)
	{
		return thisData.GetItemCountOrValue(AliceGameItemType.Gold).ToString();
	}

	public static int GetMoney( this AliceUserGamePlayData thisData)
	{
		return thisData.GetItemCountOrValue(AliceGameItemType.Money);
	}
	
	public static string GetMoneyString( this AliceUserGamePlayData thisData)
	{
		return thisData.GetItemCountOrValue(AliceGameItemType.Money).ToString();
	}	

	/// <summary>
	/// Spends Money, not Gold; the character is added as one item of its own type, which is what
	/// ChangeCharacter later checks with HasItem.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyCharacter(this AliceUserGamePlayData thisData, AliceGameItemType characterType, int priceMoney)
	{
		if (!thisData.HasMoney(priceMoney))
		{
			return null;
		}
		
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		if (copiedData == null)
		{
			return null;
		}
		
		copiedData.AddItem(characterType, 1);
		copiedData.RemoveItem(AliceGameItemType.Money, priceMoney);
		
		AliceItemBuyRequestResponse response = new AliceItemBuyRequestResponse ();
		response.ItemType = characterType;
		response.Count = 1;
		response.Money = priceMoney;
		response.GamePlayData = copiedData;		
		
		return response;
	}

	#region PetSlot
    /// <summary>
    /// Slot items hold an equipped pet's Id in CountOrValue; a null result means the slot item does
    /// not exist at all, while a value of 0 means it exists but is empty.
    /// </summary>
    public static AliceGameItem FirstPetSlot(this AliceUserGamePlayData thisData)
		{
		return thisData.GetItem(AliceGameItemType.FirstPetSlot);
	}

	public static AliceGameItem SecondPetSlot(this AliceUserGamePlayData thisData)
	{
		return thisData.GetItem(AliceGameItemType.SecondPetSlot);
	}
	#endregion

	#region Pet

	/// <summary>
	/// Returns null for a missing inventory or an index outside 0 to Count - 1 instead of throwing.
	/// </summary>
	public static AliceGamePet PetAtIndex(this AliceUserGamePlayData thisData, int index)
	{
		if (thisData.PetInventory == null)
		{
			return null;
		}
		
		if (index < 0 || index >= thisData.PetInventory.Count)
		{
			return null;
		}
		
		return thisData.PetInventory[index];
		
	}

	public static bool IsEquippedPet(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{
		return thisData.IsFirstEquippedPet(pet) || thisData.IsSecondEquippedPet(pet);
	}

	/// <summary>
	/// Compares the slot's stored value with the pet's Id, so pet must not be null; because
	/// NextPetId starts at 1, an empty slot (0) never matches a pet bought through BuyPet.
	/// </summary>
	public static bool IsFirstEquippedPet(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{
		AliceGameItem firstSlot = thisData.FirstPetSlot();
		if (firstSlot != null)
		{
			return firstSlot.CountOrValue == pet.Id;				
		}
		return false;
	}
	
	public static bool IsSecondEquippedPet(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{
		AliceGameItem secondSlot = thisData.SecondPetSlot();
		if (secondSlot != null)
		{
			return secondSlot.CountOrValue == pet.Id;				
		}
		return false;
	}

	/// <summary>
	/// Resolves the stored Id to the inventory entry; returns null when there is no inventory, no
	/// slot item, an empty slot (0), or an Id no longer in the inventory.
	/// </summary>
	public static AliceGamePet FirstEquippedPet(this AliceUserGamePlayData thisData)
	{
		if (thisData.PetInventory == null)
		{
			return null;
		}
		
		AliceGameItem firstSlot = thisData.FirstPetSlot();
		if (firstSlot == null || firstSlot.CountOrValue == 0)
		{
			return null;
		}
		
		foreach(AliceGamePet pet in thisData.PetInventory)
		{
			if (pet.Id == firstSlot.CountOrValue)
			{
				return pet;				
			}
		}
        return null;
	}
	
	public static AliceGamePet SecondEquippedPet(this AliceUserGamePlayData thisData)
	{
		if (thisData.PetInventory == null)
		{
			return null;
		}
		
		AliceGameItem secondSlot = thisData.SecondPetSlot();
		if (secondSlot == null || secondSlot.CountOrValue == 0)
		{
			return null;
		}
		
		foreach(AliceGamePet pet in thisData.PetInventory)
		{
			if (pet.Id == secondSlot.CountOrValue)
			{
				return pet;				
			}
		}
        return null;
	}

	/// <summary>
	/// Owning the second slot only means the slot item exists, whatever its value; BuyPetSlot is
	/// what creates it.
	/// </summary>
	public static bool HasSecondPetSlot(this AliceUserGamePlayData thisData)
	{
		var slot = thisData.SecondPetSlot();
		return (slot != null);
	}

	public static int PetCount(this AliceUserGamePlayData thisData)
	{
		if (thisData.PetInventory != null)
		{
			return thisData.PetInventory.Count;
		}
		return 0;
	}

	/// <summary>
	/// Takes the last entry's Id plus one, e.g. ids 3, 5, 7 in that order give 8; a null or empty
	/// inventory gives 1, so ids start at 1 and 0 stays free to mark an empty slot.
	/// </summary>
	public static int NextPetId(this AliceUserGamePlayData thisData)
	{
		if (thisData.PetInventory == null || thisData.PetInventory.Count == 0)
		{
			return 1;
		}
		return thisData.PetInventory[thisData.PetInventory.Count - 1].Id + 1;
	}

	/// <summary>
	/// Edits this object in place, unlike most methods here: finds the first inventory entry with
	/// the pet's Id, removes it and clears whichever slot held that Id; if the Id is not found
	/// nothing changes. PetInventory must not be null.
	/// </summary>
	public static void RemovePet(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{
		bool checkRemoved = false;
		int i = 0;
		foreach(AliceGamePet gamePet in thisData.PetInventory)
		{
			if (gamePet.Id == pet.Id)
			{
				checkRemoved = true;					
				break;
			}
			i++;
		}

		if (checkRemoved)
		{
			thisData.PetInventory.RemoveAt(i);
			// The slot checks compare Ids with slot values, not with the inventory, so they still
			// work after the entry has been removed.
			if (thisData.IsFirstEquippedPet(pet))
			{
				thisData.FirstPetSlot().CountOrValue = 0;
			}
			else if (thisData.IsSecondEquippedPet(pet))
			{
				thisData.SecondPetSlot().CountOrValue = 0;
			}
		}
	}

	/// <summary>
	/// The price is paid in Gold; the pet is removed and unequipped on the copy only.
	/// </summary>
	public static AliceUserGamePlayData SellPet(this AliceUserGamePlayData thisData, AliceGamePet pet, int price)
	{
		AliceUserGamePlayData newUserData = thisData.DeepCopy();
		
		if (newUserData == null)
		{
			return null;
		}
		newUserData.RemovePet(pet);
		newUserData.AddItem(AliceGameItemType.Gold, price);
		return newUserData;
	}

	/// <summary>
	/// Returns the copy unchanged when the pet sits in neither slot.
	/// </summary>
	public static AliceUserGamePlayData UnEquipPet(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{		
		AliceUserGamePlayData newData = thisData.DeepCopy();
		if (newData == null)
		{
			return null;
		}
		
		if (newData.IsFirstEquippedPet(pet))
		{
			newData.FirstPetSlot().CountOrValue = 0;
		}
		else if (newData.IsSecondEquippedPet(pet))
		{
			newData.SecondPetSlot().CountOrValue = 0;
		}
		return newData;		
	}

	/// <summary>
	/// Returns null when the pet already sits in the first slot. A pet equipped in the second slot
	/// is moved, so one pet never occupies both slots; any other pet in the first slot is simply
	/// replaced.
	/// </summary>
	public static AliceUserGamePlayData EquipPetToFirstSlot(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{
		if (thisData.IsFirstEquippedPet(pet))
		{
			return null;
		}
		
		AliceUserGamePlayData newData = thisData.DeepCopy();
		if (newData == null)
		{
			return null;
		}
		
		if (newData.IsSecondEquippedPet(pet))
		{
			newData.SecondPetSlot().CountOrValue = 0;
		}
		
		newData.FirstPetSlot().CountOrValue = pet.Id;
		
		return newData;
	}


	/// <summary>
	/// Works like EquipPetToFirstSlot, but first requires that the second slot has been bought.
	/// </summary>
	public static AliceUserGamePlayData EquipPetToSecondSlot(this AliceUserGamePlayData thisData, AliceGamePet pet)
	{
		if (! thisData.HasSecondPetSlot())
		{
			return null;
		}
		
		if (thisData.IsSecondEquippedPet(pet))
		{
			return null;
		}
		
		AliceUserGamePlayData newData = thisData.DeepCopy();
		if (newData == null)
		{
			return null;
		}
		
		if (newData.IsFirstEquippedPet(pet))
		{
			newData.FirstPetSlot().CountOrValue = 0;
		}
		
		newData.SecondPetSlot().CountOrValue = pet.Id;
		
		return newData;
	}	

	/// <summary>
	/// Charges Gold and takes the new Id from the original data before adding the pet to the copy;
	/// pet.Id is written on the object passed in, and that same instance is what goes into the
	/// copied inventory.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyPet(this AliceUserGamePlayData thisData, AliceGamePet pet, int priceGold)
	{
		if (!thisData.HasGold(priceGold))
		{
			return null;
		}
		
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		if (copiedData == null)
		{
			return null;
		}
		
		pet.Id = thisData.NextPetId();
		copiedData.RemoveItem(AliceGameItemType.Gold, priceGold);		
		if (copiedData.PetInventory == null)
		{
			copiedData.PetInventory = new List<AliceGamePet>();
		}
		copiedData.PetInventory.Add(pet);
		
		AliceItemBuyRequestResponse response = new AliceItemBuyRequestResponse ();
		response.ItemType = AliceGameItemType.Pet;
		response.Count = 1;
		response.Gold = priceGold;
		response.GamePlayData = copiedData;		
		
		return response;
	}

	#endregion

	/// <summary>
	/// Adds count to the current character's item, which GetCurrentCharacterWeaponLevel then reads
	/// as the raised level.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyWeapon(this AliceUserGamePlayData thisData, int count, int gold)
	{
		return thisData.BuyItem(thisData.CurrentCharacterType, count, gold);
	}

	/// <summary>
	/// Finds the SpentRecord entry for a type, creating the list and a zero-valued entry on first
	/// use, so callers can add to the result directly.
	/// </summary>
	private static AliceGameItem GetItemHistory(this AliceUserGamePlayData thisData, AliceGameItemType type)
	{
		if (thisData.SpentRecord == null)
		{
			thisData.SpentRecord = new List<AliceGameItem>(16);
		}

		AliceGameItem itemHistory = null;
		foreach(AliceGameItem aItem in thisData.SpentRecord)
		{
			if (aItem.Type == type)
			{
				itemHistory = aItem;
				break;
			}
		}

		if (itemHistory == null)
		{
			itemHistory = new AliceGameItem () {
				Type = type,
			};
			thisData.SpentRecord.Add(itemHistory);
		}

		return itemHistory;
	}

	/// <summary>
	/// Adds the gold spent both to a running Gold total and to the total for the bought type, e.g.
	/// spending 500 on type X adds 500 to each of the two records.
	/// </summary>
	private static void MakeSpentHistory(this AliceUserGamePlayData thisData, AliceGameItemType type, int gold)
	{
		AliceGameItem goldHistory = thisData.GetItemHistory(AliceGameItemType.Gold);
		goldHistory.CountOrValue += gold;

		AliceGameItem itemHistory = thisData.GetItemHistory(type);
		itemHistory.CountOrValue += gold;
	}

	/// <summary>
	/// Checks the Gold balance on the original, then on the copy adds the items, removes the gold
	/// and records the spending; the response repeats type, count and price next to the new data.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyItem(this AliceUserGamePlayData thisData, AliceGameItemType type, int count, int gold)
	{
		if (!thisData.HasGold(gold))
		{
			return null;
		}
		
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		if (copiedData == null)
		{
			return null;
		}
		
		copiedData.AddItem(type, count);
		copiedData.RemoveItem(AliceGameItemType.Gold, gold);

		copiedData.MakeSpentHistory(type, gold);
		
		AliceItemBuyRequestResponse response = new AliceItemBuyRequestResponse ();
		response.ItemType = type;
		response.Count = count;
		response.Gold = gold;
		response.GamePlayData = copiedData;		
		
		return response;
	}
		
	public static bool HasGold(this AliceUserGamePlayData thisData, int gold)
	{
		return thisData.GetGold() >= gold;
	}

	public static bool HasMoney(this AliceUserGamePlayData thisData, int money)
	{
		return thisData.GetMoney() >= money;
	}

	/// <summary>
	/// Each weapon costs 100 times the level it reaches. Example: at level 2, buying 3 costs 3×100
	/// + 4×100 + 5×100 = 1200. A count of 0 or less costs 0.
	/// </summary>
	public static int GetWeaponPrice(this AliceUserGamePlayData thisData, int weaponCount)
	{
		int totalPrice = 0;
		int nextWeaponPrice = thisData.GetItemCountOrValue(thisData.CurrentCharacterType) + 1;
		
		for (int i = 0; i < weaponCount; i++)
		{
			totalPrice += nextWeaponPrice * 100;
			nextWeaponPrice ++;
		}
		
		return totalPrice;
	}
	
	/// <summary>
	/// Buys the second pet slot with Money; it is added with value 0 so the slot exists but holds
	/// no pet.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyPetSlot(this AliceUserGamePlayData thisData, int money)
	{
		if (!thisData.HasMoney(money))
		{
			return null;
		}
		
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		if (copiedData == null)
		{
			return null;
		}
		
		copiedData.AddItem(AliceGameItemType.SecondPetSlot, 0);
		copiedData.RemoveItem(AliceGameItemType.Money, money);
		
		AliceItemBuyRequestResponse response = new AliceItemBuyRequestResponse ();
		response.ItemType = AliceGameItemType.SecondPetSlot;
		response.Count = 1;
		response.Money = money;
		response.GamePlayData = copiedData;		
		
		return response;
	}
	
	/// <summary>
	/// Exchanges Money for Gold; the response Count is the gold amount, not 1.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyGold(this AliceUserGamePlayData thisData, int gold, int money)
	{
		if (!thisData.HasMoney(money))
		{
			return null;
		}
		
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		if (copiedData == null)
		{
			return null;
		}
		
		copiedData.AddItem(AliceGameItemType.Gold, gold);
		copiedData.RemoveItem(AliceGameItemType.Money, money);
		
		AliceItemBuyRequestResponse response = new AliceItemBuyRequestResponse ();
		response.ItemType = AliceGameItemType.Gold;
		response.Count = gold;
		response.Money = money;
		response.GamePlayData = copiedData;		
		
		return response;
	}

	/// <summary>
	/// The product id is a fixed prefix followed by the amount, e.g. the prefix plus "30" yields
	/// 30; ids without the prefix yield 10. A non-numeric suffix makes Int32.Parse throw, and
	/// nothing here catches it.
	/// </summary>
	private static int MoneyCountFromProductId(string productId)
	{
		if (productId.StartsWith("com.welrelio.alice.rose"))
		{
			return Int32.Parse(productId.Replace("com.welrelio.alice.rose", string.Empty));
		}
		return 10;

	}
	
	/// <summary>
	/// No balance check, since the Money comes from a store product; the transaction id is kept in
	/// LastRecord, which must already exist, and the receipt details are passed on in the response.
	/// </summary>
	public static AliceItemBuyRequestResponse BuyMoney(this AliceUserGamePlayData thisData, 
		string transactionId, string productId, DateTime transactionDate, string receipt)
	{
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		if (copiedData == null)
		{
			return null;
		}

		int purchaseMoney = MoneyCountFromProductId(productId);
		copiedData.AddItem(AliceGameItemType.Money, purchaseMoney);
		copiedData.LastRecord.LastTransactionId = transactionId;
		
		AliceItemBuyRequestResponse response = new AliceItemBuyRequestResponse ();
		response.ItemType = AliceGameItemType.Money;
		response.Count = purchaseMoney;
		response.GamePlayData = copiedData;	
		response.ProductId = productId;	
		response.TransactionId = transactionId;
		response.Receipt = receipt;
		response.TransactionDate = transactionDate;
				
		return response;
	}

	/// <summary>
	/// Switches only to a character the player owns at least one of; the copy is not checked for
	/// null here.
	/// </summary>
	public static AliceUserGamePlayData ChangeCharacter(this AliceUserGamePlayData thisData, AliceGameItemType characterType)
	{
		if (!thisData.HasItem(characterType, 1))
		{
			return null;
		}
		
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		copiedData.CurrentCharacterType = characterType;
				
		return copiedData;
	}
	
	/// <summary>
	/// Counts a started game, creating PlayRecord on first use.
	/// </summary>
	public static AliceUserGamePlayData StartGame(this AliceUserGamePlayData thisData)
	{
		AliceUserGamePlayData copiedData = thisData.DeepCopy();
		
		if (copiedData.PlayRecord == null)
		{
			copiedData.PlayRecord = new AliceGamePlayRecord();		
		}
		copiedData.PlayRecord.TotalPlayCount ++;
		return copiedData;				
	}
	
	/// <summary>
	/// Applies one finished run: each best score is raised only when beaten, the totals always
	/// grow, and collected gold is credited. Rivals are replaced only when the run supplied a list,
	/// then added items are credited before used items are removed.
	/// </summary>
	public static AliceUserGamePlayData GameOver(this AliceUserGamePlayData thisData, GameOverData gameOverData)
	{
		AliceUserGamePlayData copiedData = thisData.DeepCopy();

		if (copiedData.PlayRecord == null)
		{
			copiedData.PlayRecord = new AliceGamePlayRecord();
		}
		if (gameOverData.gold > copiedData.PlayRecord.BestGoldCollect)
		{
			copiedData.PlayRecord.BestGoldCollect = gameOverData.gold;
		}
				
		copiedData.AddItem(AliceGameItemType.Gold, gameOverData.gold);
				
		if (gameOverData.killScore > copiedData.PlayRecord.BestKillScore)
		{
			copiedData.PlayRecord.BestKillScore = gameOverData.killScore;
		}
		
		if (gameOverData.meter > copiedData.PlayRecord.BestMeterScore)
		{		
			copiedData.PlayRecord.BestMeterScore = gameOverData.meter;
		}
		
		if (gameOverData.totalScore > copiedData.PlayRecord.BestTotalScore)
		{		
			copiedData.PlayRecord.BestTotalScore = gameOverData.totalScore;
		}
		
		copiedData.PlayRecord.TotalGoldCollect += gameOverData.gold;
		copiedData.PlayRecord.TotalKillCount += gameOverData.killCount;
		copiedData.PlayRecord.TotalPlaySeconds += gameOverData.playTimeSeconds;

		if (gameOverData.rivals != null)
		{
			// The list is copied, so the saved data does not share gameOverData's list.
			copiedData.NextRivals = new List<string>(gameOverData.rivals);
		}
		
		foreach(AliceGameItem item in gameOverData.addedItem)
		{
			copiedData.AddItem(item.Type , item.CountOrValue);
		}
		
		foreach(AliceGameItem item in gameOverData.usedItem)
		{
			copiedData.RemoveItem(item.Type, item.CountOrValue);
		}
		
		return copiedData;				
	}
	
	/// <summary>
	/// Cake items count pieces; whole cakes are the count divided by CakePieces with the remainder
	/// dropped. If CakePieces were 4, a count of 10 gives 2 cakes here and 2 pieces in
	/// CakePieceCount.
	/// </summary>
	public static int CakeCount(this AliceUserGamePlayData thisData)
	{
		int cakeCount = thisData.GetItemCountOrValue(AliceGameItemType.Cake);
		if (cakeCount >= AliceGameValues.CakePieces)
		{
			return cakeCount / AliceGameValues.CakePieces;
		}
		return 0;
	}

	/// <summary>
	/// Below CakePieces the count is itself the remainder, so for non-negative counts both branches
	/// equal cakeCount % CakePieces.
	/// </summary>
	public static int CakePieceCount(this AliceUserGamePlayData thisData)
	{
		int cakeCount = thisData.GetItemCountOrValue(AliceGameItemType.Cake);
		if (cakeCount < AliceGameValues.CakePieces)
		{
			return cakeCount;
		}
		return cakeCount % AliceGameValues.CakePieces;
	}

	/// <summary>
	/// True once the inventory has reached PetMaxCount, not only when it is over it.
	/// </summary>
	public static bool ExceedMaxPetCount(this AliceUserGamePlayData thisData)
	{
		if (thisData.PetCount() >= AliceGameValues.PetMaxCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Credits every mail gift to the copy and returns the mails' RowKeys in the same order, so the
	/// response names exactly which inbox entries were received.
	/// </summary>
	public static AliceReceiveMailReqeustResponse ReceiveMail(this AliceUserGamePlayData thisData, List<AliceInboxItem> itemList)
	{
		AliceUserGamePlayData copiedData = thisData.DeepCopy();

		foreach(AliceInboxItem item in itemList)
		{
			copiedData.AddItem(item.Gift);
		}

		AliceReceiveMailReqeustResponse response = new AliceReceiveMailReqeustResponse();
		response.rowKeyList = new List<string>(itemList.Count);
		foreach(AliceInboxItem item in itemList)
		{
			response.rowKeyList.Add(item.RowKey);
		}

		response.GamePlayData = copiedData;
		return response;
	}

    #region Pet

    /// <summary>
    /// Rolls a random pet: species from the activated species, grade by probability, type from
    /// species, then power and skills from grade-based ranges. Any lookup giving MaxOrNone or a
    /// missing range makes the whole method return null, never a partly built pet. Every pet gets a
    /// MorePower skill first; Rare adds one more skill and Unique two, which is the layout the
    /// TryGetPet skill readers expect.
    /// </summary>
    public static AliceGamePet CreateNewPet(this AliceUserGamePlayData thisData, PetData petData)
    {
        if (petData == null)
        {
            return null;
        }

        AliceGamePet aliceGamePet = new AliceGamePet();
        aliceGamePet.Skills = new List<AliceGamePetSkill>();
        // Unity's int Random.Range excludes its maximum, so this picks an index from 0 to the
        // activated count minus one.
        aliceGamePet.Species = petData.GetPetSpeciesByIndex(UnityEngine.Random.Range(0, petData.GetActivatedPetCount()));
        if (aliceGamePet.Species >= AliceGamePetSpecies.MaxOrNone)
        {
            return null;
        }
        aliceGamePet.Grade = petData.GetPetGradeByProbaility();
        if (aliceGamePet.Grade >= AliceGamePetGrade.MaxOrNone)
        {
            return null;
        }
        aliceGamePet.Type = petData.GetPetTypeBySpecies(aliceGamePet.Species);
        if (aliceGamePet.Type >= AliceGamePetType.MaxOrNone)
        {
            return null;
        }
        NumberMinMax addDamageRange = petData.GetAddDamageRange(aliceGamePet.Grade);
        if (addDamageRange == null)
        {
            return null;
        }

        // The +1 makes the range's maximum reachable. Example: range 5..10 rolls 7, morePower is
        // 1.07, and a default damage of 200 gives TotalPower 214 after truncation.
        float randomNumber = UnityEngine.Random.Range((int)addDamageRange.minNumber, (int)addDamageRange.maxNumber + 1);
        float morePower = 1 + randomNumber / 100.0f;
        float defaultDamage = petData.GetDefaultDamage(aliceGamePet.Type, aliceGamePet.Grade);
        aliceGamePet.TotalPower = (int)(defaultDamage * morePower);

        AliceGamePetSkill morePowerSkill = new AliceGamePetSkill();
        morePowerSkill.Type = AliceGamePetSkillType.MorePower;
        morePowerSkill.CountOrValue = (int)randomNumber;
        aliceGamePet.Skills.Add(morePowerSkill);

        if (aliceGamePet.Grade == AliceGamePetGrade.Rare)
        {
            if (!DecisionPetSkill(aliceGamePet, petData, 1))
            {
                return null;
            }
        }
        else if (aliceGamePet.Grade == AliceGamePetGrade.Unique)
        {
            if (!DecisionPetSkill(aliceGamePet, petData, 2))
            {
                return null;
            }
        }

        return aliceGamePet;
    }

    /// <summary>
    /// Adds countOfSkill skills. Each type comes from the ShuffleNumber entry at position i, and
    /// its value is rolled within that type's range, maximum included. Returns false on a null
    /// argument or an unknown type or range; skills added before a failure stay on the pet.
    /// </summary>
    private static bool DecisionPetSkill(AliceGamePet aliceGamePet, PetData petData, int countOfSkill)
    {
        if (aliceGamePet == null)
        {
            return false;
        }
        if (petData == null)
        {
            return false;
        }

        ShuffleNumber shuffleNumber = new ShuffleNumber(petData.GetActivatedPetSkillCount());
        for (int i = 0; i < countOfSkill; ++i)
        {
            AliceGamePetSkillType skillType = petData.GetPetSkillTypeByIndex(shuffleNumber.GetNumberByIndex(i));
            if (skillType >= AliceGamePetSkillType.MaxOrNone)
            {
                return false;
            }

            NumberMinMax range = petData.GetSkillValueRange(skillType);
            if (range == null)
            {
                return false;
            }

            int skillValue = UnityEngine.Random.Range((int)range.minNumber, (int)(range.maxNumber + 1.0f));

            AliceGamePetSkill newSkill = new AliceGamePetSkill();
            newSkill.Type = skillType;
            newSkill.CountOrValue = skillValue;
            aliceGamePet.Skills.Add(newSkill);
        }

        return true;
    }

    /// <summary>
    /// Reads the MorePower percentage that CreateNewPet stores; gives false and 0 for a null pet or
    /// one lacking that skill. Skills must not be null.
    /// </summary>
    public static bool TryGetPetAddPower(this AliceUserGamePlayData thisData, AliceGamePet gamePet, out int power)
    {
        power = 0;
        if (gamePet == null)
        {
            return false;
        }

        for(int skillIndex = 0; skillIndex < gamePet.Skills.Count; skillIndex++)
        {
            AliceGamePetSkill skill = gamePet.Skills[skillIndex];
            if (skill.Type == AliceGamePetSkillType.MorePower)
            {
                power = skill.CountOrValue;
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Needs at least two skills (MorePower plus one) and returns the first non-MorePower skill,
    /// scanning from the front.
    /// </summary>
    public static bool TryGetPetFirstSkill(this AliceUserGamePlayData thisData, AliceGamePet gamePet, out AliceGamePetSkillType skillType, out int amount)
    {
        amount = 0;
        skillType = AliceGamePetSkillType.MaxOrNone;

        if (gamePet == null)
        {
            return false;
        }

        if (gamePet.Skills.Count < 2)
        {
            return false;
        }

        for(int skillIndex = 0; skillIndex < gamePet.Skills.Count; skillIndex++)
        {
            AliceGamePetSkill skill = gamePet.Skills[skillIndex];
            if (skill.Type != AliceGamePetSkillType.MorePower)
            {
                amount = skill.CountOrValue;
                skillType = skill.Type;
                return true;
            }            
        }

        return false;
    }

    /// <summary>
    /// Needs at least three skills and scans from the back, so for a Unique pet it returns the
    /// skill after the one TryGetPetFirstSkill returns.
    /// </summary>
    public static bool TryGetPetSecondSkill(this AliceUserGamePlayData thisData, AliceGamePet gamePet, out AliceGamePetSkillType skillType, out int amount)
    {
        amount = 0;
        skillType = AliceGamePetSkillType.MaxOrNone;

        if (gamePet == null)
        {
            return false;
        }

        if (gamePet.Skills.Count < 3)
        {
            return false;
        }        
        
        for(int skillIndex = gamePet.Skills.Count-1 ; skillIndex >= 0; skillIndex--)
        {
            AliceGamePetSkill skill = gamePet.Skills[skillIndex];
            if (skill.Type != AliceGamePetSkillType.MorePower)
            {
                amount = skill.CountOrValue;
                skillType = skill.Type;
                return true;
            }
        }

        return false;
    }
    #endregion

    /// <summary>
    /// A null MarkList means no event has been marked yet.
    /// </summary>
    public static bool EventMarked(this AliceUserGamePlayData thisData, string key)
    {
        if (thisData.MarkList == null)
        {
            return false;
        }
        return thisData.MarkList.Contains(key);        
    }

    /// <summary>
    /// Marks the key before granting its reward; keys other than the four listed are only marked.
    /// EventMarked is not consulted here, so a repeated key is added again and its reward granted
    /// again.
    /// </summary>
    public static AliceUserGamePlayData EventGift(this AliceUserGamePlayData thisData, string key)
    {
        AliceUserGamePlayData copiedData = thisData.DeepCopy();
        if (copiedData.MarkList == null)
        {
            copiedData.MarkList = new List<string>();
        }
        
        copiedData.MarkList.Add(key);

        if (key == "InviteGift10")
        {
            copiedData.AddItem(AliceGameItemType.Gold, 1000);
        }
        else if (key == "InviteGift30")
        {
            copiedData.AddItem(AliceGameItemType.Gold, 5000);
        }
        else if (key == "InviteGift50")
        {
            copiedData.AddItem(AliceGameItemType.Money, 10);
        }
        else if (key == "InviteGift100")
        {
            copiedData.AddItem(AliceGameItemType.Money, 25);
        }
        
        return copiedData;
    }

    /// <summary>
    /// Gives 0 when no game has been recorded yet.
    /// </summary>
    public static int GetHighScore(this AliceUserGamePlayData thisData)
    {
        if (thisData.PlayRecord == null)
        {
            return 0;
        }

        return thisData.PlayRecord.BestTotalScore;
    }
}
