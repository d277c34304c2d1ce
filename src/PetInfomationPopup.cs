using UnityEngine;

/// <summary>
/// Shows one pet in its PetInfomation child and closes on OK.
/// </summary>
public class PetInfomationPopup : ModalViewController {
	public void SetSelectedPet(AliceGamePet pet)
	{
		PetInfomation petInfomation = UIHelper.SearchComponent<PetInfomation>(base.gameObject, "PetInfomation");
		
		// Does nothing if the child is missing.
		if (petInfomation == null) return;
		
		petInfomation.SetSelectedPet(pet);
	}
	
	public void OkButtonClicked() {
		DestroyObject(this.gameObject);
	}
}
