/*
 * Two sprite collection kinds, numbered 0 for UI and 1 for weapon.
 */
using UnityEngine;
	
public enum SpriteCollectionDataType
{
    CollectionUI,
    CollectionWeapon,
}
