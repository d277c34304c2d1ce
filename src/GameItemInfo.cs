/*
 * Data holders for item and pet definitions: an item's type, price and text IDs; a pet type's
 * damage per grade, bullet speed, fire interval and bullet name; a pet species' name IDs; and a
 * pet skill's value range as a min/max float pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemData
{
    public AliceGameItemType itemType;
    public int price = 0;
    public string name;
    public string localNameID;
    public string localDescriptionID;
}

public class PetTypeData
{
    public AliceGamePetType petType;
    public Dictionary<AliceGamePetGrade, float> damageList;
    public float fBulletPixelSpeed;
    public float fBulletTimePerShoot;
    public string bulletName;

    public string typeName;
    public string localDescriptionID;

    public PetTypeData()
    {
        // Starts empty, so a lookup for any grade fails until entries are added.
        damageList = new Dictionary<AliceGamePetGrade, float>();
        fBulletPixelSpeed = 0;
        fBulletTimePerShoot = 0;
    }



}

public class PetSpeciesData
{
    public AliceGamePetSpecies speciesType;

    public string speciesName;
    public string localNameID;

}

public class PetSkillData
{
    public NumberMinMax skillRange;

    public string skillName;


    public string localDescriptionID;

    public PetSkillData()
    {
        skillRange = new NumberMinMax();
    }


}

public class NumberMinMax
{
    public float maxNumber;
    public float minNumber;
}
