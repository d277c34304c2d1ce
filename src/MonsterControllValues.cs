using UnityEngine;

public class MonsterControllProbabillity
{
	/// <summary>
	/// Item drop chance multiplier (from the ad balloon).
	/// </summary>
	public float fMagnificationOfDropItemProba;			// 아이템 확률 배율(애드벌룬에 의해서)
	public float fMagnificationOfDropCandyProba;		// 캔디 확률 배율(애드벌룬에 의해서)
	/// <summary>
	/// Extra chance that a candy monster appears (from an item).
	/// </summary>
	public float fAdditionalCandyDropProba;				// 캔디 몬스터가 등장하는 추가 확률(Item)
	public float fAdditionalItemDropProba;				// 아이템 몬스터가 등장하는 추가 확률(Item)
	public float fCriticalProba;						// 크리티컬 확률
	public float fLuckyShotProba;						// 럭키 샷 베이직 확률
	public float fShortSpawnProba;						// 숏 스폰 확률
	public float fRandomPatternProba;					// 랜덤 스폰 확률
}

public class MonsterScore
{
	public int killMonsterCount;
	public float fMonsterScore;
	public float fFriendBonusScore;
	public float fAddedMonsterScoreByItem;
	public float fMagnificationOfMonsterScore;
}

public class MonsterControllValue
{
	public int currentLineNumber;										
	/// <summary>
	/// Current monster spawn interval for the current spawn time.
	/// </summary>
	public float fCurrSpawnTimeOfMonster;								//! 현재 스폰 타임에 대한 몬스터 스폰 간격
	public float fCurrMonsterSpeed;										//! 현재 몬스터 스피드
	public float fDivideSpawnTime;										//! 몬스터의 스폰 시간 측정, 
	public float fElapsedTimeAfterSpawn;								//! 몬스터가 한번 나타난 후의 경과 간격
	public float fSpawnTimeOfMonsterByUsedItem;							//! 능력으로 인한 몬스터 스폰 간격
	public MonsterConfig.MonsterPattern eMonsterPattern;
}
