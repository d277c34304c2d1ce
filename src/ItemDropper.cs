/*
 * Decides whether a monster drops an item and spawns it. Initialize must run first: it loads the
 * prefab, finds the Anchor object and the manager, fills a weight table over four instant item
 * types and preloads four instances. DropItem draws from the table and, on a win, spawns a
 * DroppedItem above the monster with the catalog entry for the drawn type, giving stolen drops a
 * powerful magnet.
 */
using UnityEngine;
 
public class ItemDropper {
	
	private ComponentManager dropItemComponent;
	private GameObject dropItemPref;
	private GameObject td2dCameraAnchor;
	 
	private InGameManager inGameMgr;
	
	private ProbaTable kindOfItemProbaTable;
	
	public void Initialize() {		
		dropItemComponent = new ComponentManager();
		dropItemPref = (GameObject)Resources.Load("GamePrefabs/DroppedItemPref");
		td2dCameraAnchor = GameObject.Find("Anchor");
		
		inGameMgr = (InGameManager)UnityEngine.Object.FindObjectOfType(typeof(InGameManager));
		
		kindOfItemProbaTable = new ProbaTable(1f);
		
		// The weights 27, 27, 20 and 26 sum to 100; ProbaTable alone decides how these weights
		// relate to its no-drop result.
		kindOfItemProbaTable.AddProbaInTable((int)AliceGameItemType.DoubleAttack, 27);		
		kindOfItemProbaTable.AddProbaInTable((int)AliceGameItemType.WaterShield, 27);		
		kindOfItemProbaTable.AddProbaInTable((int)AliceGameItemType.MagicPotion, 20);		
		kindOfItemProbaTable.AddProbaInTable((int)AliceGameItemType.DoublePoint, 26);
		
		dropItemComponent.PreloadComponent(dropItemPref.GetComponent <DroppedItem>(), 4);
	}
	
	public void DropItem(Monster monster) {
		
		if (monster == null) {
			return;
		}
		
		int winningItemIndex = GetWinningDropItemIndex();
		
		// A no-win draw means this monster drops nothing.
		if (winningItemIndex == ProbaTable.notWinningIndex) {
			return;	
		}
		
		DroppedItem newDroppedItem = (DroppedItem)dropItemComponent.InstantiateComponent(dropItemPref.GetComponent <DroppedItem>());
		// The drawn index is cast back to the item type to fetch its catalog entry. As with gold,
		// the powerful magnet is set after initialization because initialization clears it.
		newDroppedItem.InitializeForReuse(inGameMgr.haveItemController.GetItemDescriptionInfo((AliceGameItemType)winningItemIndex),monster.WasStolen);
		newDroppedItem.transform.parent = td2dCameraAnchor.transform;
		
		Vector3 droppItemPos = monster.transform.localPosition;
		droppItemPos.y += 80;
		newDroppedItem.transform.localPosition = droppItemPos;
		
		 
		if(monster.WasStolen == true)			
			newDroppedItem.IsPowerfulMagnetic = true;
	}
 
	public void DestroyDropItem(DroppedItem dropItemObject) {
		dropItemComponent.ReleaseComponent(dropItemObject);
	}
 
	public int GetWinningDropItemIndex() {
		
 
		return kindOfItemProbaTable.GetWinningIndex();
	}
}
