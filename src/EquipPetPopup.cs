/*
 * Popup for choosing equipped pets: it shows the first and second equipped pets on two PetButtons
 * and forwards each button tap to a method on the current PetViewController. Initialize finds the
 * view controller and the buttons, and ViewDidLoad then fills them. The buttons therefore have to
 * be found before SettingPetInfo runs.
 */
using UnityEngine;

public class EquipPetPopup : ModalViewController {
	private PetViewController petViewController;
	private ItemDataContainer itemDataContainer;
	
	private PetButton leftPetButton;
	private PetButton rightPetButton;
	
	protected override void Initialize()
    {
        base.Initialize();
		
		UIFlow uiFlow = (UIFlow)FindObjectOfType(typeof(UIFlow));
		petViewController = (PetViewController)uiFlow.CurrentViewController;
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		
		leftPetButton = UIHelper.SearchComponent<PetButton>(gameObject, "LeftPetButton");
		rightPetButton = UIHelper.SearchComponent<PetButton>(gameObject, "RightPetButton");
	}
	
	protected override void ViewDidLoad () {
		base.ViewDidLoad ();
		
		SettingPetInfo();
	}
	
	private void SettingPetInfo()
	{
		UIChangeHelper.SettingPetButton(leftPetButton, gameData.FirstEquippedPet(), itemDataContainer.petData, false);
		UIChangeHelper.SettingPetButton(rightPetButton, gameData.SecondEquippedPet(), itemDataContainer.petData, false);

		leftPetButton.EnableButton(true);
		// The left slot is always enabled; the right one is enabled only when the second slot is
		// owned, otherwise it gets the lock sprite.
		if (gameData.HasSecondPetSlot()) {
			rightPetButton.EnableButton(true);
		}
		else {
			rightPetButton.SetImageSpriteByName("pet_buy_lock");
		}
	}
	
	public void SetSelectedPet(AliceGamePet pet)
	{
		PetInfomation petInfomation = UIHelper.SearchComponent<PetInfomation>(base.gameObject, "PetInfomation");
		
		// Does nothing when no PetInfomation child exists.
		if (petInfomation == null) return;
		
		petInfomation.SetSelectedPet(pet);
	}

	public void LeftPetButtonClicked(){
		petViewController.EquipPetPopupLeftPetClicked();
	}

	public void RightPetButtonClicked(){
		petViewController.EquipPetPopupRightPetClicked();
	}
	
	public void SellPetButtonClicked() {
		petViewController.EquipPetPopupSellPetClicked();
	}
	
	public void OkEquipButtonClicked() {
		petViewController.CloseEquipPetPopup();
	}
	
	/// <summary>
	/// Sets the handler for taps outside the popup. It is ignored when there is no WelrelioPopup.
	/// </summary>
	public void SetNoneAreaClickedDelegate(NoneAreaClickedDelegate noneAreaClicked)
	{
		var welrelioPopup = GetComponent<WelrelioPopup>();
		
		 if (welrelioPopup) welrelioPopup.noneAreaClickedDelegate = noneAreaClicked;
	}
}
