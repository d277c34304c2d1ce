/*
 * A scene component with lookups for tk2d sprite collection data, keyed either by a
 * SpriteCollectionDataType value or by a collection name.
 */
using UnityEngine;

public class CollectionDataContainer : MonoBehaviour {
	public CollectionDataContainer() {
	}
	void Start () {
	}
	public tk2dSpriteCollectionData GetCollectionDataByType(SpriteCollectionDataType collectionType) {
		return null;
	}
	 
	public tk2dSpriteCollectionData GetCollectionDataByName(string collectionName) {
		return null;
	}
}
