using System;
using System.Collections.Generic;
using UnityEngine;


public class AliceGameValues
{
	public const int CakePieces = 5;
	public const int PetMaxCount = 20;
}


public class AliceGameItem
{
	public AliceGameItemType Type;
	public int CountOrValue;
}


public class AliceGamePetSkill
{
	public AliceGamePetSkillType Type;
	public int CountOrValue;
}


public class AliceGamePet
{
	public int Id;
	public AliceGamePetGrade Grade;
	public AliceGamePetType Type;
	public AliceGamePetSpecies Species;
	public int TotalPower;
	public List<AliceGamePetSkill> Skills;
}


/// <summary>
/// 달리기와 관련된 일시정지 아닌 값들의 총합
/// </summary>
public class AliceGamePlayRecord
{
	public int BestTotalScore;
	public int BestMeterScore;
	public int BestKillScore;
	public int BestGoldCollect;
	public int TotalPlayCount;
	public int TotalPlaySeconds;
	public int TotalGoldCollect;
	public int TotalKillCount;
}


/// <summary>
/// 각종 날짜, 시간 데이터.
/// </summary>
public class AliceGameLastRecord
{
	public DateTime LastSyncTime;
	public DateTime LastShoppingTime;
	public DateTime LastDailyRewardTime;
	public DateTime LastHourlyRewardTime;
	public DateTime PreviousLoginedTime;
	public DateTime CurrentLoginedTime;
	public int LastResetDayOfYear;
	public string LastTransactionId;

	/// <summary>
	/// LastDailyRewardTime starts at creation time, so the first daily reward comes only after one
	/// full day has passed.
	/// </summary>
	static internal AliceGameLastRecord CreateNew(DateTime now)
	{
		return new AliceGameLastRecord() {
			PreviousLoginedTime = now,
			CurrentLoginedTime = now,
			LastDailyRewardTime = now,
			LastResetDayOfYear = now.DayOfYear
		};
	}
}


public class AliceClientData
{
	public string Device;
	public string OS;
	public string ClientVersion;
	public string PushId;
	public string FacebookId;
	public string KakaoId;
	public string Name;

	/// <summary>
	/// float.Parse uses the current culture and throws on null or non-numeric text, e.g. "1.2"
	/// gives 1.2 but "1.2.3" throws.
	/// </summary>
	public float GetClientVersionAsFloat()
	{
		return float.Parse(ClientVersion);
	}

	/// <summary>
	/// Null and empty both count as having no ID; the other Has methods follow the same rule.
	/// </summary>
	public bool HasPushId()
	{
		return PushId != null && PushId.Length > 0;
	}

	public bool HasFacebookId() {
		return FacebookId != null && FacebookId.Length > 0;
	}

	public bool HasKakaoId() {
		return KakaoId != null && KakaoId.Length > 0;
	}

	public bool HasName()
	{
		return Name != null && Name.Length > 0;
	}
}


/// <summary>
/// 이 게임에서 단일 유저를 지칭하는 정보
/// </summary>
public class AliceUserGamePlayData
{
	public DateTime Birthday;
	public List<AliceGameItem> SpentRecord;
	public AliceGamePlayRecord PlayRecord;
	public AliceGameLastRecord LastRecord;
	public AliceClientData ClientData;
	public List<AliceGameItem> Inventory;
	public AliceGameItemType CurrentCharacterType;
	public List<AliceGamePet> PetInventory;
	public List<string> CurrentRivals;
	public List<string> NextRivals;
	public List<string> MarkList;

	/// <summary>
	/// 초기 데이터를 생성한다. 호출자는 이 함수의 리턴값을 서버에 저장해야 한다.
	/// </summary>
	static internal AliceUserGamePlayData CreateNew(AliceClientData clientData)
	{
		DateTime now = DateTime.Now;

		AliceUserGamePlayData newPlayDataAtServer = new AliceUserGamePlayData();
		newPlayDataAtServer.Birthday = now;
		newPlayDataAtServer.LastRecord = AliceGameLastRecord.CreateNew(now);
		newPlayDataAtServer.ClientData = clientData;
		newPlayDataAtServer.CurrentCharacterType = AliceGameItemType.AliceCharacter;

		// FirstPetSlot gets CountOrValue 0, so HasItem with the default count of 1 reports false
		// for it while GetItem still finds it.
		newPlayDataAtServer.Inventory = new List<AliceGameItem>(3);
		newPlayDataAtServer.Inventory.Add(new AliceGameItem() { Type = AliceGameItemType.Money, CountOrValue = 10 });
		newPlayDataAtServer.Inventory.Add(new AliceGameItem() { Type = AliceGameItemType.Cake, CountOrValue = 25 });
		newPlayDataAtServer.Inventory.Add(new AliceGameItem() { Type = AliceGameItemType.Gold, CountOrValue = 2000 });
		newPlayDataAtServer.Inventory.Add(new AliceGameItem() { Type = AliceGameItemType.FirstPetSlot });
		newPlayDataAtServer.Inventory.Add(new AliceGameItem() { Type = AliceGameItemType.AliceCharacter, CountOrValue = 1 });
		return newPlayDataAtServer;
	}

	public void AddItem(AliceGameItem item)
	{
		AddItem(item.Type, item.CountOrValue);
	}

	/// <summary>
	/// Keeps one entry per type: an existing entry is incremented, otherwise a new one is appended.
	/// </summary>
	public void AddItem(AliceGameItemType type, int count = 1)
	{
		AliceGameItem item = GetItem(type);
		if (item != null)
		{
			item.CountOrValue += count;
		}
		else
		{
			Inventory.Add(new AliceGameItem() { Type = type, CountOrValue = count });
		}
	}

	/// <summary>
	/// 주어진 타입의 아이템이 없으면 null.
	/// </summary>
	public AliceGameItem GetItem(AliceGameItemType type)
	{
		// Returns the first entry of the type; AddItem never creates a second one.
		foreach (AliceGameItem item in Inventory)
		{
			if (item.Type == type)
				return item;
		}
		return null;
	}

	public int GetItemCountOrValue(AliceGameItemType type)
	{
		AliceGameItem item = GetItem(type);
		if (item != null)
			return item.CountOrValue;
		return 0;
	}

	public bool HasItem(AliceGameItemType type, int count = 1)
	{
		int countOrValue = GetItemCountOrValue(type);
		return countOrValue >= count;
	}


	/// <summary>
	/// A type not held is ignored, and the count is not clamped at zero, so check HasItem first
	/// when a floor matters.
	/// </summary>
	public void RemoveItem(AliceGameItemType type, int count = 1)
	{
		AliceGameItem item = GetItem(type);
		if (item != null)
		{
			item.CountOrValue -= count;
		}
	}

	/// <summary>
	/// 마지막으로 청구된 보상을 받은 시기로부터 하루가 경과하면, 보상을 지급하고, 마지막 보상 청구 시기를 갱신하고 true를 리턴한다.
	/// 새로운 일일 보상이 지급되지 않으면 false를 리턴한다.
	/// </summary>
	internal bool Login(AliceClientData newClientData)
	{
		// 이전에 Push ID가 있었으나, 이번에는 주어지지 않은 경우 저장.
		if (ClientData.HasPushId() && !newClientData.HasPushId())
		{
			// These merges read the old ClientData, so they must run before it is replaced below.
			// Empty push, Kakao and name values keep the stored ones.
			newClientData.PushId = ClientData.PushId;
		}

		// 이전과 다른 Facebook ID로 로그인하면, 라이벌들을 null로 초기화한다.
		// ID가 서로 다르다는 것은 다른 페이스북 계정이라는 의미이다.
		if (ClientData.HasFacebookId() && newClientData.HasFacebookId() && newClientData.FacebookId != ClientData.FacebookId)
		{
			// Only a change between two non-empty Facebook IDs clears the rivals; adding an ID for
			// the first time keeps them.
			CurrentRivals = null;
			NextRivals = null;
		}

		if (ClientData.HasKakaoId() && !newClientData.HasKakaoId())
		{
			newClientData.KakaoId = ClientData.KakaoId;
		}

		if (ClientData.HasName() && !newClientData.HasName())
		{
			newClientData.Name = ClientData.Name;
		}

		ClientData = newClientData;

		DateTime now = DateTime.Now;
		// Copy the current time to the previous one before overwriting it.
		LastRecord.PreviousLoginedTime = LastRecord.CurrentLoginedTime;
		LastRecord.CurrentLoginedTime = now;

		// TimeSpan.Days counts whole days only: 23 hours gives 0, 25 hours gives 1. The next
		// reward window then starts from this login, not from midnight.
		int days = (now - LastRecord.LastDailyRewardTime).Days;
		if (days > 0)
		{
			LastRecord.LastDailyRewardTime = now;
			AddItem(AliceGameItemType.Money, 1);
			AddItem(AliceGameItemType.Cake, AliceGameValues.CakePieces);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only another day triggers the swap, so repeated calls with the same day return false
	/// without swapping again, and a January day after a December one swaps.
	/// </summary>
	internal bool CheckRankingResetted(int lastResetDayOfYear)
	{
		if (LastRecord.LastResetDayOfYear != lastResetDayOfYear)
		{
			LastRecord.LastResetDayOfYear = lastResetDayOfYear;
			SwapRivals();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 라이벌을 교체해 주어야 하는 타이밍이라면 서버에서 받아서 미리 보관한 nextRivals 객체를 currentRivals로 할당한다. 객체의 소유권을
	/// 가져온다. nextRivals를 null로 설정한다. 
	/// </summary>
	void SwapRivals()
	{
		// Null or empty NextRivals leaves CurrentRivals unchanged; otherwise the same list object
		// moves over.
		if (NextRivals != null && NextRivals.Count > 0)
		{
			CurrentRivals = NextRivals;
			NextRivals = null;
		}
	}

	/// <summary>
	/// A purchase also counts as a sync.
	/// </summary>
	internal void Shopping()
	{
		DateTime now = DateTime.Now;
		LastRecord.LastSyncTime = now;
		LastRecord.LastShoppingTime = now;
	}

	internal void Sync()
	{
		LastRecord.LastSyncTime = DateTime.Now;
	}
}


public class AliceLoginRequest
{
	public AliceClientData ClientData;
}


/// <summary>
/// 받은 편지함에 저장되는 정보. 메일을 하나씩 읽을 때 필요한 정보를 가지고 있다.
/// </summary>
public class AliceInboxItem
{
	public string RowKey;
	public string Sender;
	public DateTime DateReceived;
	public AliceInboxItemType Type;
	public AliceGameItem Gift;
	public string LinkURL;
	public string PictureURL;
}


public class AliceSendCakeRequet
{
	public string sender;
	public string addressee;
}

public class AliceDeleteMailRequest
{
	public string pk;
	public List<string> rkList;
}

public class AliceReceiveMailReqeustResponse
{
	public AliceUserGamePlayData GamePlayData;
	public List<string> rowKeyList;
}


public class AliceLoginResponse
{
	public AliceUserGamePlayData GamePlayData;
	public AiceServerStatus ServerStatus;
	public string ServerText;
	public bool YouvGotDailyReward;
	public DateTime NextResetTime;
	public bool YouAreTheNewUser;
	public bool RankingResetted;
	public Dictionary<string, List<AliceSignBoard>> signBoard;
	public List<AliceInboxItem> InboxList;
}


public class AliceItemBuyRequestResponse
{
	public AliceUserGamePlayData GamePlayData;
	public AliceGameItemType ItemType;
	public int Count;
	public int Gold;
	public int Money;
	public DateTime TransactionDate;
	public string TransactionId;
	public string ProductId;
	public string Receipt;
}


/// <summary>
/// 한 판의 달리기가 끝난 시점의 결과 객체. 사용된 아이템과 획득한 아이템을 포함한다.
/// </summary>
public class GameOverData
{
	public int gold;
	public int meter;
	public int killCount = 0;
	public int killScore = 0;
	public int totalScore;
	public int playTimeSeconds;
	public List<AliceGameItem> usedItem;
	public List<AliceGameItem> addedItem;
	public List<string> rivals;
}
