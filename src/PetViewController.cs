using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pet screen: one PetButton for each owned pet in a grid under "PetList". Tapping a pet selects it
/// and opens the equip popup, which leads on to equipping, buying the second slot and selling.
/// </summary>
public class PetViewController : UIViewController
{
	private const int PetColumnCount = 4;
	private const float PetButtonSpacing = 130f;

	private ItemDataContainer itemDataContainer;
	private GameObject petList;
	private List<PetButton> petButtons = new List<PetButton>();
	private GameObject equipPetPopup;
	private GameObject sellPetPopup;

	/// <summary>
	/// The pet the popups work on: the one last tapped, or the one just bought.
	/// </summary>
	public AliceGamePet SelectedPet { get; set; }

	public override void Initialize()
	{
		base.Initialize();
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		petList = UIHelper.SearchChildGameObject(view, "PetList");
	}

	public override void ViewWillAppear()
	{
		base.ViewWillAppear();
		SelectedPet = null;
		Refresh();
	}

	public override void NeedToRefresh(string hint)
	{
		base.NeedToRefresh(hint);
		Refresh();
	}

	/// <summary>
	/// Rebinds the money labels and the pet list, and reopens an open equip popup so its slots show
	/// the new data.
	/// </summary>
	public void Refresh()
	{
		UIHelper.BindDataItems(transform, BindDataText);
		RefreshPetList();
		if (equipPetPopup != null) {
			ShowEquipPetPopup();
		}
	}

	private void BindDataText(GameObject target, string key)
	{
		string text = string.Empty;
		if (key == "Rose") {
			text = gameData.GetMoneyString();
		} else if (key == "Gold") {
			text = gameData.GetGoldString();
		}

		if (text != string.Empty) {
			tk2dTextMesh textMesh = target.GetComponent<tk2dTextMesh>();
			textMesh.text = text;
			textMesh.Commit();
		}
	}

	private void RefreshPetList()
	{
		foreach (PetButton oldButton in petButtons) {
			Destroy(oldButton.gameObject);
		}
		petButtons.Clear();

		for (int i = 0; i < gameData.PetCount(); i++) {
			AliceGamePet pet = gameData.PetAtIndex(i);
			GameObject go = CreatePrefab("PetButton", 0f, 0f, -1f, 1f, 1f);
			if (go == null) return;

			go.name = "Pet" + pet.Id;
			go.transform.parent = petList.transform;
			go.transform.localPosition = new Vector3((i % PetColumnCount) * PetButtonSpacing, -(i / PetColumnCount) * PetButtonSpacing, -1f);

			PetButton petButton = go.GetComponent<PetButton>();
			UIChangeHelper.SettingPetButton(petButton, pet, itemDataContainer.petData, gameData.IsEquippedPet(pet));
			petButton.AddEventHandler(() => PetButtonClicked(pet));
			petButtons.Add(petButton);
		}
	}

	private void PetButtonClicked(AliceGamePet pet)
	{
		SelectedPet = pet;
		ShowEquipPetPopup();
	}

	private GameObject CreatePopup(string prefabName, float z)
	{
		return CreatePrefab(prefabName, 0f, 0f, z, 640f, 960f);
	}

	private void ShowEquipPetPopup()
	{
		CloseEquipPetPopup();
		equipPetPopup = CreatePopup("EquipPetPopup", -10f);
		if (equipPetPopup == null) return;

		EquipPetPopup popup = equipPetPopup.GetComponent<EquipPetPopup>();
		popup.SetSelectedPet(SelectedPet);
		popup.SetNoneAreaClickedDelegate(CloseEquipPetPopup);
	}

	public void CloseEquipPetPopup()
	{
		if (equipPetPopup != null) {
			Destroy(equipPetPopup);
			equipPetPopup = null;
		}
	}

	/// <summary>
	/// A slot that already holds the selected pet lets it go; otherwise the pet moves into it.
	/// </summary>
	public void EquipPetPopupLeftPetClicked()
	{
		if (SelectedPet == null) return;

		if (gameData.IsFirstEquippedPet(SelectedPet)) {
			SyncPetData(gameData.UnEquipPet(SelectedPet));
		} else {
			SyncPetData(gameData.EquipPetToFirstSlot(SelectedPet));
		}
	}

	/// <summary>
	/// Without the second slot this offers to buy it (the popup leaves that slot's button off, so
	/// the screen's BuyPetSlotButtonClicked is the usual way).
	/// </summary>
	public void EquipPetPopupRightPetClicked()
	{
		if (SelectedPet == null) return;

		if (!gameData.HasSecondPetSlot()) {
			CreatePopup("BuyPetSlotPopup", -20f);
		} else if (gameData.IsSecondEquippedPet(SelectedPet)) {
			SyncPetData(gameData.UnEquipPet(SelectedPet));
		} else {
			SyncPetData(gameData.EquipPetToSecondSlot(SelectedPet));
		}
	}

	public void EquipPetPopupSellPetClicked()
	{
		if (SelectedPet == null) return;

		SellPetPopupNoClicked();
		sellPetPopup = CreatePopup("SellPetPopup", -20f);
		if (sellPetPopup == null) return;

		SellPetPopup popup = sellPetPopup.GetComponent<SellPetPopup>();
		popup.SetSelectedPet(SelectedPet);
		popup.SetNoneAreaClickedDelegate(SellPetPopupNoClicked);
	}

	public void SellPetPopupNoClicked()
	{
		if (sellPetPopup != null) {
			Destroy(sellPetPopup);
			sellPetPopup = null;
		}
	}

	public void SellPetPopupSellClicked()
	{
		if (SelectedPet == null) return;

		AliceUserGamePlayData playData = gameData.SellPet(SelectedPet, itemDataContainer.petData.GetPetSellPrice());
		SelectedPet = null;
		SellPetPopupNoClicked();
		CloseEquipPetPopup();
		SyncPetData(playData);
	}

	private void SyncPetData(AliceUserGamePlayData playData)
	{
		SyncToServer(playData, (bool result) => {
			if (result) {
				Refresh();
			} else {
				ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
		});
	}

	/// <summary>
	/// Called by BuyPetEffect when the bought pet (SelectedPet) has been revealed.
	/// </summary>
	public void CallBackBuyPetSuccess()
	{
		Refresh();
		GameObject go = CreatePopup("BuyPetResultPopup", -10f);
		if (go == null) return;

		go.GetComponent<BuyPetResultPopup>().SetSelectedPet(SelectedPet);
	}

	public void BuyPetButtonClicked()
	{
		// At most 20 pets.
		if (gameData.ExceedMaxPetCount()) {
			ShowLocalizedMessageBox("UI_LABEL_SHOP_FULL");
			return;
		}
		CreatePopup("BuyPetPopup", -10f);
	}

	public void BuyPetSlotButtonClicked()
	{
		CreatePopup("BuyPetSlotPopup", -10f);
	}

	public void BackButtonClicked()
	{
		ShowViewController("RankingViewController", true);
	}
}
