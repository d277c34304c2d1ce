/*
 * Confirmation popup for buying a pet: it shows the pet price. On OK it checks gold, creates the
 * pet in gameData, records the purchase and sends it through the pet view's BuyToServer. On the
 * server result it plays the buy effect and selects the new pet, or shows a network alert.
 */
using UnityEngine;

public class BuyPetPopup : ModalViewController {
	PetViewController petViewController;
	ItemDataContainer itemDataContainer;
    AliceGamePet buyGamePet;
    
	protected override void Initialize()
    {
        base.Initialize();
		
		UIFlow uiFlow = (UIFlow)FindObjectOfType(typeof(UIFlow));
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		this.petViewController = (PetViewController)uiFlow.CurrentViewController;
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
        
		if (key == "PetPrice")
        {
            dataValue = itemDataContainer.petData.GetPetPrice().ToString();
        }
		
        if (dataValue != string.Empty)
        {
            text.text = dataValue;
            text.Commit();
        }
	}

    public void OkButtonClicked() {
		BuyPet(CallBackBuyPet);
	}
	
	public void NoButtonClicked() {
		DestroyObject(this.gameObject);
	}
	
	private void BuyPet (System.Action<bool> result) {
		int price = itemDataContainer.petData.GetPetPrice();

		// Without enough gold the method returns silently and the popup stays open; nothing is
		// created or sent.
		if (!petViewController.HasEnoughGold(price)) {
			return;
		}
		
        buyGamePet = gameData.CreateNewPet(itemDataContainer.petData);
        if (buyGamePet == null)
        {
            base.ShowMessageBox("PetData does not created");
            return;
        }
        
        var response = gameData.BuyPet(buyGamePet, price);
        petViewController.BuyToServer(response, result);
	}
	
	private void CallBackBuyPet (bool result) {
		// On success the BuyPetEffect modal is spawned and the new pet selected; on failure an
		// alert shows; either way the popup then closes.
		if (result) {
			petViewController.CreatePrefab("BuyPetEffect", 0f, 0f, -10f, 640f, 960f);
            petViewController.SelectedPet = buyGamePet;
		}
		else {
			base.ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
		}
		
		DestroyObject(this.gameObject);
	}
}
