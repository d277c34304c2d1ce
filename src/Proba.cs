/*
 * Decides a yes/no chance given in percent, rolled on a grid of whole steps set by the unit
 * probability.
 */
using UnityEngine;


public class Proba {
	private int maxiumNumber;
	private float fUnitProba;
	public Proba(float fUnitProbability) {
		fUnitProba = fUnitProbability;
		maxiumNumber = Mathf.RoundToInt(100.0f / fUnitProba);
	}
	
	public bool IsWinning(float fProba) {
		if(fProba > 100.0f) {
			fProba = 100.0f;
		}
		// With unit 0.1 there are 1000 steps, so 2.5% gives a threshold of 25 and rolls from 0 to
		// 24 win.
		float fThreadHold = maxiumNumber / (100.0f / fProba);
		int randomNumber = Random.Range(0, maxiumNumber);
		if(0 <= randomNumber && randomNumber < fThreadHold) {
			return true;
		}
		return false;
	}
}
