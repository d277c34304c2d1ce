/*
 * Spawns gold pickups from monsters and takes them back when they are done, using a fixed table of
 * six gold kinds keyed by index. Initialize must run first: it creates the component manager,
 * loads the prefab, finds the Anchor object, builds the table and preloads seven instances.
 * DropGold takes an instance, initializes it with the table entry and the monster's stolen flag,
 * and places it above the monster. DestroyGold hands the instance back to the component manager.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One gold kind: its table key, the amount paid on pickup before multipliers, and the sprite clip
/// name that DroppedGold plays.
/// </summary>
public class GoldDropInfo {
	public int index;		
	
	public float fAmount;
	
	public string name;
}

public class GoldDropper {	
	
	private Dictionary<int, GoldDropInfo> goldDropInfoList;
	private ComponentManager goldComponent;
	private GameObject goldPref;
	private GameObject td2dCameraAnchor;

	public void Initialize() {		
		goldComponent = new ComponentManager();
		goldPref = (GameObject)Resources.Load("GamePrefabs/DroppedGoldPref");
		td2dCameraAnchor = GameObject.Find("Anchor");

		InitializeGoldInfo();
		
		goldComponent.PreloadComponent(goldPref.GetComponent <DroppedGold>(), 7);
	}
	
	public void DropGold(Monster monster, int goldIndex) {
		if (monster == null) {
			return;
		}
		
		DroppedGold newDroppedGold = (DroppedGold)goldComponent.InstantiateComponent(goldPref.GetComponent <DroppedGold>());
		// Initialization must come first because it zeroes the position and clears
		// IsPowerfulMagnetic, which the lines below then set. An index missing from the table
		// passes null here.
		newDroppedGold.InitializeForReuse(GetGoldDropInfoByIndex(goldIndex),monster.WasStolen);
		newDroppedGold.transform.parent = td2dCameraAnchor.transform;

		Vector3 goldDropPos = monster.transform.localPosition;
		// The pickup spawns 80 units above the monster's local position.
		goldDropPos.y += 80;
		newDroppedGold.transform.localPosition = goldDropPos;
		
		if(monster.WasStolen == true)
			newDroppedGold.IsPowerfulMagnetic = true;
	}
 
	public void DestroyGold(DroppedGold goldObject) {
		goldComponent.ReleaseComponent(goldObject);
	}
	
	public void UpdateWaveStage(float wave) {
	}
	
	public float GetDefaultGoldAmountByIndex(int index) {
		GoldDropInfo info = null;
		float value = 0f;
		// An unknown index yields 0.
		if (goldDropInfoList.TryGetValue(index, out info) == true) {
			value = info.fAmount;
		}
		return value;		
	}
	
	public GoldDropInfo GetGoldDropInfoByIndex(int index) {
		GoldDropInfo info = null;
		// An unknown index yields null.
		goldDropInfoList.TryGetValue(index, out info);		
		return info;
	}
	
	public int GetGoldInfoCount() {
		return goldDropInfoList.Count;
	}
	
	private void InitializeGoldInfo() {	
		// Six kinds paying 1, 10, 20, 30, 40 and 50. Dictionary.Add throws if two of the enum
		// values cast to the same integer.
		goldDropInfoList = new Dictionary<int, GoldDropInfo>();
		
		GoldDropInfo newInfo = new GoldDropInfo();
		newInfo.index = (int)GoldAndItemDropIndex.Gold1;
		newInfo.fAmount = 1f;
		newInfo.name = "Gold1";
		goldDropInfoList.Add(newInfo.index, newInfo);
	
		GoldDropInfo newInfo2 = new GoldDropInfo();
		newInfo2.index = (int)GoldAndItemDropIndex.Gold2;
		newInfo2.fAmount = 10f;
		newInfo2.name = "Gold2";
		goldDropInfoList.Add(newInfo2.index, newInfo2);

		GoldDropInfo newInfo3 = new GoldDropInfo();
		newInfo3.index = (int)GoldAndItemDropIndex.Gold3;
		newInfo3.fAmount = 20f;
		newInfo3.name = "Gold3";
		goldDropInfoList.Add(newInfo3.index, newInfo3);

		GoldDropInfo newInfo4 = new GoldDropInfo();
		newInfo4.index = (int)GoldAndItemDropIndex.Gold4;
		newInfo4.fAmount = 30f;
		newInfo4.name = "Gold4";
		goldDropInfoList.Add(newInfo4.index, newInfo4);

		GoldDropInfo newInfo5 = new GoldDropInfo();
		newInfo5.index = (int)GoldAndItemDropIndex.Gold5;
		newInfo5.fAmount = 40f;
		newInfo5.name = "Gold5";
		goldDropInfoList.Add(newInfo5.index, newInfo5);

		GoldDropInfo newInfo6 = new GoldDropInfo();
		newInfo6.index = (int)GoldAndItemDropIndex.Gold6;
		newInfo6.fAmount = 50f;
		newInfo6.name = "Gold6";
		goldDropInfoList.Add(newInfo6.index, newInfo6);		
	}
}
