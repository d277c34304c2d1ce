/*
 * Spawns and equips the player's two pets from server data. The constructor locates InGameManager
 * and ServerWrapper and loads one prefab per pet type. CreatePet, run by StartGame, first destroys
 * any old pets. For each side it then clones the prefab for the equipped type and configures its
 * animation, bullets and position below the current character. A magnet pet turns on the
 * character's magnetism, and each pet's skills are pushed into the monster and drop controllers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetController : Controller
{
    private InGameManager           inGameMgr   =   null;
    private Pet                     leftPet     =   null;
    private Pet                     rightPet    =   null;

    private ServerWrapper           serverData  =   null;

    private Dictionary<AliceGamePetType, GameObject>     petPrefabList   =   null;


    public PetController()
    {
        // Both lookups run in the constructor, so the controller must be built while the scene
        // already holds an InGameManager and a ServerWrapper.
        inGameMgr   =   (InGameManager)Object.FindObjectOfType(typeof(InGameManager));

        //    M[VFbgxŔÝčĐ˛˛
        serverData  =   (ServerWrapper)Object.FindObjectOfType(typeof(ServerWrapper));

        leftPet     =   null;
        rightPet    =   null;

        //    Ç ŰÚŤ Config
        petPrefabList   =   new Dictionary<AliceGamePetType, GameObject>();
        // These paths are loaded from a Resources folder. A pet type missing from this dictionary
        // makes MakePetByType return null, and that side then gets no pet.
        petPrefabList.Add(AliceGamePetType.QuickFire,  (GameObject)Resources.Load("GamePrefabs/PetQuickFire"));
        petPrefabList.Add(AliceGamePetType.Magnet,     (GameObject)Resources.Load("GamePrefabs/PetMagneticPref"));
        petPrefabList.Add(AliceGamePetType.Explosion,  (GameObject)Resources.Load("GamePrefabs/PetExplosionPref"));
    }

	public void Update () 
    {
	
	}

    public void StartGame()
    {
        //    ŰŮ§ ŰÚż Č.
        CreatePet();
    }

    public void EndGame()
    {

    }

    public void UpdateWaveStage(float fCurrnetWaveStage)
    {

    }

    /// <summary>
    /// Runs again on each StartGame. Calling DestroyPet first keeps a restart from leaving the
    /// previous pets alive beside the new ones.
    /// </summary>
    public void CreatePet()
    {
        //    ¸ŢĚ ŰÚ ó˛˛ ŔÚ=
        DestroyPet();

        // Pets are positioned relative to the character's transform, so the player controller must
        // already have a current character.
        Character   characterScript =inGameMgr.playerController.GetCurrentCharacterScript();
        // The left pet sits at (-120, -70) and the right pet at (120, -70) from the character: one
        // to each side and slightly below.
        float       offseetX        =120f;
        float       offseetY        = 70f;

        //    ˝Ŕ    Ú Č.
        leftPet    =   MakePetByType(serverData.GetEquippedPetType(PetEquippedSide.Left));
        if( leftPet != null )
        {
            //    ĚşËĚ°˙ Réť.
            leftPet.SettingPetAnimationSprite(serverData.GetPetAnimationName(PetEquippedSide.Left));

            //    Ěź Ś Éťźť .
            leftPet.SettingBulletData(serverData.GetPetWeaponName(PetEquippedSide.Left), 
                                      serverData.GetEquippedPetDamage(PetEquippedSide.Left),
                                      serverData.GetEquippedPetTimePerShoot(PetEquippedSide.Left),
                                      serverData.GetEquippedPetBulletSpeed(PetEquippedSide.Left));

            //    CČ°´ ÄĄ
            leftPet.SetPosition(characterScript.transform, new Vector3(-offseetX, -offseetY, 0));

            //    ŔŰŔ ŘÝ Ô˛ GśĚ (ŔË˛˛  M[..)
            if( serverData.GetEquippedPetType(PetEquippedSide.Left) == AliceGamePetType.Magnet )
            {
                // If both sides hold magnet pets, the right side's call runs later and its range
                // replaces the left one.
                characterScript.EnableMagnetic(true, serverData.GetEquippedPetMagneticRange(PetEquippedSide.Left));
            }

            /***********************************************
            *   ľäâ
            ***********************************************/
            for( int i = 0; i < (int)AliceGamePetSkillType.MaxOrNone; ++i )
            {
                // Checks every skill type below MaxOrNone. Only skills the server reports for this
                // side are applied, and a skill present on both pets is applied once per pet.
                int skillValue  =   0;
                if( serverData.TryGetPetSkill(PetEquippedSide.Left, (AliceGamePetSkillType)i, out skillValue) == true )
                {
                    //    xÄ˘.
                    SettingPetSkill((AliceGamePetSkillType)i, skillValue);
                }
            }
        }

        //    ŔŁť Ú Č.
        rightPet    =   MakePetByType(serverData.GetEquippedPetType(PetEquippedSide.Right));
        if( rightPet != null )
        {
            //    ĚşËĚ°˙ Réť.
            rightPet.SettingPetAnimationSprite(serverData.GetPetAnimationName(PetEquippedSide.Right));

            //    Ěź Ś Éťźť .
            rightPet.SettingBulletData(serverData.GetPetWeaponName(PetEquippedSide.Right), 
                                      serverData.GetEquippedPetDamage(PetEquippedSide.Right),
                                      serverData.GetEquippedPetTimePerShoot(PetEquippedSide.Right),
                                      serverData.GetEquippedPetBulletSpeed(PetEquippedSide.Right));

            //    CČ°´ ÄĄ
            rightPet.SetPosition(characterScript.transform, new Vector3(offseetX, -offseetY, 0));

            //    ŔŰŔ ŘÝ Ô˛ GśĚ (ŔË˛˛  M[..)
            if( serverData.GetEquippedPetType(PetEquippedSide.Right) == AliceGamePetType.Magnet )
            {
                characterScript.EnableMagnetic(true, serverData.GetEquippedPetMagneticRange(PetEquippedSide.Right));
            }

            /***********************************************
            *   ľäâ
            ***********************************************/
            for( int i = 0; i < (int)AliceGamePetSkillType.MaxOrNone; ++i )
            {
                int skillValue  =   0;
                if( serverData.TryGetPetSkill(PetEquippedSide.Right, (AliceGamePetSkillType)i, out skillValue) == true )
                {
                    //    xÄ˘.
                    SettingPetSkill((AliceGamePetSkillType)i, skillValue);
                }
            }
        }
    }

    private void SettingPetSkill(AliceGamePetSkillType petSkillType, int skillValue) 
    {
        // The integer server value is scaled by 1/100 before it reaches the controllers; for
        // example, 250 becomes 2.5 and 40 becomes 0.4.
        float fSkillValue   =   skillValue / 100.0f;     //  0ł~400 -> 0.4ł~4.0
        switch(petSkillType)
        {
            case    AliceGamePetSkillType.MoreCritical:
                inGameMgr.monsterController.IncreaseCritical(fSkillValue);
                break;
            case    AliceGamePetSkillType.MoreGold:
                inGameMgr.dropController.SetAdditialCoinGoldPercent(fSkillValue);
                break;
            case    AliceGamePetSkillType.MoreRingScore:
                inGameMgr.dropController.SetAdditialRingGoldPercent(fSkillValue);
                break;
            case    AliceGamePetSkillType.MoreItem:
                inGameMgr.monsterController.AddItemDropProbabillity(fSkillValue);
                break;
            case    AliceGamePetSkillType.MoreLuckyShot:
                inGameMgr.monsterController.IncreaseLuckyShot(fSkillValue);
                break;
            case    AliceGamePetSkillType.MoreRing:
                inGameMgr.monsterController.AddCandyDropProbabillity(fSkillValue);
                break;
            case    AliceGamePetSkillType.MoreScore:
                inGameMgr.monsterController.IncreaseMagnificationOfMonsterScore(fSkillValue);
                break;

            // A skill type without a case, including MaxOrNone, changes nothing.
            default:
                break;
        }
    }

    private Pet MakePetByType(AliceGamePetType petType)
    {
        Pet     pet   =   null;

        GameObject prefObject   =   null;
        if( petPrefabList.TryGetValue(petType, out prefObject) == true )
        {
            // Instantiate on a component clones its whole GameObject and returns the matching
            // component on the copy, which is then cast back to Pet.
            pet   =   (Pet)Object.Instantiate(prefObject.GetComponent<Pet>());
        }

        return  pet;
    }

    public bool DestroyPet()
    {
        //    «X(£) ÄĄ.
        if( leftPet != null )
        {
            // Unity defers the destruction to the end of the frame, so the old pet still exists
            // for the rest of this frame.
            Object.DestroyObject(leftPet.gameObject);
        }

        //    ( ŁĄ.
        if( rightPet != null )
        {
            Object.DestroyObject(rightPet.gameObject);
        }


        return  true;
    }
}
