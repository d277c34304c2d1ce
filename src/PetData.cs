/*
 * Plain data class built entirely by its constructor. It holds a grade probability table with
 * Normal 70, Rare 27 and Unique 3, records for each pet species, firing type and skill, a bonus
 * damage range per grade, and the lists of species and skills currently offered. A species maps to
 * one of three firing types through a switch. That type's record then supplies damage, bullet
 * name, bullet speed and firing interval. Lookups return null, 0 or MaxOrNone when the key is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetData
{
    // (해시버전) 
    ProbaTable                          normalDiceGradeProba = null;
    /// <summary>
    /// Keyed by firing type, with exactly three entries: QuickFire, Magnet and Explosion.
    /// GetPetTypeBySpecies produces these keys.
    /// </summary>
    Dictionary<AliceGamePetType, PetTypeData> petTypeDataList = null;
    /// <summary>
    /// Holds all eight skills. MorePower and MoreRingScore are registered here but not in
    /// activatedPetSkillList, so GetPetSkillTypeByIndex never returns them.
    /// </summary>
    Dictionary<AliceGamePetSkillType, PetSkillData> petSkillDataList = null;
    Dictionary<AliceGamePetGrade, NumberMinMax> addDamageRangeList = null;                  // 어느정도 계급이 나오면(티어에 따라), 어느 정도 데미지 범위가 붙을지(최소 최대)
    Dictionary<AliceGamePetSpecies, PetSpeciesData> petSpeciesDataList = null;              // 모든 펫의 종류와 그 종류에 속하는 기본 데이터


    // (리스트 버전) 활성화된 펫의 개체들, 활성화된 스킬의 개체들
    List<AliceGamePetSpecies>                activatedPetList = null;
    /// <summary>
    /// List order defines the index used by GetPetSkillTypeByIndex. Index 0 is MoreCritical and
    /// index 5 is MoreScore.
    /// </summary>
    List<AliceGamePetSkillType>              activatedPetSkillList = null;

    // 자석 (획득 반경)
    float                       rareAddMagneticRange;                   // 레어(고급) 계급의 펫이 왔을 때, 추가되는 자력 범위
    float                       uniqueAddMagneticRange;                 // 유니크(희귀) 계급의 펫이 왔을 때, 추가되는 자력 범위
    float                       defaultMagneticRange;                   // (펫)기본 자력                
    /// <summary>
    /// Purchase price of a pet, returned by GetPetPrice.
    /// </summary>
    int                         petPrice;
    /// <summary>
    /// Resale value of a pet: 350, one tenth of the purchase price.
    /// </summary>
    int                         petSellPrice;

    public PetData()
    {
        // The weights sum to 100. Each is registered under its grade's integer value, which lets
        // GetPetGradeByProbaility cast the winning index straight back to a grade.
        normalDiceGradeProba = new ProbaTable(1.0f);
        normalDiceGradeProba.AddProbaInTable((int)AliceGamePetGrade.Normal, 70.0f);   
        normalDiceGradeProba.AddProbaInTable((int)AliceGamePetGrade.Rare, 27.0f);
        normalDiceGradeProba.AddProbaInTable((int)AliceGamePetGrade.Unique, 3.0f);

        InitializePetSpeciesData();
        InitializePetTypeData();
        InitialzePetSkillData();

        InitialzeAddDamageRange();
        InitialzeActivatedPet();
        InitialzeActivatedPetSkill();

        rareAddMagneticRange = 15.0f;
        uniqueAddMagneticRange = 30.0f;
        defaultMagneticRange = 250.0f;
        petPrice = 3500;

        petSellPrice = 350;
    }

    private void InitializePetSpeciesData()
    {
        petSpeciesDataList = new Dictionary<AliceGamePetSpecies, PetSpeciesData>();
        PetSpeciesData petSpeciesData = null;

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Cat;
        petSpeciesData.speciesName = "cat";
        petSpeciesData.localNameID = "UI_LABEL_PET_CAT";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.DodoBird;
        petSpeciesData.speciesName = "dodobird";
        petSpeciesData.localNameID = "UI_LABEL_PET_DODO";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Pigeon;
        petSpeciesData.speciesName = "dove";
        petSpeciesData.localNameID = "UI_LABEL_PET_DOVE";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Squirrels;
        // Squirrels, Parrot and Mouse set no localNameID, so GetPetLocalNameID returns
        // PetSpeciesData's default for them.
        petSpeciesData.speciesName = "squirrels";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Pig;
        petSpeciesData.speciesName = "pig";
        petSpeciesData.localNameID = "UI_LABEL_PET_PIG";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Frog;
        petSpeciesData.speciesName = "frog";
        petSpeciesData.localNameID = "UI_LABEL_PET_FROG";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Parrot;
        petSpeciesData.speciesName = "parrot";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Mouse;
        petSpeciesData.speciesName = "mouse";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);

        petSpeciesData = new PetSpeciesData();
        petSpeciesData.speciesType = AliceGamePetSpecies.Duck;
        petSpeciesData.speciesName = "duck";
        petSpeciesData.localNameID = "UI_LABEL_PET_DUCK";
        petSpeciesDataList.Add(petSpeciesData.speciesType, petSpeciesData);
    }    

    private void InitializePetTypeData()
    {
		petTypeDataList = new Dictionary<AliceGamePetType, PetTypeData>();
        PetTypeData petTypeData = null;
        
        petTypeData = new PetTypeData();
        petTypeData.petType = AliceGamePetType.QuickFire;
        // Every grade gets the same damage within each type. Within this class, grade only makes a
        // difference through addDamageRangeList and GetMagneticRange.
        petTypeData.damageList.Add(AliceGamePetGrade.Normal, 40.0f);
        petTypeData.damageList.Add(AliceGamePetGrade.Rare, 40.0f);
        petTypeData.damageList.Add(AliceGamePetGrade.Unique, 40.0f);
        // Sustained damage per second: QuickFire 40 / 0.2 = 200, Magnet 15 / 1 = 15, Explosion 250
        // / 2.5 = 100.
        petTypeData.fBulletPixelSpeed = 1600.0f;
        petTypeData.fBulletTimePerShoot = 0.2f;
        petTypeData.bulletName = "pet_quickfire_bullet";
        petTypeData.typeName = "quickfire";
        petTypeData.localDescriptionID = "UI_LABEL_PET_SPEED_INFO"; 
        petTypeDataList.Add(petTypeData.petType, petTypeData);

        petTypeData = new PetTypeData();
        petTypeData.petType = AliceGamePetType.Magnet;
        petTypeData.damageList.Add(AliceGamePetGrade.Normal, 15.0f);
        petTypeData.damageList.Add(AliceGamePetGrade.Rare, 15.0f);
        petTypeData.damageList.Add(AliceGamePetGrade.Unique, 15.0f);
        petTypeData.fBulletPixelSpeed = 960.0f;
        petTypeData.fBulletTimePerShoot = 1f;
        petTypeData.bulletName = "pet_magnet_bullet";
        petTypeData.typeName = "magnet";
        petTypeData.localDescriptionID = "UI_LABEL_PET_MAGNET_INFO"; 
        petTypeDataList.Add(petTypeData.petType, petTypeData);
        
        petTypeData = new PetTypeData();
        petTypeData.petType = AliceGamePetType.Explosion;
        petTypeData.damageList.Add(AliceGamePetGrade.Normal, 250.0f);
        petTypeData.damageList.Add(AliceGamePetGrade.Rare, 250.0f);
        petTypeData.damageList.Add(AliceGamePetGrade.Unique, 250.0f);
        petTypeData.fBulletPixelSpeed = 480.0f;
        petTypeData.fBulletTimePerShoot = 2.5f;
        petTypeData.bulletName = "pet_explosion_bullet";
        petTypeData.typeName = "explosion";
        petTypeData.localDescriptionID = "UI_LABEL_PET_BOMB_INFO"; 
        petTypeDataList.Add(petTypeData.petType, petTypeData);
    }

    private void InitialzePetSkillData()
    {
        petSkillDataList = new Dictionary<AliceGamePetSkillType, PetSkillData>();
        PetSkillData petSkillData = null;
        
        petSkillData = new PetSkillData();
        // MorePower sets no skillRange and no localDescriptionID. GetSkillValueRange therefore
        // returns whatever range object PetSkillData starts with.
        petSkillData.skillName = "morepower";
        petSkillDataList.Add(AliceGamePetSkillType.MorePower, petSkillData);
        
        petSkillData = new PetSkillData();
        petSkillData.skillRange.maxNumber = 15.0f;
        petSkillData.skillRange.minNumber = 5.0f;
        petSkillData.skillName = "moregold";
        petSkillData.localDescriptionID = "UI_LABEL_PET_ABILITY_GOLD_BONUS";
        petSkillDataList.Add(AliceGamePetSkillType.MoreGold, petSkillData);
        
        petSkillData = new PetSkillData();
        petSkillData.skillRange.maxNumber = 15.0f;
        petSkillData.skillRange.minNumber = 5.0f;
        petSkillData.skillName = "morering";
        petSkillData.localDescriptionID = "UI_LABEL_PET_ABILITY_RING_DROP";
        petSkillDataList.Add(AliceGamePetSkillType.MoreRing, petSkillData);
        
        petSkillData = new PetSkillData();
        petSkillData.skillRange.maxNumber = 15.0f;
        petSkillData.skillRange.minNumber = 5.0f;
        petSkillData.skillName = "moreitem";
        petSkillData.localDescriptionID = "UI_LABEL_PET_ABILITY_ITEM_DROP";
        petSkillDataList.Add(AliceGamePetSkillType.MoreItem, petSkillData);
        
        petSkillData = new PetSkillData();
        petSkillData.skillRange.maxNumber = 15.0f;
        petSkillData.skillRange.minNumber = 5.0f;
        petSkillData.skillName = "morecritical";
        petSkillData.localDescriptionID = "UI_LABEL_PET_ABILITY_CRITICAL";
        petSkillDataList.Add(AliceGamePetSkillType.MoreCritical, petSkillData);
        
        petSkillData = new PetSkillData();
        petSkillData.skillRange.maxNumber = 15.0f;
        petSkillData.skillRange.minNumber = 5.0f;
        petSkillData.skillName = "luckyshot";
        petSkillData.localDescriptionID = "UI_LABEL_PET_ABILITY_LUCKYSHOT";
        petSkillDataList.Add(AliceGamePetSkillType.MoreLuckyShot, petSkillData);
        
        petSkillData = new PetSkillData();
        petSkillData.skillRange.maxNumber = 15.0f;
        petSkillData.skillRange.minNumber = 5.0f;
        petSkillData.skillName = "morescore";
        petSkillData.localDescriptionID = "UI_LABEL_PET_ABILITY_SCORE";
        petSkillDataList.Add(AliceGamePetSkillType.MoreScore, petSkillData);
        
        petSkillData = new PetSkillData();
        // MoreRingScore uses a 1 to 3 range instead of the 5 to 15 range shared by the other
        // skills that set one.
        petSkillData.skillRange.maxNumber = 3.0f;
        petSkillData.skillRange.minNumber = 1.0f;
        petSkillData.skillName = "moreringsocre";
        petSkillDataList.Add(AliceGamePetSkillType.MoreRingScore, petSkillData);
    }

    private void InitialzeAddDamageRange()
    {
        addDamageRangeList = new Dictionary<AliceGamePetGrade, NumberMinMax>();
        NumberMinMax rangeData = null;

        // The grade ranges overlap. Normal runs 1 to 10, Rare 9 to 25 and Unique 24 to 40, so
        // values 9, 10, 24 and 25 fall in two grades.
        rangeData = new NumberMinMax();
        rangeData.maxNumber = 10.0f;
        rangeData.minNumber = 1.0f;
        addDamageRangeList.Add(AliceGamePetGrade.Normal, rangeData);

        rangeData = new NumberMinMax();
        rangeData.maxNumber = 25.0f;
        rangeData.minNumber = 9.0f;
        addDamageRangeList.Add(AliceGamePetGrade.Rare, rangeData);

        rangeData = new NumberMinMax();
        rangeData.maxNumber = 40.0f;
        rangeData.minNumber = 24.0f;
        addDamageRangeList.Add(AliceGamePetGrade.Unique, rangeData);
    }

    private void InitialzeActivatedPet()
    {
        activatedPetList = new List<AliceGamePetSpecies>();
        // Five of the nine species are offered. Cat, DodoBird and Pigeon fire QuickFire, Pig fires
        // Magnet, and Duck fires Explosion, so each firing type has at least one active species.
        activatedPetList.Add(AliceGamePetSpecies.Cat);
        activatedPetList.Add(AliceGamePetSpecies.DodoBird);
        activatedPetList.Add(AliceGamePetSpecies.Duck);
        activatedPetList.Add(AliceGamePetSpecies.Pig);
        activatedPetList.Add(AliceGamePetSpecies.Pigeon);
    }

    private void InitialzeActivatedPetSkill()
    {
        activatedPetSkillList = new List<AliceGamePetSkillType>();

        activatedPetSkillList.Add(AliceGamePetSkillType.MoreCritical);
        activatedPetSkillList.Add(AliceGamePetSkillType.MoreGold);
        activatedPetSkillList.Add(AliceGamePetSkillType.MoreItem);
        activatedPetSkillList.Add(AliceGamePetSkillType.MoreLuckyShot);
        activatedPetSkillList.Add(AliceGamePetSkillType.MoreRing);
        activatedPetSkillList.Add(AliceGamePetSkillType.MoreScore);
    }

	/// <summary>
	/// Relies on the weights registered in the constructor. A roll yields Normal about 70% of the
	/// time, Rare 27% and Unique 3%.
	/// </summary>
	public AliceGamePetGrade GetPetGradeByProbaility()
	{
		return (AliceGamePetGrade)normalDiceGradeProba.GetWinningIndex();
	}

    public int GetActivatedPetCount()
    {
        return activatedPetList.Count;
    }

    public int GetActivatedPetSkillCount()
    {
        return activatedPetSkillList.Count;
    }

    /// <summary>
    /// Only the upper bound is checked. An index of 6 or more returns MaxOrNone, while a negative
    /// index reaches the List indexer, which throws ArgumentOutOfRangeException.
    /// </summary>
    public AliceGamePetSkillType GetPetSkillTypeByIndex(int index)
    {
        if( index >= activatedPetSkillList.Count )
        {
            return AliceGamePetSkillType.MaxOrNone;
        }

        return activatedPetSkillList[index];
    }

    /// <summary>
    /// An index of 5 or more returns MaxOrNone. A negative index reaches the List indexer and
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public AliceGamePetSpecies GetPetSpeciesByIndex(int index)
    {
        if( index >= activatedPetList.Count )
        {
            return AliceGamePetSpecies.MaxOrNone;
        }

        return activatedPetList[index];
    }
        
    /// <summary>
    /// NumberMinMax is a reference type, so the stored range object itself is returned. A grade
    /// without an entry returns null.
    /// </summary>
    public NumberMinMax   GetAddDamageRange(AliceGamePetGrade gradeType)
    {
        NumberMinMax rangeData = null;
        addDamageRangeList.TryGetValue(gradeType, out rangeData);
        return rangeData;
    }    

    /// <summary>
    /// Returns the stored range object itself, or null for a skill that is not registered.
    /// </summary>
    public NumberMinMax GetSkillValueRange(AliceGamePetSkillType skillType)
    {
        PetSkillData petSkillData = null;
        if( petSkillDataList.TryGetValue(skillType, out petSkillData) )
        {
            return petSkillData.skillRange;    
        }

        return null;
    }

    public string GetSkillName(AliceGamePetSkillType skillType)
    {
        PetSkillData petSkillData = null;
        if( petSkillDataList.TryGetValue(skillType, out petSkillData) )
        {
            return petSkillData.skillName;    
        }

        return null;
    }

    /// <summary>
    /// Each firing type covers three species. For example, Frog maps to Magnet and Duck to
    /// Explosion. Any other value, including MaxOrNone, maps to MaxOrNone.
    /// </summary>
    public AliceGamePetType GetPetTypeBySpecies(AliceGamePetSpecies species)
    {
        AliceGamePetType petType;

        switch( species )
        {
        case AliceGamePetSpecies.Cat:
        case AliceGamePetSpecies.DodoBird:
        case AliceGamePetSpecies.Pigeon:
            petType = AliceGamePetType.QuickFire;
            break;
        case AliceGamePetSpecies.Squirrels:
        case AliceGamePetSpecies.Pig:
        case AliceGamePetSpecies.Frog:
            petType = AliceGamePetType.Magnet;
            break;
        case AliceGamePetSpecies.Parrot:
        case AliceGamePetSpecies.Mouse:
        case AliceGamePetSpecies.Duck:
            petType = AliceGamePetType.Explosion;
            break;
        default:
            petType = AliceGamePetType.MaxOrNone;
            break;
        }

        return petType;
    }

    /// <summary>
    /// Both lookups must succeed, or damage stays 0. For example, Explosion at Rare gives 250,
    /// while MaxOrNone or an unregistered grade gives 0.
    /// </summary>
    public float GetDefaultDamage(AliceGamePetType petType, AliceGamePetGrade grade)
    {
        float damage = 0.0f;

        PetTypeData petTypeData = null;
        if( petTypeDataList.TryGetValue(petType, out petTypeData) )
        {
            // When the grade is missing, TryGetValue writes 0 into damage, the default for float.
            petTypeData.damageList.TryGetValue(grade, out damage);
        }

        return damage;
    }

	/// <summary>
	/// An unknown type gives 0. A 0 interval would let Pet.Update fire whenever a positive frame
	/// time has elapsed.
	/// </summary>
	public float GetBulletTimePerShoot(AliceGamePetType petType)
	{
		float	fBulletTimePerShoot = 0.0f;

		PetTypeData petTypeData = null;
		if( petTypeDataList.TryGetValue(petType, out petTypeData) )
		{
			fBulletTimePerShoot = petTypeData.fBulletTimePerShoot;
		}
		
		return fBulletTimePerShoot;
	}

	public float GetBulletPixelSpeed(AliceGamePetType petType)
	{
		float	fBulletPixelSpeed = 0.0f;
		
		PetTypeData petTypeData = null;
		if( petTypeDataList.TryGetValue(petType, out petTypeData) )
		{
			fBulletPixelSpeed = petTypeData.fBulletPixelSpeed;
		}
		
		return fBulletPixelSpeed;
	}

	/// <summary>
	/// Normal gives 250, Rare 250 + 15 = 265, and Unique 250 + 30 = 280. Any other grade gives 0.
	/// </summary>
	public float GetMagneticRange(AliceGamePetGrade grade)
	{
		if( grade == AliceGamePetGrade.Normal )
		{
			return defaultMagneticRange;
		}
		else if( grade == AliceGamePetGrade.Rare )
		{
			return defaultMagneticRange + rareAddMagneticRange;
		}
		else if( grade == AliceGamePetGrade.Unique )
		{
			return defaultMagneticRange + uniqueAddMagneticRange;
		}

		return 0.0f;
	}

    /// <summary>
    /// Returns null for an unregistered type such as MaxOrNone. The same applies to GetPetTypeName
    /// and GetPetLocalDescriptionID below.
    /// </summary>
    public string GetPetBulletName(AliceGamePetType petType)
    {
        PetTypeData petTypeData = null;
        if( petTypeDataList.TryGetValue(petType, out petTypeData) )
        {
            return petTypeData.bulletName;
        }

        return null;        
    }

    public string GetPetTypeName(AliceGamePetType petType)
    {
        PetTypeData petTypeData = null;
        if( petTypeDataList.TryGetValue(petType, out petTypeData) )
        {
            return petTypeData.typeName;
        }

        return null;            
    }

    /// <summary>
    /// Returns the lowercase species name, which differs from the enum name for Pigeon ("dove"). An
    /// unregistered species returns null.
    /// </summary>
    public string GetPetSpeciesName(AliceGamePetSpecies petSpecies)
    {
        PetSpeciesData petSpeciessData = null;
        if( petSpeciesDataList.TryGetValue(petSpecies, out petSpeciessData) )
        {
            return petSpeciessData.speciesName;
        }

        return null;            
    }

    public int GetPetPrice()
    {
        return petPrice;
    }

    public int GetPetSellPrice()
    {
        return petSellPrice;
    }

    /// <summary>
    /// Squirrels, Parrot and Mouse are registered without a localNameID, so they return
    /// PetSpeciesData's default rather than null.
    /// </summary>
    public string GetPetLocalNameID(AliceGamePetSpecies petSpecies)
    {
        PetSpeciesData petSpeciessData = null;
        if( petSpeciesDataList.TryGetValue(petSpecies, out petSpeciessData) )
        {
            return petSpeciessData.localNameID;
        }

        return null;            
    }

    public string GetPetLocalDescriptionID(AliceGamePetType petType)
    {
        PetTypeData petTypeData = null;
        if( petTypeDataList.TryGetValue(petType, out petTypeData) )
        {
            return petTypeData.localDescriptionID;
        }

        return null;            
    }

    /// <summary>
    /// MorePower and MoreRingScore set no description, so they return PetSkillData's default. An
    /// unregistered skill returns null.
    /// </summary>
    public string GetPetSkillLoaclDescriptionID(AliceGamePetSkillType petSkillType)
    {
        PetSkillData petSkillData = null;
        if( petSkillDataList.TryGetValue(petSkillType, out petSkillData) )
        {
            return petSkillData.localDescriptionID;
        }

        return null;            
    }
}
