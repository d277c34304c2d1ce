/*
 * Item effect that turns double attack on for the current character when it starts and off when it
 * stops.
 */
using UnityEngine;

public class UsedDoubleAttack : UsedItem {
	
	private InGameManager inGameMgr;
	
	public UsedDoubleAttack(ItemDescriptionInfo itemInfo) : base(itemInfo) {
		inGameMgr = (InGameManager)UnityEngine.Object.FindObjectOfType(typeof(InGameManager));
		
	}
	
	public override void StartAffect() {
		base.StartAffect();
		
		// Set after base.StartAffect: the effect lasts ten seconds and is marked reusable.
		this.TimeToAffect 	= 10f;	
		this.Reusable 		= true;		
		
		Character character = inGameMgr.playerController.GetCurrentCharacterScript();
		if (character != null) {
			character.EnableDoubleAttack(true);
		}
	}
	
	public override void StopAffect() {
		base.StopAffect();
		Character character = inGameMgr.playerController.GetCurrentCharacterScript();
		
		// If there is no current character, nothing changes.
		if (character != null) {
			character.EnableDoubleAttack(false);
		}
	}
	
	public override void Update () {
		base.Update();
	}
}
