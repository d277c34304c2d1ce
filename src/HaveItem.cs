/*
 * Holds the catalog entry and remaining count for one owned item type; callers raise or lower the
 * count, and the class itself enforces no bounds.
 */
using UnityEngine;

public class HaveItem {	
	private ItemDescriptionInfo itemDescriptionInfo;
	private int remainCount;
			
	public HaveItem(ItemDescriptionInfo itemInfo, int count) {
		itemDescriptionInfo = itemInfo;
		remainCount = count;
	}
	
	public void IncreaseCount() {
		remainCount += 1;		
	}
	
	public void DecreaseCount(int useCount) {
		remainCount -= useCount;
	}
	
	public void AddCount(int count) {
		remainCount += count;
	}
	
	/// <summary>
	/// Needs a positive count that covers the request: 3 left allows a use of 3, while 0 left
	/// refuses even a use of 0.
	/// </summary>
	public bool Useable(int useCount) {
		if (remainCount > 0 && remainCount >= useCount) {
			return true;	
		}
		return false;	
	}
	
	public ItemDescriptionInfo GetItemDescriptionInfo() {
		return itemDescriptionInfo;
	}
	
	public int GetRemainItemCount() {
		return remainCount;
	}
	
	public AliceGameItemType GetItemType()
	{
		return itemDescriptionInfo.kindItemindex;
	}
}
