/*
 * Shows the player's profile screen: best and total play stats, the current character and weapon,
 * currency, the user id and the two equipped pets. Initialize caches the pet buttons, the item
 * data container and the background panel, and it must run before the view appears because Refresh
 * uses them. Each time the view is about to appear, Refresh fills keyed text and image items
 * through two binder callbacks, then sets up the pet buttons. A pet button click opens an
 * information popup for that button's pet, and OK moves on to the ranking view.
 */
using UnityEngine;
using System;

public class ProfileViewController : UIViewController
{	
	private PetButton leftPetButton;
	private PetButton rightPetButton;
	private ItemDataContainer itemDataContainer;
	private GameObject backgroundPanel;
	
	public override void Initialize()
	{
		base.Initialize();
					
		leftPetButton = UIHelper.SearchComponent<PetButton>(this.gameObject, "LeftPetButton");
		rightPetButton = UIHelper.SearchComponent<PetButton>(this.gameObject, "RightPetButton");
		// FindObjectOfType searches the whole loaded scene, not just this view's children; Refresh
		// and both binders use the result without a null check, so one instance must exist.
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		backgroundPanel = UIHelper.SearchChildGameObject(this.gameObject, "BackgroundPanel");
	}
	
	public override void ViewWillAppear()
	{
		base.ViewWillAppear();
		
		// Refreshing on every appearance makes the stats reflect game data that changed while the
		// view was hidden.
		Refresh();
	}
	
	private void Refresh()
	{
		UIHelper.BindDataItems(transform, new Action<GameObject, string>(BindDataText), new Action<GameObject, string>(BindDataImage));
		
		UIChangeHelper.SettingPetButton(leftPetButton, gameData.FirstEquippedPet(), itemDataContainer.petData, false);
		UIChangeHelper.SettingPetButton(rightPetButton, gameData.SecondEquippedPet(), itemDataContainer.petData, false);
		
		// This runs after SettingPetButton so the lock sprite replaces whatever that call set on
		// the right button when no second slot is owned.
		if (!gameData.HasSecondPetSlot()) {
			rightPetButton.SetImageSpriteByName("pet_buy_lock");
		}
	}
	
	/// <summary>
	/// Maps a binding key to display text. Text starts empty, and an unmatched key, or a branch
	/// that sets nothing, leaves the mesh exactly as it was.
	/// </summary>
	private void BindDataText(GameObject target, string key)
	{
		string text = string.Empty;
		tk2dTextMesh textMesh = target.GetComponent<tk2dTextMesh>();
		
		// Stat keys fall back to "0" when there is no game data or play record.
		bool hasRecord = gameData != null && gameData.PlayRecord != null;
		
		if (key == "BestGold") {
			if (hasRecord) {
				text = gameData.PlayRecord.BestGoldCollect.ToString();
			} else {
				text = "0";
			}
		} else if (key == "Distance") {
			if (hasRecord) {
				text = gameData.PlayRecord.BestMeterScore.ToString();
			} else {
				text = "0";
			}
		} else if (key == "KillScore") {
			if (hasRecord) {
				text = gameData.PlayRecord.BestKillScore.ToString();
			} else {
				text = "0";
			}
		} else if (key == "TotalScore") {
			if (hasRecord) {
				text = gameData.GetHighScore().ToString();
			} else {
				text = "0";
			}
		} else if (key == "KillCount") {
			if (hasRecord) {
				text = gameData.PlayRecord.TotalKillCount.ToString();
			} else {
				text = "0";
			}
		} else if (key == "PlayCount") {
			int playCount = 0;
			
			if (hasRecord) {
				playCount = gameData.PlayRecord.TotalPlayCount;
			}	
			
			// Only counts above 1 take the plural, so 0 plays shows "0 GAME".
			if (playCount > 1) {
				text = playCount + " GAMES";
			} else {
				text = playCount + " GAME";
			}
		} else if (key == "PlayTime") {
			// The value is truncated to whole minutes and split into hours. For example, 3725
			// seconds gives 62 minutes, then 1 hour and 2 minutes, shown as "1H 2M". Anything
			// under 60 seconds shows "0M".
			int hour = 0;
			int min = 0;
			int sec = 0;
			
			if (hasRecord) {
				sec = gameData.PlayRecord.TotalPlaySeconds;
			}
			
			if (sec > 0) {
				min = sec / 60;
			}
			
			if (min > 0) {
				hour = min/60;
				if (hour > 0) {
					min -= (hour * 60);
				}
			}
			
			if (hour > 0 ) {
				text = string.Format("{0}H {1}M", hour, min) ;
			} else {
				text = string.Format("{0}M", min);
			}
		} else if (key == "TotalGold") {
			if (hasRecord) {
				text = gameData.PlayRecord.TotalGoldCollect.ToString();
			} else {
				text = "0";
			}
		} else if (key == "CharacterName") {
			string localNameID = "UI_LABEL_ALICE";
			
			// The default id is kept only when gameData is null, because && then skips the lookup.
			// Otherwise the out parameter overwrites it, and a failed lookup returns before the
			// mesh is touched.
			if (gameData != null && !itemDataContainer.TryGetItemLocalNameID(gameData.CurrentCharacterType, out localNameID))
			{
				return;	
			}
			
			text = LocalStrings.GetText(localNameID);
		}
		else if (key == "WeaponLevel") 
		{
			if (gameData != null)
			{
				text = itemDataContainer.GetWeaponLevelString(gameData.GetCurrentCharacterWeaponLevel());	
			}
		}
		else if (key == "Rose") 
		{
			text = gameData.GetMoneyString();
		}
		else if (key == "Gold") 
		{
			text = gameData.GetGoldString();
		}
		else if (key == "UserId") 
		{
			text = welrelioServer.GetUserId();
		}
		
		// Commit rebuilds the tk2d text mesh, so it is only needed when the text was actually
		// assigned.
		if (text != string.Empty) {
			textMesh.text = text;
			textMesh.Commit();
		}
	}
	
	/// <summary>
	/// The character sprite name is "profile_" followed by the item name, or "profile_alice" when
	/// there is no game data. A failed lookup returns and leaves the sprite unchanged.
	/// </summary>
	private void BindDataImage(GameObject target, string key)
	{
		if (key == "Character")
		{
			string spriteName = "profile_alice";
			tk2dSprite sprite = target.GetComponent<tk2dSprite>();
			
			if (gameData != null)
			{
				if (!itemDataContainer.TryGetItemName(gameData.CurrentCharacterType, out spriteName))
				{
					return;	
				}
				
				spriteName = string.Format("profile_{0}", spriteName);
			}
			
			sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
		}
		else if (key == "WeaponImage")
		{			
			tk2dSprite spriteUI = target.GetComponent<tk2dSprite>();

			// The weapon sprite is chosen from the current character type and its weapon level.
			UIChangeHelper.ChangeWeaponSprite(
				itemDataContainer.GetWeaponName(gameData.CurrentCharacterType, gameData.GetCurrentCharacterWeaponLevel()),
				spriteUI,
				100f,
				100f
			);
		}
	}
	
	/// <summary>
	/// Returns silently on a null pet, a prefab that fails to create, or a prefab without the popup
	/// component. The pet is set before the popup is reparented under the background panel.
	/// </summary>
	public void ShowPetInfomationPopup(AliceGamePet pet)
	{
		if (pet == null) {
			return;	
		}
		
		GameObject go = CreatePrefab("PetInfomationPopup", 0f, 0f, -10f, 640f, 960f, false);
        if (go == null) {
			return;	
		}
         
        PetInfomationPopup petPopup = go.GetComponent<PetInfomationPopup>();
        if (petPopup == null) {
			return;	
		}
        
        petPopup.SetSelectedPet(pet);
		petPopup.transform.parent = backgroundPanel.transform;
	}
	
	public void LeftPetButtonClicked() 
	{
		// The button is checked before its Pet is read, since Initialize may not have found it.
		if (leftPetButton == null) {
			return;	
		}
		
		ShowPetInfomationPopup(leftPetButton.Pet);
	}
	
	
	public void RightPetButtonClicked() 
	{
		if (rightPetButton == null) {
			return;	
		}
		
		ShowPetInfomationPopup(rightPetButton.Pet);
	}
	
	
	public void OKButtonClicked()
	{
		ShowViewController("RankingViewController", true);
	}
}
