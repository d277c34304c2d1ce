/*
 * Popup for buying the second pet slot: it shows the slot price. On OK it either starts the
 * purchase or, lacking money, shows the rose confirmation and closes. The purchase sends
 * BuyPetSlot's response through the pet view's BuyToServer. The callback reports the result,
 * refreshes the pet view on success and closes the popup.
 */
using UnityEngine;

public class BuyPetSlotPopup : ModalViewController {
	PetViewController petViewController;
	ItemDataContainer itemDataContainer;

	protected override void Initialize()
    {
        base.Initialize();
		
		UIFlow uiFlow = (UIFlow)FindObjectOfType(typeof(UIFlow));
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		petViewController = (PetViewController)uiFlow.CurrentViewController;
	}
	
	protected override void ViewDidLoad () {
		base.ViewDidLoad ();
        
        UIHelper.BindDataItems(
            transform,
            BindDataText,
            null);
	}

	void BindDataText(GameObject target, string key)
    {
        if (itemDataContainer == null) return;

        string dataValue = string.Empty;
        var text = target.GetComponent<tk2dTextMesh>();
        
		if (key == "PetSlotPrice")
        {
			int price = 0;
			
			itemDataContainer.TryGetItemPrice(AliceGameItemType.SecondPetSlot, out price);
			
			dataValue = price.ToString();
        }

        if (dataValue != string.Empty)
        {
            text.text = dataValue;
            text.Commit();
        }
	}
	
	public void OkButtonClicked() {
		int price = 0;
		
		// If the slot has no price entry, the click does nothing and the popup stays open.
		if (!itemDataContainer.TryGetItemPrice(AliceGameItemType.SecondPetSlot, out price)) {
			return;
		}

		bool hasMoney = gameData.HasMoney(price);
		if (hasMoney) {
			BuySecondPetSlot(CallBackBuySecondPetSlot);
		}
		else {
			ShowRoseConfirm();
            NoButtonClicked();
		}
	}
	
	public void NoButtonClicked() {
		DestroyObject(gameObject);
	}
	
	private void BuySecondPetSlot (System.Action<bool> result) {
		int price = 0;
		
		// Price, ownership and money are rechecked here; each failed check returns before anything
		// is sent and leaves the popup open, and the owned case also shows a message.
		if (!itemDataContainer.TryGetItemPrice(AliceGameItemType.SecondPetSlot, out price)) {
			return;
		}

		bool hasItem = gameData.HasSecondPetSlot();
		
		if (hasItem) {
			ShowMessageBox("you aleady have.");
			return;
		}

		if (!petViewController.HasEnoughMoney(price)) {
			return;
		}
		
		AliceItemBuyRequestResponse response = gameData.BuyPetSlot(price);
		petViewController.BuyToServer(response, result);
	}
	
	private void CallBackBuySecondPetSlot (bool result) {
		if (result) {
			ShowLocalizedMessageBox("POPUP_BUY_COMPLATE");
			petViewController.Refresh();
		}
		else {
			ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
		}
		
		DestroyObject(this.gameObject);
	}
}
