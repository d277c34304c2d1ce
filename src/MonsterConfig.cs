/*
 * Value struct of monster spawn, speed, distance-multiplier and probability settings, with a
 * nested enum of line patterns; it only stores data and has no methods.
 */
using UnityEngine;

public struct MonsterConfig 
{
	public enum MonsterPattern
	{
		Horizontal = 0,
		V_Pattern,
		Inverse_V,
		Diagonal,
		InverseDiagonal,
		/// <summary>
		/// PatternEnd follows the five patterns, so its value 5 equals their count.
		/// </summary>
		PatternEnd
	}	

	public int monsterCountAtLine;
	public float fPixelSpeedPerSec; // スクロールスピードを考慮しない絶対スピード
	public float fSpawnIntavalTime;
	public float increaseSpawnTimePerWave;
	public int limitLevel;
	public float fDistanceOfMagnification1; // 一番近いモンスターとの距離、それに対して１倍にする 
	public float fDistanceOfMagnification2;
	public float fDistanceOfMagnification3;
	public float fDistanceOfMagnification5;
	public float fAllClearMag;
	public float fMaxRandomPatternProba;
	public float fMaxShortSpawnProba;
	public float fLimitTimeOfIncreaseMonsterSpwanTime;
}
