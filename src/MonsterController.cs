/*
 * Drives the monster waves. On a timer it spawns a row of five pooled Monster objects in one of
 * several formations, unless a jack group is active. Each row gets a rising line number that is
 * tracked in spawnInfoAtLine for all-clear bonuses, explosion spread and mass kills.
 * SettingMonsterControllData and UpdateWaveStage retune the spawn interval, fall speed, pattern
 * and short-spawn chances, and the mix of levels as the wave stage changes. MonsterDead turns a
 * death into score from distance bands, an all-clear bonus and an item multiplier, and also
 * handles friend jails and drop tables. StartGame must run before Update because it fills the
 * spawn timing and probabilities.
 */
using System;
using System.Collections.Generic;
using LitJson;

using UnityEngine;

public class MonsterController : Controller {
	// Monster default status
	private MonsterConfig monsterConfig;
	/// <summary>
	/// Only fFriendMonsterBonus is set and read here.
	/// </summary>
	private FriendScoreConfig friendScoreConfig;

	// Monster controller
	private MonsterControllProbabillity controllProba;
	private MonsterScore monsterScore;
	private MonsterControllValue controllValue;

	// Monster resource & Info
	private ComponentManager monsterMgr;
	/// <summary>
	/// Per-row bookkeeping for spawned monsters, used for all-clear checks, explosion damage and
	/// marking every monster to die.
	/// </summary>
	private SpawnInfoAtLine spawnInfoAtLine;

	// private stuff
	private bool paused;
	/// <summary>
	/// While true, MonsterDead skips the distance multiplier and its score popup.
	/// </summary>
	private bool enabledMagicPotion;
	private GameObject td2dCameraAnchor;
	GameObject monsterPref;
	GameObject jailPref;

	InGameManager inGameMgr;
	ShuffleNumber shuffleNumber;
	/// <summary>
	/// Jails waiting for a row to carry them. Once attached, they move to the displayed dictionary,
	/// keyed by instance ID so that a monster's AttachedFriendObjectID can find them.
	/// </summary>
	List<FriendInJail> friendInJailWaitingList;
	Dictionary<int, FriendInJail> friendInJailDisplayedList;

	Dictionary<int, MonsterLevelInfo> monsterLevelInfoList;
	/// <summary>
	/// Five level indices rebuilt per wave stage; a row's shuffled slot number picks its entry.
	/// </summary>
	List<int> monsterLevelList;

	/// <summary>
	/// inGameMgr is found before InitializeConfig because the config reads
	/// GetLimitWaveOfIncreaseSpeed from it, and the config is set before ShuffleNumber is sized by
	/// monsterCountAtLine.
	/// </summary>
	public MonsterController()
	{
	    monsterPref = (GameObject)Resources.Load("GamePrefabs/MonsterPref");
		jailPref    = (GameObject)Resources.Load("GamePrefabs/JailPref");

		inGameMgr = GameObject.FindObjectOfType(typeof(InGameManager)) as InGameManager;
		monsterMgr = new ComponentManager();
	    td2dCameraAnchor = GameObject.Find("Anchor");
		spawnInfoAtLine = new SpawnInfoAtLine();
		friendInJailWaitingList = new List<FriendInJail>();
		friendInJailDisplayedList = new Dictionary<int, FriendInJail>();
		monsterLevelList = new List<int>();

		// Initialize data : config
		InitializeConfig();

		// Initialize data : monster level info
		InitializeMonsterLevelInfo();

		// Initialize data : controll data
		InitializeControllData();

		// Shuffle number for monster sequence
		shuffleNumber = new ShuffleNumber(monsterConfig.monsterCountAtLine);

		// preload prefab
		monsterMgr.PreloadComponent( monsterPref.GetComponent<Monster>(), 10 );

		EndGame();
	}

	public float GetDefaultMonsterPixelSpeedPerSec()
	{
		return monsterConfig.fPixelSpeedPerSec;
	}

	public float GetDefaultMonsterSpawnIntavalTime()
	{
		return monsterConfig.fSpawnIntavalTime;
	}

	public float GetMonsterIncreaseSpawnTimePerWave()
	{
		return monsterConfig.increaseSpawnTimePerWave;
	}

	public int GetLimitLevel()
	{
		return monsterConfig.limitLevel;
	}


	public float GetSpawnIntavalTimeOfMonster()
	{
		// A short spawn divides the interval: 1.7 / 1.5 ≈ 1.13 s instead of 1.7 s.
		return (controllValue.fCurrSpawnTimeOfMonster/controllValue.fDivideSpawnTime);
	}

	public float GetMonsterPixelSpeed()
	{
		return controllValue.fCurrMonsterSpeed;
	}

	public MonsterConfig.MonsterPattern GetMonsterPattern()
	{
		return controllValue.eMonsterPattern;
	}

	public float GetMonsterCriticalProba()
	{
		return controllProba.fCriticalProba;
	}

	public float GetMonsterLuckyShotProba()
	{
		return controllProba.fLuckyShotProba;
	}

	public float GetTotalMonsterScore()
	{
	        // The friend bonus is kept out of this total and read separately.
	        return monsterScore.fMonsterScore +
                   monsterScore.fAddedMonsterScoreByItem;		
	}

	public float GetFriendMonsterScore()
	{
		return monsterScore.fFriendBonusScore;
	}

	public float GetAddedMonsterScoreByItem()
	{
		return monsterScore.fAddedMonsterScoreByItem;
	}

	public float GetScoreMagnificationByAllClear()
	{
		return monsterConfig.fAllClearMag;
	}

	public int GetKillMonsterCount()
	{
		return monsterScore.killMonsterCount;
	}

	public void AddMonsterScore(float fScore)
	{
		monsterScore.fMonsterScore += fScore;
	}

	public void AddMonsterSocreByItem(float fScore)
	{
		monsterScore.fAddedMonsterScoreByItem += fScore;
	}

	public void IncreaseMonsterKillCount()
	{
		++monsterScore.killMonsterCount;
	}

	public void AddFriendBonusScore(float fScore)
	{
		monsterScore.fFriendBonusScore += fScore;
	}

	/// <summary>
	/// Bands by distance from the top: up to 180 gives ×1, up to 345 gives ×2, up to 480 gives ×3,
	/// up to 535 gives ×5, and beyond that ×10. For example, 400 falls in the ×3 band.
	/// </summary>
	public float GetScoreMagnificationByDistance(float fDistance)
	{
	    float fFinalMagnification = 1.0f;
		
		if( fDistance <= monsterConfig.fDistanceOfMagnification1 )
		{
			fFinalMagnification = 1.0f;
		}
		else if( monsterConfig.fDistanceOfMagnification1 < fDistance && fDistance <= monsterConfig.fDistanceOfMagnification2 )
		{
			fFinalMagnification = 2.0f;
		}
		else if( monsterConfig.fDistanceOfMagnification2 < fDistance && fDistance <= monsterConfig.fDistanceOfMagnification3 )
		{
			fFinalMagnification = 3.0f;
		}
		else if( monsterConfig.fDistanceOfMagnification3 < fDistance && fDistance <= monsterConfig.fDistanceOfMagnification5 )
		{
			fFinalMagnification = 5.0f;
		}
		else
		{
			fFinalMagnification = 10.0f;
		}
		
		return fFinalMagnification;
	}

	public void Update()
	{
		if( paused ) return;

		if( controllValue.fElapsedTimeAfterSpawn >= GetSpawnIntavalTimeOfMonster() )
		{
			// While a jack group is active the row is skipped, but the timer still resets and the
			// next interval is rolled, so skipped rows are not made up later.
			if(inGameMgr.jackController.AppearedJackGroup() == false)
			{
				SpwanMonster();
			}
			
			controllValue.fElapsedTimeAfterSpawn = 0;
			this.UpdateNextMonsterSpawnTime();
		}
		
		// The timer is added after the check, so it counts from the frame after a reset.
		controllValue.fElapsedTimeAfterSpawn += Time.deltaTime;
	}

	void SpwanMonster()
	{
		// The pattern is chosen before positions are computed, because GetMonsterSpwanPosition
		// reads it.
		this.UpdateMonsterPattern();

		shuffleNumber.Shuffle();
		bool appliedFriendSpwan = false;
		int friendSpwanIndex = 0;
		
		// At most one jail is attached per row, to a random slot.
		if(friendInJailWaitingList.Count > 0)
		{
			appliedFriendSpwan = true;
			friendSpwanIndex = UnityEngine.Random.Range(0,monsterConfig.monsterCountAtLine);
		}
		
		for(int i = 0; i < monsterConfig.monsterCountAtLine; ++i)
		{
		    // spawn
		    var monster = (Monster)monsterMgr.InstantiateComponent(monsterPref.GetComponent<Monster>());
			
			// Initialize monster
			int suffledNumber = shuffleNumber.GetNumberByIndex(i);
			// Slot i fixes the column, while the shuffled number picks which of the five level
			// entries that column gets, so levels land in random columns.
			monster.InitializeForReuse(controllValue.currentLineNumber, i, GetLevelInfoByIndex(suffledNumber));
			spawnInfoAtLine.AddMonsterAtLine(monster, this.GetMonsterPattern());
			
			// set random position
			float fUpDownOffset;
			float fLeftRightOffset;
			this.GetMonsterSpwanPosition(i, out fLeftRightOffset, out fUpDownOffset);
		    monster.transform.parent = td2dCameraAnchor.transform;
		    monster.transform.localPosition = new Vector3(fLeftRightOffset, fUpDownOffset, monster.transform.localPosition.z);

			if(appliedFriendSpwan && friendSpwanIndex == i)
			{
				FriendInJail jail = friendInJailWaitingList[0];
				friendInJailWaitingList.RemoveAt(0);//remove the item

				// Attach hero and monster
				jail.gameObject.SetActive(true);
				friendInJailDisplayedList.Add(jail.GetInstanceID(), jail);
				Vector3 monsterPos = monster.transform.position;
				// The jail sits offset from the monster's world position, 22 right, 50 down and 5
				// nearer in z, and is then parented so that it moves with the monster.
				Vector3 jailPos = new Vector3(monsterPos.x + 22.0f, monsterPos.y - 50.0f, monsterPos.z - 5f);
				jail.transform.localPosition = jailPos;
				jail.transform.parent = monster.transform;
				monster.SettingAttachFriendObjectID(jail.GetInstanceID()); // setting attached friend object
			}
		}

		// Each row gets a unique line number that all-clear and explosion lookups use.
		++controllValue.currentLineNumber;
	}

	/// <summary>
	/// X is always the column centre, left + 64 + 128 × slot. V_Pattern raises y by 128 × |2 −
	/// slot| (256, 128, 0, 128, 256), Inverse_V by 0, 128, 256, 128, 0, Diagonal by 128 × slot, and
	/// InverseDiagonal by 128 × (4 − slot). The default case places the row at the bottom edge.
	/// </summary>
	bool GetMonsterSpwanPosition(int monsterSpwanPos, out float fSpwanPosX, out float fSpwanPosY)
	{
		MonsterConfig.MonsterPattern ePattern = this.GetMonsterPattern();
		switch( ePattern )
		{
				case MonsterConfig.MonsterPattern.Horizontal:	
					fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128*monsterSpwanPos);
					fSpwanPosY = InGameInfo.GetUpLocalPositionY();
					break;

                case MonsterConfig.MonsterPattern.V_Pattern:
					int SpwanLineIndex1 = Math.Abs(2-monsterSpwanPos);
					fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128*monsterSpwanPos);
					fSpwanPosY = InGameInfo.GetUpLocalPositionY() + (128*SpwanLineIndex1);
					break;

				case MonsterConfig.MonsterPattern.Inverse_V:
					int SpwanLineIndex2 = monsterSpwanPos;
					if(monsterSpwanPos > 2) SpwanLineIndex2 = 4 - monsterSpwanPos;
					fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128*monsterSpwanPos);
					fSpwanPosY = InGameInfo.GetUpLocalPositionY() + (128*SpwanLineIndex2);
					break;

				case MonsterConfig.MonsterPattern.Diagonal:
					fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128*monsterSpwanPos);
					fSpwanPosY = InGameInfo.GetUpLocalPositionY() + (128*monsterSpwanPos);
					break;

				case MonsterConfig.MonsterPattern.InverseDiagonal:
					int SpwanLineIndex3 = 4 - monsterSpwanPos;
					fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128*monsterSpwanPos);
					fSpwanPosY = InGameInfo.GetUpLocalPositionY() + (128*SpwanLineIndex3);
					break;

				default:						
					fSpwanPosX = InGameInfo.GetLeftLocalPositionX() + 64 + (128*monsterSpwanPos);
					fSpwanPosY = InGameInfo.GetDownLocalPositionY();
					break;
		}
		
		return true;
	}
	
	public void	StartGame()
	{
        controllValue.fElapsedTimeAfterSpawn = 0.0f;
        controllValue.currentLineNumber = 0;
        controllValue.fCurrSpawnTimeOfMonster = GetDefaultMonsterSpawnIntavalTime();
        // The starting speed makes a monster cover 960 pixels per spawn interval: 960 / 1.7 ≈
        // 564.7 per second.
        controllValue.fCurrMonsterSpeed = GetDefaultMonsterPixelSpeedPerSec() / controllValue.fCurrSpawnTimeOfMonster;
        controllValue.fDivideSpawnTime = 1.0f;
		controllValue.fSpawnTimeOfMonsterByUsedItem = 0.0f;

        controllProba.fMagnificationOfDropCandyProba = 1.0f;
        controllProba.fMagnificationOfDropItemProba = 1.0f;
        // The additional drop values act as multipliers in CalculateMonsterDropProba, so they
        // start at 1, and AddCandyDropProbabillity and AddItemDropProbabillity add to them.
        controllProba.fAdditionalCandyDropProba = 1.0f;
        controllProba.fAdditionalItemDropProba = 1.0f;

        controllProba.fCriticalProba = 3.0f;
        controllProba.fLuckyShotProba = 1.0f;
        controllProba.fShortSpawnProba = 0.0f;
        controllProba.fRandomPatternProba = 0.0f;

        monsterScore.killMonsterCount = 0;
        monsterScore.fMonsterScore = 0.0f;
        monsterScore.fFriendBonusScore = 0.0f;
		monsterScore.fAddedMonsterScoreByItem = 0.0f;
        monsterScore.fMagnificationOfMonsterScore = 1.0f;
		enabledMagicPotion = false;

		// At stage 0 every level entry is 0.
		this.UpdateMonsterLevelList(0);
		
		spawnInfoAtLine.ClearAll();

		// Rebuilds every level's drop table with the multipliers just reset.
		this.CalculateMonsterDropProba();
	}

	public void UpdateWaveStage(float fCurrnetWaveStage)
	{
		this.UpdateMonsterLevelList((int)fCurrnetWaveStage);
	}

	public void UpdateNextMonsterSpawnTime()
	{
		float fCurrnetWaveStage = inGameMgr.GetWaveStage();

		// Below stage 3 the divisor is left as it is (1.0 after StartGame).
		if( fCurrnetWaveStage >= 3f )
		{
			if( IsShortSpawn() )
			{
				controllValue.fDivideSpawnTime = 1.5f;
			}
			else
			{
				controllValue.fDivideSpawnTime = 1.0f;
			}
		}
	}
	
	public void UpdateMonsterPattern()
	{
		float fCurrnetWaveStage = inGameMgr.GetWaveStage();
		
		if( fCurrnetWaveStage >= 3f )
		{
			if( InGameInfo.proba.IsWinning(controllProba.fRandomPatternProba) )
			{
				// Picks any pattern below PatternEnd, which can again be Horizontal.
				controllValue.eMonsterPattern = (MonsterConfig.MonsterPattern)UnityEngine.Random.Range(0, (int)MonsterConfig.MonsterPattern.PatternEnd);
			}
			else
			{
				controllValue.eMonsterPattern = MonsterConfig.MonsterPattern.Horizontal;
			}
		}
		else
		{
			controllValue.eMonsterPattern = MonsterConfig.MonsterPattern.Horizontal;
		}
	}

	public int GetLevelFromListByIndex(int index)
	{
		// An index past the list returns level 0.
		if(monsterLevelList.Count <= index) return 0;
		return monsterLevelList[index];
	}

	public MonsterLevelInfo GetLevelInfoByIndex(int index)
	{
		int levelIndex = this.GetLevelFromListByIndex(index);
		return this.GetMonsterLevelInfo(levelIndex);
	}

	public bool IsShortSpawn()
	{
		return InGameInfo.proba.IsWinning(controllProba.fShortSpawnProba);
	}

	/// <summary>
	/// The first four entries spread the stage across levels: base stage / 4, plus 1 for the first
	/// stage % 4 entries. The fifth entry is 0 before stage 13, 1 at 13, and then 1 + (stage − 13)
	/// / 8. For example, stage 14 gives [4, 4, 3, 3, 1]. Every entry is capped at limitLevel (9).
	/// </summary>
	void UpdateMonsterLevelList(int currentWaveStage)
	{
		monsterLevelList.Clear();

		int sameLevelsCount = currentWaveStage / 4;
		int anotherLevelCount = currentWaveStage % 4;

		for(int i=0; i<4; ++i)
		{
            int level;
			if(anotherLevelCount > i)
			{
                level = sameLevelsCount + 1;
			}
			else
			{
                level = sameLevelsCount;
			}

			if(level > this.GetLimitLevel()) level = this.GetLimitLevel();
			monsterLevelList.Add(level);
		}

		int tempLevel = 0;
		int tempWaveStage = currentWaveStage - 13;
		if(tempWaveStage < 0)
		{
			tempLevel = 0;
		}
		else if(tempWaveStage == 0)
		{
            tempLevel = 1;
		}
		else
		{
			tempLevel = 1 + (tempWaveStage / 8);
		}
		if(tempLevel > this.GetLimitLevel()) tempLevel = this.GetLimitLevel();
		monsterLevelList.Add(tempLevel);
	}

	public void EndGame()
	{
		// Destroys only jails that were never shown; jails already attached to monsters are left
		// alone here.
		for(int i=0; i<friendInJailWaitingList.Count; ++i)
		{
			FriendInJail jail = friendInJailWaitingList[i];
			this.DestoryFriendInJail(jail);
		}
		friendInJailWaitingList.Clear();
	}

	public void MonsterDead(Monster monster)
	{
		// Uses the same from-top distance as the steal line, measured in world y.
		float fDistanceFromTop = InGameInfo.GetScreenHeight() - monster.transform.position.y;
		float fScore = this.GetDefaultScoreOfMonster(monster.GetLevel());

		if(enabledMagicPotion == false)
		{
			float fScoreMagnification = this.GetScoreMagnificationByDistance(fDistanceFromTop);
			
			string text;
			// The text shows the base score, plus the multiplier when it is above 1. For example,
			// a level-2 card (30) at distance 400 shows "30 x3" and then counts as 90.
			if( fScoreMagnification == 1.0f )
				text = string.Format("{0}", fScore);
			else
				text = string.Format("{0} x{1}", fScore, (int)fScoreMagnification);
		
			inGameMgr.effectController.UseIndependentTextEffect(text, monster.GetHpBarPosition(), 1.2f, 1.3f, TextAnchor.MiddleCenter);
			fScore *= fScoreMagnification;
		}


		if( monster.IsAttachedFriendObject )
		{
			FriendInJail friendInJail = null;
			// The friend bonus, item reward and sound apply only while the jail is still in the
			// displayed list. A monster carrying a jail does not get the regular reward drop.
			if(friendInJailDisplayedList.TryGetValue( monster.AttachedFriendObjectID, out friendInJail ) == true)
			{
				friendInJail.ReleaseFromMonster();
				this.AddFriendBonusScore(friendScoreConfig.fFriendMonsterBonus);
				inGameMgr.dropController.DropItemReward(monster);
				inGameMgr.soundController.PlayOneShotSound(SoundType.FriendSave);
				
			}
		}
		else
		{
			inGameMgr.dropController.DropRewardObject(monster);
		}

		// The count still includes this monster because EraseMonsterAtLine runs afterwards, so 1
		// means it is the last one alive in its row. The bonus is half of the row's summed default
		// scores.
		if(spawnInfoAtLine.GetAliveCountAtLine(monster.GetLineNumber()) == 1)
		{
			float fAllClearBonusScore = spawnInfoAtLine.GetSumOfDefaultScoreAtLine(monster.GetLineNumber()) * this.GetScoreMagnificationByAllClear();
			fScore += fAllClearBonusScore;
			inGameMgr.effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_AllClear, new Vector3(0, 200, 0), 1.0f);
		}

		spawnInfoAtLine.EraseMonsterAtLine(monster);

		// The base score goes to the monster score, and only the extra from the multiplier goes to
		// the item score. For example, 90 × 1.5 adds 90 and 45.
		float fMagnifiyFinalScore = fScore * monsterScore.fMagnificationOfMonsterScore;
		this.AddMonsterScore(fScore);
		this.AddMonsterSocreByItem(fMagnifiyFinalScore-fScore);
	}

	public void CheckMonsterStolen(Monster monster)
	{
		if(monster == null) return;

		// Only a stealer character can steal, with a 10% roll per monster as it crosses the steal
		// line.
		if( inGameMgr.playerController.IsStealer() && InGameInfo.proba.IsWinning(10) )
		{
			monster.Stolen();
			inGameMgr.dropController.DropRewardObject(monster);
			
			// animation
			Vector3 eff_pos = monster.transform.localPosition;
			inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_MonsterDead, eff_pos, new Color(0.54f,0.55f,0.9f,1) );
			inGameMgr.soundController.PlayOneShotSound(SoundType.HatterSteal);
			
			// Each z step places the next effect slightly nearer so that they layer in order.
			eff_pos.z -= 0.01f;
			inGameMgr.effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_Steal_Base, eff_pos, 0.5f);
			eff_pos.y += 50;
			eff_pos.z -= 0.01f;
			inGameMgr.effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_Steal_Whirl, eff_pos, 0.5f);
		}
	}

	public void DestroyMonster(Monster monster)
	{
		// Used both for deaths and for monsters falling off the bottom. An attached jail is
		// flagged to die on its next update.
		if( monster.IsAttachedFriendObject )
		{
			FriendInJail friendInJail = null;
			if(friendInJailDisplayedList.TryGetValue( monster.AttachedFriendObjectID, out friendInJail ) == true)
			{
				friendInJail.SetWillDieDuringUpdate();
			}
		}
		
		monsterMgr.ReleaseComponent( monster );
	}

	public void DestoryAllMonsterInScene()
	{
		spawnInfoAtLine.SetWillDieOfAllMonster();
	}

	public bool AddFriendInJailWaitingList(FacebookUser ranker, tk2dSpriteCollectionData collectionData, bool isRival)
	{
		if(ranker != null && collectionData != null)
		{
			// The jail stays inactive until SpwanMonster attaches it to a row.
			FriendInJail jail = UnityEngine.Object.Instantiate(jailPref.GetComponent<FriendInJail>()) as FriendInJail;
			jail.SettingFriendInfomation(collectionData, isRival);
			jail.gameObject.SetActive(false);
			friendInJailWaitingList.Add(jail);
			
			return true;
		}
		
		return false;
	}

	public void DestoryFriendInJail(FriendInJail friendInJail)
	{
		// The instance ID key matches the one used when the jail was displayed.
		friendInJailDisplayedList.Remove(friendInJail.GetInstanceID());
		inGameMgr.EndUseFriendPicture();
		UnityEngine.Object.DestroyObject( friendInJail.gameObject );
	}

	public void EnableResuurection(bool enable)
	{

	}

	public void EnableMagicPotion(bool enable)
	{
		enabledMagicPotion = enable;
	}

	public void EnableDreamingTwo(bool enable)
	{
		if(enable == true)
		{
			// Both Dreaming items set the same 0.3 s override, and disabling either one clears it.
			// The change takes effect at the next SettingMonsterControllData.
			controllValue.fSpawnTimeOfMonsterByUsedItem = 0.3f;
		}
		else
		{
			controllValue.fSpawnTimeOfMonsterByUsedItem = 0.0f;
		}
	}

	public void EnableDreamingOne(bool enable)
	{
		if(enable == true)
		{
			controllValue.fSpawnTimeOfMonsterByUsedItem = 0.3f;
		}
		else
		{
			controllValue.fSpawnTimeOfMonsterByUsedItem = 0.0f;
		}
	}

	void EnablePause(bool enable)
	{
		paused = enable;
	}

	public MonsterLevelInfo GetMonsterLevelInfo(int levelIndex)
	{
		MonsterLevelInfo info = null;
	    // Returns null for an unknown level.
	    monsterLevelInfoList.TryGetValue(levelIndex, out info);
		return info;
	}

	public float GetDefaultScoreOfMonster(int levelIndex)
	{
		float score = 0.0f;
		MonsterLevelInfo monsterLevelInfo = null;
		if( monsterLevelInfoList.TryGetValue(levelIndex, out monsterLevelInfo) == true)
		{
			score = monsterLevelInfo.fScore;
		}

		return score;
	}

	public void SettingMonsterControllData()
	{
		// setup spawn delay time
        controllValue.fCurrSpawnTimeOfMonster = GetDefaultMonsterSpawnIntavalTime () - (GetMonsterIncreaseSpawnTimePerWave() * (inGameMgr.GetWaveStageForSpeedControll() + inGameMgr.GetAddWaveStageOfUsedItem()));
        // At stage 6, for example, this gives 10 for short spawn and 20 for random pattern, which
        // are then capped at 10 and 25.
        controllProba.fShortSpawnProba = (inGameMgr.GetWaveStage()/3)*5;
        controllProba.fRandomPatternProba = (inGameMgr.GetWaveStage ()/3)*10;
       
        if(controllProba.fRandomPatternProba > monsterConfig.fMaxRandomPatternProba)
        {
        	controllProba.fRandomPatternProba = monsterConfig.fMaxRandomPatternProba;
        }

        if(controllProba.fShortSpawnProba > monsterConfig.fMaxShortSpawnProba)
        {
         	controllProba.fShortSpawnProba = monsterConfig.fMaxShortSpawnProba;
        }

        if(controllValue.fCurrSpawnTimeOfMonster < monsterConfig.fLimitTimeOfIncreaseMonsterSpwanTime)
        {
         	controllValue.fCurrSpawnTimeOfMonster = monsterConfig.fLimitTimeOfIncreaseMonsterSpwanTime;
        }

		if(controllValue.fSpawnTimeOfMonsterByUsedItem > 0.0f)
		{
		 	// The item override replaces the floored value, even though it is below the floor.
		 	controllValue.fCurrSpawnTimeOfMonster = controllValue.fSpawnTimeOfMonsterByUsedItem;

		}
		
        // Up to the limit wave, speed stays 960 divided by the spawn time. After it, the base is
        // frozen at the limit wave's value and 10 is added per extra wave, so 3 waves past the
        // limit add 30.
        if(inGameMgr.GetWaveStageForSpeedControll() <= inGameMgr.GetLimitWaveOfIncreaseSpeed())
        {
			controllValue.fCurrMonsterSpeed = GetDefaultMonsterPixelSpeedPerSec() / controllValue.fCurrSpawnTimeOfMonster;
        }
        else
        {
			if(controllValue.fSpawnTimeOfMonsterByUsedItem > 0.0f)
			{
				controllValue.fCurrMonsterSpeed = GetDefaultMonsterPixelSpeedPerSec() / controllValue.fCurrSpawnTimeOfMonster;
			}
			else
			{
				controllValue.fCurrMonsterSpeed = GetDefaultMonsterPixelSpeedPerSec() / (GetDefaultMonsterSpawnIntavalTime () - (GetMonsterIncreaseSpawnTimePerWave()* inGameMgr.GetLimitWaveOfIncreaseSpeed()));
			}
        	
			float fAddMonsterSpeed = 0.0f;
			fAddMonsterSpeed += 10 * (inGameMgr.GetWaveStageForSpeedControll() - inGameMgr.GetLimitWaveOfIncreaseSpeed());
			controllValue.fCurrMonsterSpeed += fAddMonsterSpeed;
        }
	}
	
	private void InitializeMonsterLevelInfo()
	{
		// Ten levels keyed 0 to 9; each name is used to build the clip names in Monster.
		monsterLevelInfoList = new Dictionary<int, MonsterLevelInfo>();
		
		MonsterLevelInfo info = new MonsterLevelInfo();
		info.level = 0;
		info.fHp = 30.0f;
		info.fScore = 10.0f;
		info.name = "CardLv1";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 4.0f;
                info.defaultDropProba.gold3 = 1.0f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 1;
		info.fHp = 110.0f;
		info.fScore = 20.0f;
		info.name = "CardLv2";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 3.5f;
                info.defaultDropProba.gold3 = 1.5f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 2;
		info.fHp = 170.0f;
		info.fScore = 30.0f;
		info.name = "CardLv3";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 3.0f;
                info.defaultDropProba.gold3 = 2.0f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 3;
		info.fHp = 250.0f;
		info.fScore = 40.0f;
		info.name = "CardLv4";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 2.5f;
                info.defaultDropProba.gold3 = 2.0f;
                info.defaultDropProba.gold4 = 0.5f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 4;
		info.fHp = 310.0f;
		info.fScore = 50.0f;
		info.name = "CardLv5";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 2.0f;
                info.defaultDropProba.gold3 = 2.0f;
                info.defaultDropProba.gold4 = 0.9f;
                info.defaultDropProba.gold5 = 0.1f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 5;
		info.fHp = 380.0f;
		info.fScore = 60.0f;
		info.name = "CardLv6";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 2.0f;
                info.defaultDropProba.gold3 = 1.6f;
                info.defaultDropProba.gold4 = 1.0f;
                info.defaultDropProba.gold5 = 0.3f;
                info.defaultDropProba.gold6 = 0.1f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 6;
		info.fHp = 450.0f;
		info.fScore = 70.0f;
		info.name = "CardLv7";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 1.5f;
                info.defaultDropProba.gold3 = 1.5f;
                info.defaultDropProba.gold4 = 1.3f;
                info.defaultDropProba.gold5 = 0.5f;
                info.defaultDropProba.gold6 = 0.2f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 7;
		info.fHp = 500.0f;
		info.fScore = 80.0f;
		info.name = "CardLv8";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 1.0f;
                info.defaultDropProba.gold3 = 1.0f;
                info.defaultDropProba.gold4 = 1.5f;
                info.defaultDropProba.gold5 = 1.0f;
                info.defaultDropProba.gold6 = 0.5f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 8;
		info.fHp = 530.0f;
		info.fScore = 90.0f;
		info.name = "CardLv9";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 0.5f;
                info.defaultDropProba.gold3 = 1.0f;
                info.defaultDropProba.gold4 = 1.5f;
                info.defaultDropProba.gold5 = 1.2f;
                info.defaultDropProba.gold6 = 0.8f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
		
		info = new MonsterLevelInfo();
		info.level = 9;
		info.fHp = 580.0f;
		info.fScore = 100.0f;
		info.name = "CardLv10";
		info.defaultDropProba.gold1 = 93.0f;
                info.defaultDropProba.gold2 = 0.2f;
                info.defaultDropProba.gold3 = 0.5f;
                info.defaultDropProba.gold4 = 2.0f;
                info.defaultDropProba.gold5 = 1.5f;
                info.defaultDropProba.gold6 = 0.8f;
                info.defaultDropProba.item = 2.0f;
		monsterLevelInfoList.Add(info.level, info);
	}

	private void InitializeConfig()
	{
		monsterConfig.monsterCountAtLine = 5;
		monsterConfig.fPixelSpeedPerSec = 960.0f;
		monsterConfig.fSpawnIntavalTime = 1.7f;
		monsterConfig.increaseSpawnTimePerWave = 0.05f;
		monsterConfig.limitLevel = 9;
		monsterConfig.fDistanceOfMagnification1 = 180;
		monsterConfig.fDistanceOfMagnification2 = 345;
		monsterConfig.fDistanceOfMagnification3 = 480;
		monsterConfig.fDistanceOfMagnification5 = 535;
		monsterConfig.fAllClearMag = 0.5f;

		monsterConfig.fMaxRandomPatternProba = 25.0f;
		monsterConfig.fMaxShortSpawnProba = 10.0f;
        	// The spawn-time floor is the interval reached at the limit wave: 1.7 − 0.05 × limit
        	// wave.
        	monsterConfig.fLimitTimeOfIncreaseMonsterSpwanTime = monsterConfig.fSpawnIntavalTime - (monsterConfig.increaseSpawnTimePerWave * inGameMgr.GetLimitWaveOfIncreaseSpeed());
	
		friendScoreConfig.fFriendMonsterBonus = 200.0f;
	}

	private void InitializeControllData()
	{
		controllProba = new MonsterControllProbabillity();
		monsterScore = new MonsterScore();
		controllValue = new MonsterControllValue();
	}

	/// <summary>
	/// For each level, gold2 to gold6 are scaled by the two candy multipliers, the item chance by
	/// the two item multipliers, and gold1 receives the remainder of 100. With level 0 defaults the
	/// others sum to 4 + 1 + 2 = 7, so gold1 gets 93. With a candy multiplier of 2 they sum to 12,
	/// so gold1 gets 88.
	/// </summary>
	private void CalculateMonsterDropProba()
	{
		foreach (KeyValuePair<int,MonsterLevelInfo> pair in monsterLevelInfoList) {
			MonsterLevelInfo info = pair.Value;

			info.goldItemDropProbaTable.Clear();
			float fSum = 0.0f;

			float fGold2Proba = info.defaultDropProba.gold2 * controllProba.fMagnificationOfDropCandyProba * controllProba.fAdditionalCandyDropProba;
			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Gold2, fGold2Proba);
			fSum += fGold2Proba;

			float fGold3Proba = info.defaultDropProba.gold3 * controllProba.fMagnificationOfDropCandyProba * controllProba.fAdditionalCandyDropProba;
			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Gold3, fGold3Proba);
			fSum += fGold3Proba;

			float fGold4Proba = info.defaultDropProba.gold4 * controllProba.fMagnificationOfDropCandyProba * controllProba.fAdditionalCandyDropProba;
			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Gold4, fGold4Proba);
			fSum += fGold4Proba;

			float fGold5Proba = info.defaultDropProba.gold5 * controllProba.fMagnificationOfDropCandyProba * controllProba.fAdditionalCandyDropProba;
			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Gold5, fGold5Proba);
			fSum += fGold5Proba;

			float fGold6Proba = info.defaultDropProba.gold6 * controllProba.fMagnificationOfDropCandyProba * controllProba.fAdditionalCandyDropProba;
			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Gold6, fGold6Proba);
			fSum += fGold6Proba;

			float fItemProba = info.defaultDropProba.item * controllProba.fMagnificationOfDropItemProba * controllProba.fAdditionalItemDropProba;
			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Item, fItemProba);
			fSum += fItemProba;

			info.goldItemDropProbaTable.AddProbaInTable((int)GoldAndItemDropIndex.Gold1, (100.0f - fSum));
		}
	}
	
	public void IncreaseMagnificationOfCandyDrop(float fMagnification)
	{
		// This replaces the multiplier rather than adding to it, then rebuilds every table.
		controllProba.fMagnificationOfDropCandyProba = fMagnification;
		CalculateMonsterDropProba();
	}
	
	public void IncreaseMagnificationOfItemDrop(float fMagnification)
	{
		controllProba.fMagnificationOfDropItemProba = fMagnification;
		CalculateMonsterDropProba();
	}

	public void AddCandyDropProbabillity(float amount)
	{
		controllProba.fAdditionalCandyDropProba += amount;
		CalculateMonsterDropProba();
	}

	public void AddItemDropProbabillity(float amount)
	{
		controllProba.fAdditionalItemDropProba += amount;
		CalculateMonsterDropProba();
	}
	
	public void IncreaseCritical(float amount)
	{
		// The increase compounds: 3 with an amount of 0.5 becomes 4.5.
		controllProba.fCriticalProba *= 1.0f + amount;
	}

	public void IncreaseLuckyShot(float amount)
	{
		controllProba.fLuckyShotProba *= 1.0f + amount;
	}

	public void IncreaseMagnificationOfMonsterScore(float fAmount)
	{
		// The score multiplier grows additively from 1.0.
		monsterScore.fMagnificationOfMonsterScore += fAmount;
	}

	public void ExplosionDamage(float fOriginDamage, Monster monster)
	{
		// Neighbours in the row take half of the original damage.
		float fDamage = fOriginDamage * 0.5f;
		spawnInfoAtLine.ExplosionDamage(fDamage, monster.GetLineNumber(), monster.GetPositionIndex());
	}
}
