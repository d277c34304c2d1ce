/*
 * Serves the in-game code with player data: bullet level, current character, equipped pets and
 * their stats, high score and rival counts. Each value comes from the WelrelioServer's
 * GamePlayData when a server is present, and from local defaults otherwise. These defaults are the
 * local bullet level, the Alice character, no pets, a score of 0 and no rivals. StartGame must run
 * before the pet getters and TryGetWinningRivalCount, because it finds the Facebook and server
 * objects and rebuilds the pet map. The test-view flag forces the local bullet level until EndGame
 * clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerWrapper : MonoBehaviour
{
	private int bulletLevel = 1;
	private int amountOfMyGold = 100000000;
	
	private AliceGamePetType rightPetType;
	private AliceGamePetType leftPetType;
	
	private Facebook faceBook;
	private WelrelioServer welrelioServer;
	
	private InGameManager inGameMgr;
	
	private Dictionary<PetEquippedSide,AliceGamePet> equippedPets;
	
	private ItemDataContainer itemDataContainer;
	
	private bool isStartedFromTestView;
	
	/// <summary>
	/// Null whenever no server object has been set or found; every getter below that reads it falls
	/// back on null.
	/// </summary>
	private AliceUserGamePlayData gameData
	{
		get
		{
			if(welrelioServer == null)
			{
				return null;
			}
			else
			{
				return welrelioServer.GamePlayData;
			}
		}
	}
	
	/// <summary>
	/// A logged-in server outside test view supplies the weapon level; otherwise the local field is
	/// used, which starts at 1 and rises through UpgradeBullet.
	/// </summary>
	public int GetBulletLevel()
	{
		// This local shadows the field, which is why the else branch reads this.bulletLevel.
		int bulletLevel = 1;
		if(welrelioServer != null && !isStartedFromTestView && welrelioServer.Logined ())
		{
			bulletLevel = welrelioServer.GamePlayData.GetCurrentCharacterWeaponLevel();
		}
		else
		{
			bulletLevel = this.bulletLevel;
		}
		
		return bulletLevel;
	}
	
	public int GetTestBulletLevel()
	{
		return bulletLevel;
	}
	
	public int GetAmountOfMyGold()
	{
		return amountOfMyGold;
	}
	
	private void Start ()
	{
		isStartedFromTestView = false;
		
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));

		equippedPets = new Dictionary<PetEquippedSide, AliceGamePet>();
	}
	
	private void Update ()
	{
	}
	
	/// <summary>
	/// Raises only the local level, which GetBulletLevel uses only offline or in test view. From 34
	/// it goes to 35, and at 35 it stops, given PlayerController's maximum of 35.
	/// </summary>
	public void UpgradeBullet()
	{
		if(!IsPossibleUpgrade())
		{
			return;
		}
			
		bulletLevel++;
	}
	
	public bool IsPossibleUpgrade()
	{
		// Relies on inGameMgr, which Start finds.
		if(bulletLevel >= inGameMgr.playerController.GetMaxBulletLevel())
		{
			return false;			
		}
		
		return true;
	}
	
	public void SettingAliceGameDataFromServer(WelrelioServer server)
	{
		welrelioServer = server;
	}
	
	public void SettingStartFromTestView()
	{
		isStartedFromTestView = true;		
	}	
	
	public void StartGame()
	{
		// Clearing first keeps Dictionary.Add from throwing on keys left over from a previous
		// game.
		equippedPets.Clear();
		faceBook = (Facebook)FindObjectOfType(typeof(Facebook));
		// Replaces any server set through SettingAliceGameDataFromServer. If none is found,
		// gameData becomes null and no pets are added.
		welrelioServer = (WelrelioServer)FindObjectOfType(typeof(WelrelioServer));
		
		if(gameData != null)
		{
			equippedPets.Add (PetEquippedSide.Left, gameData.FirstEquippedPet());
			equippedPets.Add (PetEquippedSide.Right, gameData.SecondEquippedPet());
		}
	}
	
	public void EndGame()
	{
		isStartedFromTestView = false;		
	}
	
	public List<AliceGameItem> GetAliceGameItemList()
	{
		if(gameData == null)
		{
			return null;
		}
		
		return gameData.Inventory;
	}
	
	public AliceGameItemType GetCurrentCharacterType()
	{
		if(gameData == null)
		{
			return AliceGameItemType.AliceCharacter;
		}
		
		return gameData.CurrentCharacterType;
	}
	
	public AliceGamePet GetEquippedPet(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = null;
		// A missing side leaves the pet null. Each pet getter then returns its empty value:
		// MaxOrNone, 0, null or false.
		equippedPets.TryGetValue(equippedSide, out equippedPet);
		
		return equippedPet;
	}
	
	public AliceGamePetType GetEquippedPetType(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return AliceGamePetType.MaxOrNone;
		}
		
		return equippedPet.Type;
	}
	
	public float GetEquippedPetDamage(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return 0f;
		}
		
		return equippedPet.TotalPower;
	}
	
	public float GetEquippedPetBulletSpeed(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return 0f;
		}
		
		return itemDataContainer.petData.GetBulletPixelSpeed(equippedPet.Type);
	}
	
	public float GetEquippedPetTimePerShoot(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return 0f;
		}
		
		return itemDataContainer.petData.GetBulletTimePerShoot(equippedPet.Type);		
	}
	
	public float GetEquippedPetMagneticRange(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return 0f;
		}
		
		return itemDataContainer.petData.GetMagneticRange(equippedPet.Grade); 
	}
	
	/// <summary>
	/// Returns the value of the first skill of the given type; skillValue stays 0 when the pet or
	/// the skill is absent.
	/// </summary>
	public bool TryGetPetSkill(PetEquippedSide equippedSide, AliceGamePetSkillType petSkillType, out int skillValue)
	{
		skillValue = 0;
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return false;
		}
		
		int skillCnt = equippedPet.Skills.Count;
			
		bool containSkill = false;
		for(int index = 0; index < skillCnt; index++)
		{
			AliceGamePetSkill petSkill = equippedPet.Skills[index];
			
			// 스킬 검색.
			if(petSkill.Type == petSkillType)
			{
				skillValue = petSkill.CountOrValue;
				containSkill = true;
				break;
			}
		}
		
		return containSkill;
	}
	
	public string GetPetWeaponName(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return null;
		}
		
		return itemDataContainer.petData.GetPetBulletName(equippedPet.Type);
	}
	
	public string GetPetAnimationName(PetEquippedSide equippedSide)
	{
		AliceGamePet equippedPet = GetEquippedPet(equippedSide);
		if(equippedPet == null)
		{
			return null;
		}
		
		return itemDataContainer.petData.GetPetSpeciesName(equippedPet.Species);		
	}

	public int GetMyHighScore()
	{
		int nScore = 0;
		// The score is read from the server only while it is logged in; otherwise 0 is returned.
		if(welrelioServer != null && welrelioServer.Logined ())
		{
			nScore = gameData.GetHighScore();
		}

		return nScore;
	}
	
	/// <summary>
	/// Compares IDs by exact string value and returns false on a null ID, a missing data object or
	/// a missing rival list.
	/// </summary>
	public bool IsRival(string rivalID)
	{
		if(rivalID == null)
		{
			return false;
		}
		
		if(gameData == null)
		{
			return false;
		}

		if(gameData.CurrentRivals == null)
		{
			return false;
		}
		
		bool isRival = false;
		for(int index = 0; index < gameData.CurrentRivals.Count; index++)
		{
			if(gameData.CurrentRivals[index] == rivalID)
			{
				isRival = true;
				break;
			}
		}
		
		return isRival;
	}
	
	/// <summary>
	/// Counts rivals who are also Facebook friends and have a nonzero score strictly below myScore.
	/// For example, rival scores of 0, 500 and 1200 against 1000 give 1, since 0 is treated as no
	/// score. count is set even when the result is false.
	/// </summary>
	public bool TryGetWinningRivalCount(int myScore, out int count)
	{
		count = 0;
		if(gameData == null)
		{
			return false;			
		}

		if(gameData.CurrentRivals == null)
		{
			return false;
		}
		
		if(!faceBook.Logined)
		{
			return false;
		}
		
		if(faceBook.Friends == null)
		{
			return false;
		}

		for(int index = 0; index < gameData.CurrentRivals.Count; index++)
		{
			if(faceBook.Friends.ContainsKey(gameData.CurrentRivals[index]))
			{
				FacebookUser user = faceBook.Friends[gameData.CurrentRivals[index]];				
				if(user != null)
				{
					if(user.score != 0 && user.score < myScore)
					{
						count = count + 1;
					}
				}
			}
		}
		
		return count > 0;
	}
}
