/*
 * Owns both playable characters and picks which one is active for each game. The constructor loads
 * the two prefabs, clones each under the scene's "Anchor" object, finds the ServerWrapper and
 * ItemDataContainer, and registers the clones by item type. StartGame must come first: it picks
 * the current character from the server's type, starts it, and gives it a bullet name, a shot
 * interval and a speed. Until then currentCharacter is null, which only AliveCurrentCharacter and
 * GetLocalPositionOfCurrentCharacter check for. The getters expose the fixed defaults set in
 * ConfigInitialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : Controller
{	
	private BulletConfig bulletConfig;
	private CharacterConfig characterConfig;
	
	private Dictionary<AliceGameItemType, Character> characterList;
	private AliceGameItemType currnetType;
	private Character currentCharacter;
	
	private ServerWrapper serverWrapper;
	private ItemDataContainer itemDataContainer;
	
	private GameObject alicePref;
	private GameObject hatterPref;
	
	private GameObject tk2dCameraAnchor;
	
	public PlayerController()
	{
		ConfigInitialize();
		
		alicePref  = (GameObject)Resources.Load("GamePrefabs/AlicePref");
		hatterPref = (GameObject)Resources.Load("GamePrefabs/HatterPref");
		
		characterList = new Dictionary<AliceGameItemType, Character>();
		
		tk2dCameraAnchor = GameObject.Find("Anchor");
		
		// Instantiating a component clones its whole GameObject and returns the component on the
		// copy. Both characters are always created, whichever one is later used.
		AliceCharacter aliceCharacter = (AliceCharacter)Object.Instantiate(alicePref.GetComponent<AliceCharacter>());
		aliceCharacter.transform.parent = tk2dCameraAnchor.transform;
		
		HatCharacter hatCharacter = (HatCharacter)Object.Instantiate(hatterPref.GetComponent<HatCharacter>());
		hatCharacter.transform.parent = tk2dCameraAnchor.transform;
		
		// Looked up once at construction, so these objects must already be active in the scene, or
		// the fields stay null.
		serverWrapper = (ServerWrapper)Object.FindObjectOfType(typeof(ServerWrapper));
		itemDataContainer = (ItemDataContainer)Object.FindObjectOfType(typeof(ItemDataContainer));
		
		// Dictionary.Add would throw on a repeated key; the two types here are distinct.
		characterList.Add(AliceGameItemType.AliceCharacter, aliceCharacter);
		characterList.Add(AliceGameItemType.HatCharacter, hatCharacter);
	}
	
	public float GetDefaultBulletPixelSpeedPerSec()
	{
		return bulletConfig.fPixelSpeedPerSec;
	}
	
	public float GetDefaultShotCountPerSec()
	{
		return bulletConfig.fShotCountPerSec;
	}
	
	public float GetDefaultShotIntavalTime()
	{
		// The interval is the inverse of the rate: 12 shots per second gives 1/12 ≈ 0.083 seconds
		// between shots.
		return 1 / bulletConfig.fShotCountPerSec;
	}
	
	public int GetMaxBulletLevel()
	{
		return bulletConfig.maxBulletLevel;
	}
	
	public float GetCharacterYPosition()
	{
		return characterConfig.fPositionY;
	}
	
	public float GetCharacterSpeedMagnification()
	{
		return characterConfig.fControllSpeed;
	}
	
	public void Update()
	{
		
	}
	
	public Character GetCurrentCharacterScript()
	{
		return currentCharacter;
	}
	
	public AliceGameItemType GetCurrentCharacterType()
	{
		return currnetType;
	}

	public bool IsStealer ()
	{
		// Only the hat character counts as a stealer.
		if(currnetType == AliceGameItemType.HatCharacter)
		{
			return true;
		}
		return false;
	}
		
	public void CharacterDie()
	{
		currentCharacter.Die();
	}

	public void StartGame()
	{
		ChangeCurrentCharacter();
		currentCharacter.StartGame();

		// Uses the same server character type that ChangeCurrentCharacter just used, so the bullet
		// name matches the active character.
		string bulletName = itemDataContainer.GetWeaponName(serverWrapper.GetCurrentCharacterType(), serverWrapper.GetBulletLevel());
		currentCharacter.SettingBulletData (bulletName, GetDefaultShotIntavalTime(), GetDefaultBulletPixelSpeedPerSec());

		// Replaces the 1.2 default from ConfigInitialize with the player's saved input-speed step.
		SetControllSpeed(LocalSaveData.GameOption.InputSpeed);
	}
	
	public void EndGame()
	{
		currentCharacter.EndGame();
	}
	
	public void UpdateWaveStage (float fCurrnetWaveStage)
	{
		
	}
	
	public bool AliveCurrentCharacter()
	{
		if(currentCharacter == null)
		{
			return false;
		}
		
		return currentCharacter.Alive ();		
	}
	
	public Vector3 GetLocalPositionOfCurrentCharacter()
	{
		if(currentCharacter == null)
		{
			return Vector3.zero;
		}
		
		return currentCharacter.transform.localPosition;
	}
	
	private void ChangeCurrentCharacter()
	{
		currnetType = serverWrapper.GetCurrentCharacterType();
		// For a type not in the dictionary, TryGetValue sets currentCharacter to null.
		characterList.TryGetValue (currnetType, out currentCharacter);
	}
	
	private void ConfigInitialize()
	{
		bulletConfig.fShotCountPerSec = 12f;
		bulletConfig.fPixelSpeedPerSec = 1920f;
		bulletConfig.maxBulletLevel = 35;
		// The character's row is 23% up the screen: a screen height of 1920 gives 441.6.
		characterConfig.fPositionY = InGameInfo.GetScreenHeight () * 0.23f;
		characterConfig.fControllSpeed = 1.2f;
	}
	
	/// <summary>
	/// Steps 0, 1 and 2 map to 1.0, 1.2 and 1.5. Any other value leaves the current speed
	/// unchanged.
	/// </summary>
	public void SetControllSpeed(int speedStep)
	{
		switch(speedStep)
		{
		case 0:
			characterConfig.fControllSpeed = 1.0f;
			break;
		case 1:
			characterConfig.fControllSpeed = 1.2f;
			break;
		case 2:
			characterConfig.fControllSpeed = 1.5f;
			break;
		}
	}
}
