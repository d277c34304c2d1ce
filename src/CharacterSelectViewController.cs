/*
 * Character select screen for Alice and the Hatter: it binds levels, weapon sprites, currency and
 * selection markers from gameData to tagged child objects. Button taps switch the current
 * character, buy the Hatter or move on to the ranking screen. Changes go to the server through
 * SyncToServer or BuyToServer, and the result callbacks decide whether to navigate, rebind or
 * alert.
 */
using UnityEngine;

public class CharacterSelectViewController : UIViewController
{
    bool UsingHatter {
        get { return gameData.CurrentCharacterType == AliceGameItemType.HatCharacter; } 
    }
    
    bool HasHatter {
        get {
            // Returns false when gameData is null, so the Hatter is treated as not owned.
            if (gameData == null) return false;
            return gameData.HasItem(AliceGameItemType.HatCharacter);
        }
    }
    
    string AliceLevel {
        // Formats the level to at least two digits: 3 becomes "03" and 12 stays "12"; the same
        // string feeds the label and the missile sprite name.
        get { return string.Format("{0:00}", gameData.GetItemCountOrValue(AliceGameItemType.AliceCharacter)); }
    }
    
    string HatterLevel {
        get { return string.Format("{0:00}", gameData.GetItemCountOrValue(AliceGameItemType.HatCharacter)); }
    }
    
    public override void ViewWillAppear ()
    {
        base.ViewWillAppear ();
        
        Refresh();
    }
    
    void Refresh()
    {
        // Binding happens only when logged in to the server; otherwise the tagged children keep
        // their previous contents.
        if (welrelioServer.Logined()) {
            UIHelper.BindDataItems(
        	    transform,
        	    BindDataText,
        	    BindDataImage);
        }
    }
    
    public override void NeedToRefresh(string hint)
    {
        base.NeedToRefresh(hint);
        
        // The "rose" hint rebinds just the Gold and Rose labels, found by their tagged child
        // names, instead of the whole screen.
        if (hint == "rose") {
            BindDataText (UIHelper.SearchChildGameObject (gameObject, "[DataText]Gold"), "Gold");
            BindDataText (UIHelper.SearchChildGameObject (gameObject, "[DataText]Rose"), "Rose");
		}
    }
    
    void BindDataText(GameObject target, string key)
    {
        string dataValue = string.Empty;
        tk2dTextMesh text = target.GetComponent<tk2dTextMesh>();

        if (key == "AliceLevel")
        {
            dataValue = "Lv. " + AliceLevel;
        }
        else if (key == "HatterLevel")
        {
            // For an unowned Hatter the value stays empty, so the label is left unchanged.
            if (HasHatter) {
                dataValue = "Lv. " + HatterLevel;
            }
        }
        else if (key == "Rose")
        {
            dataValue = gameData.GetMoneyString();
        }
        else if (key == "Gold")
        {
            dataValue = gameData.GetGoldString();
        }
        
        if (dataValue != string.Empty)
        {
            text.text = dataValue;
            text.Commit();
        }
    }
    
    void BindDataImage(GameObject target, string key)
    {
        if (key == "AliceWeapon") {
            tk2dSprite sprite = target.GetComponent<tk2dSprite>();
            // Alice level 3 selects the sprite "missile_alice_03".
            string spriteName = string.Format("missile_alice_{0}", AliceLevel);
            sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
        }
        
        else if (key == "HatterWeapon") {
            if (HasHatter) {
                tk2dSprite sprite = target.GetComponent<tk2dSprite>();
                string spriteName = string.Format("missile_hatter_{0}", HatterLevel);
                sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
            }
        }
        
        else if (key == "UseHatter") {
            // UseHatter and UseAlice are opposite markers driven by the current character type.
            target.SetActive(UsingHatter);
        }
        
        else if (key == "UseAlice") {
            target.SetActive(!UsingHatter);
        }
        
        else if (key == "BuyHatter") {
            target.SetActive(!HasHatter);
        }
        else if (key == "HatterBackground")
        {
            tk2dSprite sprite = target.GetComponent<tk2dSprite>();
            string spriteName = HasHatter ? "popup_wide" : "popup_wide_gray";
            sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
        }
    }
    
    public void AliceButtonClicked()
    {
        // Tapping Alice while the Hatter is active switches characters; tapping it while Alice is
        // already active goes straight to ranking.
        if (UsingHatter)
        {
            SelectChacracter(AliceGameItemType.AliceCharacter);
        }
        else
        {
            GoToRanking();
        }
    }
    
    public void HatterButtonClicked()
    {
        // There are three cases: if the Hatter is not owned, the purchase popup opens and its Yes
        // button buys him; if owned but inactive, the screen switches to him; if already active,
        // it goes to ranking.
        if (!HasHatter) {
            var prefab = CreatePrefab("BuyHatterPopup", 0, 0, -10f);
            prefab.GetComponent<SimpleClosePopup>().YesButtonHandler = () => { BuyCharacter(AliceGameItemType.HatCharacter); };
            return;
        }
        else if (!UsingHatter) {
            SelectChacracter(AliceGameItemType.HatCharacter);
        }
        else {
            GoToRanking();
        }
    }
    
    void SelectChacracter(AliceGameItemType characterType) {
        // Switching to an unowned character is ignored without feedback.
        if (!gameData.HasItem(characterType)) {
            return;
        }
        
        var updateGamePlayData = gameData.ChangeCharacter(characterType);        
        SyncToServer(updateGamePlayData, (bool result)=>{
            if (result) {
                GoToRanking();
            }
            else {
	            ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
			}
        });
    }
    
    void BuyCharacter(AliceGameItemType characterType) {
        // return if not enough.
        var price = 40; // default hatter price
        // Short of money, the rose confirmation is shown and nothing is sent.
        if (!gameData.HasMoney(price)) {
            ShowRoseConfirm();
            return;
        }

        var response = gameData.BuyCharacter(characterType, price);
        BuyToServer(response, (bool result) =>
        {
            if (result)
            {
                // Rebinding after a successful buy shows the Hatter's level and weapon and hides
                // the buy marker.
                Refresh();
                ShowLocalizedMessageBox("POPUP_BUY_COMPLATE");
            }
            else
            {
                ShowLocalizedMessageBox("ALERT_NETWORK_FAILED");
            }
        });
    }
    
    public void GoToRanking()
    {
        ShowViewController("RankingViewController", true);
    }
    
}
