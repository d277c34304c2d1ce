/*
 * Confirmation popup for selling a pet: it shows the sell price and the chosen pet, and passes its
 * sell and cancel buttons back to the pet screen. Initialize takes UIFlow's current controller as
 * a PetViewController, so the popup must be opened while that screen is current.
 */
using UnityEngine;

public class SellPetPopup : ModalViewController
{
	private PetViewController petViewController;
	private ItemDataContainer itemDataContainer;

	protected override void Initialize()
	{
		base.Initialize();

		UIFlow uiFlow = (UIFlow)FindObjectOfType(typeof(UIFlow));
		petViewController = (PetViewController) uiFlow.CurrentViewController;
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
	}
	
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		UIHelper.BindDataItems(transform, BindDataText);
	}

	private void BindDataText(GameObject target, string key)
	{
		string value = string.Empty;
		tk2dTextMesh text = target.GetComponent<tk2dTextMesh>();
		
		if (key == "PetPrice") {
			value = itemDataContainer.petData.GetPetSellPrice().ToString();
		}

		if (value != string.Empty) {
			text.text = value;
			text.Commit();
		}
	}

	public void SetSelectedPet(AliceGamePet pet)
	{
		PetInfomation petInfo = UIHelper.SearchComponent<PetInfomation>(gameObject, "PetInfomation");
		// Does nothing when the popup has no PetInfomation child.
		if (petInfo == null) {
			return;
		}
		petInfo.SetSelectedPet(pet);
	}
	
	public void SellPetButtonClicked()
	{
		petViewController.SellPetPopupSellClicked();
	}
	
	public void NoButtonClicked()
	{
		petViewController.SellPetPopupNoClicked();
	}
	
	public void SetNoneAreaClickedDelegate(NoneAreaClickedDelegate noneAreaClicked) 
	{
		WelrelioPopup popup = gameObject.GetComponent<WelrelioPopup>();
		// Taps outside the popup reach the given delegate only if a WelrelioPopup component is
		// attached.
		if (popup != null) {
			popup.noneAreaClickedDelegate = noneAreaClicked;
		}
	}
}
