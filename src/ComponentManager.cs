/*
 * Pools Unity components by instance ID in two dictionaries. activatedList holds the instances
 * that have been handed out, and stanbyList holds deactivated ones ready for reuse.
 * InstantiateComponent reuses a standby instance when one exists and otherwise clones the prefab.
 * ReleaseComponent deactivates an instance and moves it to standby. Preloading sends each clone
 * through that release path, so preloaded clones start inactive. Clear destroys the game objects
 * in both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentManager {
	private Dictionary<int, Component> activatedList; //instance ID, Component
	private Dictionary<int, Component> stanbyList; //instance ID, Component
	
	public ComponentManager() {
		activatedList = new Dictionary<int, Component>();
		stanbyList = new Dictionary<int, Component>();
	}
	
	//count for preload
	public void PreloadComponent(Component prefab, int countForPreload) {
		// Preloaded clones are parented to the parent of the scene object named Anchor, and if no
		// such object is found, anchor.transform throws.
		GameObject anchor = GameObject.Find("Anchor");
		for(int i=0; i < countForPreload; i++) {
			Component newbie = (Component) Object.Instantiate(prefab);
			newbie.gameObject.transform.parent = anchor.transform.parent;
			activatedList.Add(newbie.GetInstanceID(), newbie);
			ReleaseComponent(newbie);
		}
		
	}
	
	//if already exist in stanblist, use it. else create new.
	public Component InstantiateComponent(Component prefab) {
		Component returnComponent;
		// A standby instance is returned whatever prefab is passed, so it may not be a clone of
		// that prefab.
		if(stanbyList.Count <= 0) {
			returnComponent = (Component) Object.Instantiate(prefab);
			activatedList.Add(returnComponent.GetInstanceID(), returnComponent);
		} else  {
			returnComponent = GetComponentFromPool();
		}
		return returnComponent;
	}
	
	public void ReleaseComponent (Component releaseComponent) {
		//search in activated list with component's instance ID. 
		//if exist, delete from list and  add to standby list.
		if(releaseComponent == null) {
			return;
		}
		if(!releaseComponent.gameObject.activeInHierarchy) { //if already inactive, don't release more!!
			return;
		}
		releaseComponent.gameObject.SetActive(false);
		activatedList.Remove(releaseComponent.GetInstanceID());
		stanbyList.Add(releaseComponent.GetInstanceID(), releaseComponent);
	}
	
	private Component GetComponentFromPool() {
		int instanceID = 0;
		Component returnComponent = null;
		// Takes the first entry the dictionary enumerates and stops, so any standby instance may
		// be chosen.
		foreach(KeyValuePair<int, Component> item in stanbyList) {
			instanceID = item.Key;
			returnComponent = item.Value;
			break;
		}
		if(returnComponent == null) {
			return null;
		}
		stanbyList.Remove(instanceID);
		activatedList.Add(instanceID, returnComponent);
		returnComponent.gameObject.SetActive(true);
		return returnComponent;
	}
	
	public void Clear() {
		Component destroyTarget = null;
		foreach(KeyValuePair<int, Component> item in stanbyList) {
			destroyTarget = item.Value;
			Object.DestroyObject(destroyTarget.gameObject);
		}
		stanbyList.Clear();
		
		foreach(KeyValuePair<int, Component> item in activatedList) {
			destroyTarget = item.Value;
			Object.DestroyObject(destroyTarget.gameObject);
		}
		activatedList.Clear();
	}
}
