/*
 * Picks one index from weighted percent entries, or notWinningIndex when the roll lands beyond
 * their total. Each entry stores the running total of the percents added so far, so the entries
 * form consecutive slices of the roll range.
 */
using UnityEngine;
using System.Collections.Generic;

//first, add all indexs proba.
//then get random index that win.
// if win : index
// if not win : -1 //for not winning;

public class ProbaTable {
	public const int notWinningIndex = -1;
	private Dictionary<int, float> probaSectionList;
	private int maxiumNumber;
	private float fUnitProba;
	private float fSumOfProba;
	
	public ProbaTable(float fUnitProbability) {
		probaSectionList = new Dictionary<int, float>();
		fUnitProba = fUnitProbability;
		maxiumNumber = Mathf.RoundToInt(100.0f / fUnitProba);
	}
	public void AddProbaInTable(int index, float fProba) {
		if(fProba == 0.0f) {
			return;
		}
		fSumOfProba += fProba;
		// With unit 1 (100 steps), adding 20% and then 30% stores thresholds 20 and 50, and a roll
		// of 35 selects the second index.
		float fThreadHold = maxiumNumber / (100.0f / fSumOfProba);
		// Adding an index that is already in the table throws.
		probaSectionList.Add(index, fThreadHold);
	}
	
	public int GetWinningIndex() {
		// The integer overload of Random.Range excludes its upper bound, so rolls run from 0 to
		// maxiumNumber - 1.
		float randomNumber = Random.Range(0, maxiumNumber);
		int resultIndex = notWinningIndex;
		bool isFirstEntry = true;
		float fBeforeThreadHold = 0.0f;
		foreach(KeyValuePair<int, float> item in probaSectionList) {
			if(isFirstEntry) {
				isFirstEntry = false;
				if(randomNumber < item.Value) {
					resultIndex = item.Key;
					break;
				}
			} else {
				if(fBeforeThreadHold <= randomNumber && randomNumber < item.Value) {
					resultIndex = item.Key;
					break;
				}
			}
			fBeforeThreadHold = item.Value;
		}
		return resultIndex;
	}
	
	public void Clear() {
		fSumOfProba = 0.0f;
		probaSectionList.Clear();
	}
}
