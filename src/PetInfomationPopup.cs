using UnityEngine;

/// <summary>
/// Shows one pet in its PetInfomation child and closes on OK, as BuyPetResultPopup does.
/// </summary>
public class PetInfomationPopup : BuyPetResultPopup {
}
