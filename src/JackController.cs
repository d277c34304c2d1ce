/*
 * Spawns pooled Jack hazards on three timers: single jacks, jack groups, and an extra single-jack
 * timer from wave stage 8 onward. Each spawn attempt rolls an escalating chance: a miss adds the
 * step to the chance, and a hit resets it to the step. A group of 3 drops at once in shuffled
 * columns, while a group of 4 or 5 is queued in waitJackIndexList and released one jack per
 * interval by CheckFourToFiveJackPattern. StartGame must run before Update spawns anything, and
 * SettingJackControllData copies the monster speed at the moment it is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class JackController : Controller {
	
	private JackConfig jackConfig;
	
	private ComponentManager jackComponentMgr;	
	private ShuffleNumber shuffleNumber;
	private List<int> waitJackIndexList;
	
	private GameObject tk2dCameraAnchor;
	private GameObject jackPrefab;	
	private InGameManager inGameMgr;
	
	/// <summary>
	/// Sizes the ShuffleNumber that picks column slots for groups, which is five columns.
	/// </summary>
	private int maxJackCount = 5;
	
	private float fElapsedSinceJackSpawn;
	private float fElaspedSinceJackGroupSpawn;
	private float fElapsedSinceJack11Spawn;
	/// <summary>
	/// The chance passed to IsWinning for the next single-jack attempt. With a step of 50 it starts
	/// at 50 and becomes 100 after one miss.
	/// </summary>
	private float fCurrentJackProba;
	private float fcurrentJackGroupProba;
	private float fCurrentJack11Proba;
	private float fElapsedSinceBetweenJack;
	private float fCurrJackSpeed;
	/// <summary>
	/// True from a group spawn until its jacks are gone. MonsterController reads it to hold back
	/// monster rows.
	/// </summary>
	private bool appearedJackGroup;
	private bool enabledJackSpawn;
	/// <summary>
	/// Set to the group size when a group spawns and lowered by each DestroyJack call. Reaching
	/// zero or below clears appearedJackGroup.
	/// </summary>
	private int currentJackCount;
		
	public JackController()
	{	
		JackConfigInitialize();	
		jackPrefab = (GameObject)Resources.Load("GamePrefabs/JackPref");		
		
		jackComponentMgr = new ComponentManager();
		shuffleNumber = new ShuffleNumber(maxJackCount);
		waitJackIndexList = new List<int>();
		
		tk2dCameraAnchor = GameObject.Find("Anchor");
		inGameMgr = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));		
		
		jackComponentMgr.PreloadComponent(jackPrefab.GetComponent<Jack>(), 5);		
		// EndGame has no body, so this call has no effect.
		EndGame();
	}
	
	public float GetJackSpawnIntaval()
	{
		return jackConfig.jackSpawnIntavalTime;
	}
	
	public float GetJackIncreaseProba()
	{
		return jackConfig.jackIncreaseProba;
	}
	
	public float GetJackChasingSpeed()
	{
		return jackConfig.jackChasingSpeed;
	}
	
	public float GetJackSpeedMagnification()
	{
		return jackConfig.jackSpeedMagnification;
	}
	
	public float GetJackWaitTime()
	{
		return jackConfig.jackWaitTime;
	}
	
	public float GetJackGroupSpawnIntaval()
	{
		return jackConfig.jackGroupSpawnIntavalTime;
	}
	
	public float GetJackGroupIncreaseProba()
	{
		return jackConfig.jackGroupIncreaseProba;
	}
	
	public float GetJackGroupBetweenIntaval()
	{
		return jackConfig.jackGroupBetweenIntaval;
	}
	
	public float GetJack11IncreaseProba()
	{
		return jackConfig.jack11IncreaseProba;
	}
	
	public float GetJack11SpawnIntaval()
	{
		return jackConfig.jack11SpawnIntavalTime;	
	}
	
	/// <summary>
	/// Returns the speed cached by SettingJackControllData, not a config value.
	/// </summary>
	public float GetJackPixelSpeed()
	{
		return fCurrJackSpeed;
	}
	
	public void Update()
	{
		// All timers freeze while spawning is disabled.
		if(enabledJackSpawn){
			fElapsedSinceJackSpawn += Time.deltaTime;
			fElaspedSinceJackGroupSpawn += Time.deltaTime;
			fElapsedSinceJack11Spawn += Time.deltaTime;
			
			bool needDropNewJack = false;
			bool needDropNewJackGroup = false;		
			
			if(fElapsedSinceJackSpawn >= GetJackSpawnIntaval()){
				fElapsedSinceJackSpawn = 0;
				needDropNewJack = true;			
			}
			
			if(fElaspedSinceJackGroupSpawn >= GetJackGroupSpawnIntaval()){
				fElaspedSinceJackGroupSpawn = 0;
				needDropNewJackGroup = true;			
			}
			
			// This timer keeps running below stage 8 too, so on the first frame at stage 8 it
			// fires at once if 3 s have already built up.
			if(inGameMgr.GetWaveStage() >= 8 && fElapsedSinceJack11Spawn >= GetJack11SpawnIntaval()){
				fElapsedSinceJack11Spawn = 0;
				SpawnJack11();	
			}
			
			// When both timers are due in the same frame, a coin flip picks one. Both timers were
			// already reset, so the other spawn is skipped for this cycle.
			if(needDropNewJack && needDropNewJackGroup){
				int randomNumber = Random.Range(0, 2);
				if(randomNumber == 0){
					SpawnJack();	
				}
				else if(randomNumber == 1){
					SpawnJackGroup();	
				}				
			}
			else if(needDropNewJack){
				SpawnJack();		
			}
			else if(needDropNewJackGroup){
				SpawnJackGroup();	
			}	
					
			// Runs every enabled frame so that queued group jacks keep appearing.
			CheckFourToFiveJackPattern();			
		}
	}
	
	private void SpawnJack()
	{			
		// On a win, the chance drops back to the base step and a chasing jack appears above the
		// character's x.
		if(InGameInfo.proba.IsWinning(fCurrentJackProba)){		
			
			fCurrentJackProba = GetJackIncreaseProba();						
			inGameMgr.soundController.PlayOneShotSound(SoundType.JackAppearAlarm);
			
			Character character = inGameMgr.playerController.GetCurrentCharacterScript();
			if(character != null){
				// With no current character the alarm still plays, but no jack is created.
				ShowJack(character.transform.localPosition.x, InGameInfo.GetUpLocalPositionY(), true);
			}
		}
		else{
			fCurrentJackProba += GetJackIncreaseProba();	
		}
	}
	
	private void SpawnJack11()
	{	
		if(InGameInfo.proba.IsWinning(fCurrentJack11Proba)){
						
			fCurrentJack11Proba = GetJack11IncreaseProba();						
			inGameMgr.soundController.PlayOneShotSound(SoundType.JackAppearAlarm);
			
			Character character = inGameMgr.playerController.GetCurrentCharacterScript();
			if(character != null){
				ShowJack(character.transform.localPosition.x, InGameInfo.GetUpLocalPositionY(), true);
			}
		}
		else{
			fCurrentJack11Proba += GetJack11IncreaseProba();	
		}
	}
	
	private void SpawnJackGroup()
	{
		if(InGameInfo.proba.IsWinning(fcurrentJackGroupProba)){
			appearedJackGroup = true;
			shuffleNumber.Shuffle();
			
			fcurrentJackGroupProba = GetJackGroupIncreaseProba();		
			// Random.Range with int bounds excludes the upper bound, so the group size is 3, 4 or
			// 5.
			int jackCount = Random.Range(3, 6);		
			currentJackCount = jackCount;
			
			if(jackCount == 3){
				
				float fSpwanPosX;
				float fSpwanPosY;
				for(int i = 0; i < jackCount; ++i){
					// Takes the first jackCount entries of the freshly shuffled sequence as column
					// indices.
					GetJackSpwanPosition(shuffleNumber.GetNumberByIndex(i), out fSpwanPosX, out fSpwanPosY);
					inGameMgr.soundController.PlayOneShotSound(SoundType.JackAppearAlarm);
					ShowJack(fSpwanPosX, fSpwanPosY, false);
				}
			}
			else{							
				// For 4 or 5 jacks the columns are queued, and each appears after the
				// between-interval (0.5 s) measured from this reset.
				fElapsedSinceBetweenJack = 0;
				waitJackIndexList.Clear();		
				for(int i = 0; i < jackCount; ++i){
					waitJackIndexList.Add(shuffleNumber.GetNumberByIndex(i));
				}			
			}
		}
		else{
			fcurrentJackGroupProba += GetJackGroupIncreaseProba();	
		}
	}
	
	private bool GetJackSpwanPosition(int jackSpwanPos, out float fSpwanPosX, out float fSpwanPosY)
	{
		// Centres the jack in a 128-wide column: index 2 gives left + 64 + 256 = left + 320.
		fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128 * jackSpwanPos);		
		fSpwanPosY = InGameInfo.GetUpLocalPositionY();
		return true;
	}
	
	private void ShowJack(float fPositionX, float fPositionY, bool needChaingCharacter)
	{
		// Takes an instance from the pool, resets it, and then parents it to the camera anchor
		// before setting its local position.
		Jack jackComponent = (Jack)jackComponentMgr.InstantiateComponent(jackPrefab.GetComponent<Jack>());			
		jackComponent.InitializeForReuse(needChaingCharacter);		
		jackComponent.transform.parent = tk2dCameraAnchor.transform;
		
		// 클록스크롤때문에 y좌표를 보정
		fPositionY += 180;
		jackComponent.transform.localPosition = new Vector3(fPositionX, fPositionY, jackComponent.transform.localPosition.z);
	}
	
	private void CheckFourToFiveJackPattern()
	{		
		// Nothing is queued, so the between-interval timer does not advance.
		if(waitJackIndexList.Count <= 0){
			return;
		}
		
		fElapsedSinceBetweenJack += Time.deltaTime;
		
		if(fElapsedSinceBetweenJack >= GetJackGroupBetweenIntaval()){
			float fSpwanPosX;
			float fSpwanPosY;
			GetJackSpwanPosition(waitJackIndexList[0], out fSpwanPosX, out fSpwanPosY);
			
			// Removing from the front keeps the shuffled order of the queue.
			waitJackIndexList.RemoveAt(0);
			inGameMgr.soundController.PlayOneShotSound(SoundType.JackAppearAlarm);			
			ShowJack(fSpwanPosX, fSpwanPosY, false);	

			fElapsedSinceBetweenJack = 0;
		}		
	}
	
	public void DestroyJack(Jack jack)
	{
		jackComponentMgr.ReleaseComponent(jack);		
		currentJackCount--;
		
		if(currentJackCount <= 0){
			appearedJackGroup = false;
		}		
	}
	
	public void StartGame()
	{
		fElapsedSinceJackSpawn = 0;
		fElaspedSinceJackGroupSpawn = 0;
		fElapsedSinceJack11Spawn = 0;
		fCurrentJackProba = GetJackIncreaseProba();	
		fcurrentJackGroupProba = GetJackGroupIncreaseProba();
		fCurrentJack11Proba = GetJack11IncreaseProba();
		fElapsedSinceBetweenJack = 0;
		appearedJackGroup = false;
		enabledJackSpawn = true;
		waitJackIndexList.Clear();
		currentJackCount = 0;
		
		SettingJackControllData();
	}
	
	public void EndGame()
	{
	
	}
	
	public void UpdateWaveStage(float fCurrnetWaveStage)
	{
	
	}
	
	public bool AppearedJackGroup()
	{
		return appearedJackGroup;
	}	
	
	/// <summary>
	/// When spawning is disabled, queued jacks will never appear, so they are subtracted from the
	/// live count and the group flag is cleared to let monster rows resume.
	/// </summary>
	public void EnableJackSpawn(bool enable)
	{
		enabledJackSpawn = enable;
		if(!enable){
			currentJackCount -= waitJackIndexList.Count;
			waitJackIndexList.Clear();
			appearedJackGroup = false;			
		}
	}
	
	/// <summary>
	/// Times are in seconds; the Proba values are chance steps for IsWinning; chase speed is in
	/// local units per second.
	/// </summary>
	void JackConfigInitialize()
	{
		jackConfig.jackSpawnIntavalTime = 8;
		jackConfig.jackIncreaseProba = 50;		
		
		jackConfig.jackChasingSpeed = 80;		
		jackConfig.jackSpeedMagnification = 1.5f;		
		jackConfig.jackWaitTime = 1.5f;		
		
		jackConfig.jackGroupSpawnIntavalTime = 15;
		jackConfig.jackGroupIncreaseProba = 33;
		jackConfig.jackGroupBetweenIntaval = 0.5f;
		
		jackConfig.jack11IncreaseProba = 33;
		jackConfig.jack11SpawnIntavalTime = 3;
	}

	public void SettingJackControllData()
	{
		// Jacks fall 1.5 times faster than monsters. For example, a monster speed of 960 / 1.7 ≈
		// 564.7 gives about 847.1.
		fCurrJackSpeed = inGameMgr.monsterController.GetMonsterPixelSpeed() *  GetJackSpeedMagnification();
	}

}
