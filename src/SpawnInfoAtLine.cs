/*
 * Groups spawned monsters by line number so callers can track how many are alive on each line and
 * their summed default score, and can apply line-wide effects. Adding a monster creates the line's
 * entry on first use and fixes its spawn pattern then. Erasing a monster lowers the alive count
 * and removes the whole entry once the count reaches zero, after which queries for that line
 * return zero. Marking all lines to die and blast damage both work through the per-line record,
 * which only touches monsters that are still alive and not already marked.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnInfoAtLine
{
	/// <summary>
	/// Per-line record: aliveCount and sumOfDefaultScore grow as monsters are added, while
	/// monsterListAtLine keeps every monster added to the line.
	/// </summary>
	class LineInfo
	{
		public int					aliveCount;
		public float				sumOfDefaultScore;
		public MonsterConfig.MonsterPattern			monsterPattern;
		public List<Monster>		monsterListAtLine = new List<Monster>();

		public void SetWillDieOfAllMonster()
		{
			var monsterCount = monsterListAtLine.Count;
			for (int curMonsterIndex=0; curMonsterIndex<monsterCount; curMonsterIndex++)
			{
				var iterMonsterObject = monsterListAtLine[curMonsterIndex];

				if (iterMonsterObject.Alive () && iterMonsterObject.WillDieDuringUpdate == false)
				{
					iterMonsterObject.WillDieDuringUpdate = true;
				}
			}
		}

		public void ExplosionDamage(float fDamage, int hittedPositionIndex)
		{
			// Only lines spawned with the Horizontal pattern pass blast damage on to neighbours; every
			// other pattern takes none.
			if ( monsterPattern != MonsterConfig.MonsterPattern.Horizontal )
			{
				return;
			}

			var monsterCount = monsterListAtLine.Count;
			for (int curMonsterIndex=0; curMonsterIndex<monsterCount; curMonsterIndex++)
			{
				var iterMonsterObject = monsterListAtLine[curMonsterIndex];
				
				if (iterMonsterObject.Alive () && iterMonsterObject.WillDieDuringUpdate == false)
				{
					// 기준 몬스터의 오른쪽과 왼쪽에 있는 몬스터들중 HP가 남아있는 녀석들만 데미지를 입는다
					if ( iterMonsterObject.GetPositionIndex()==hittedPositionIndex-1 || iterMonsterObject.GetPositionIndex()==hittedPositionIndex+1 )
					{
						iterMonsterObject.Damaged(fDamage);
					}
				}
			}
		}
	}

	Dictionary<int, LineInfo> lineInfoList;
	public SpawnInfoAtLine()
	{
		lineInfoList = new Dictionary<int, LineInfo> ();
	}

	public void AddMonsterAtLine(Monster monster, MonsterConfig.MonsterPattern eMonsterPattern)
	{
		LineInfo lineInfo;

		if(lineInfoList.TryGetValue (monster.GetLineNumber(), out lineInfo) == false)
		{
			lineInfo = new LineInfo ();
			// The pattern comes from the first monster added to a line, and later calls for the
			// same line keep it.
			lineInfo.monsterPattern = eMonsterPattern;
			lineInfoList.Add(monster.GetLineNumber(), lineInfo);
		}

		if (lineInfo == null)
		{
			return;
		}
		lineInfo.monsterListAtLine.Add (monster);
		++lineInfo.aliveCount;
		lineInfo.sumOfDefaultScore += monster.GetScore();
	}

	public void EraseMonsterAtLine(Monster monster)
	{
		LineInfo lineInfo;

		if (lineInfoList.TryGetValue (monster.GetLineNumber(), out lineInfo) == false)
		{
			return;
		}
		// Erasing only lowers the count; the score sum and monster list stay until the whole line
		// entry is removed.
		--lineInfo.aliveCount;

		if (lineInfo.aliveCount <= 0)
		{
			ClearToLine (monster.GetLineNumber());
		}
	}
	
	public float GetSumOfDefaultScoreAtLine(int lineNumber)
	{
		LineInfo lineInfo;
	
		if (lineInfoList.TryGetValue (lineNumber, out lineInfo) == false)
		{
			return 0f;
		}
		return lineInfo.sumOfDefaultScore;
	}

	public void ClearAll()
	{
		lineInfoList.Clear ();
	}

	public int GetAliveCountAtLine(int lineNumber)
	{
		LineInfo lineInfo;

		if (lineInfoList.TryGetValue (lineNumber, out lineInfo) == false)
		{
			return 0; 
		}

		return lineInfo.aliveCount;
	}

	public void SetWillDieOfAllMonster()
	{
		var enumtaionInfo = lineInfoList.GetEnumerator ();

		while (enumtaionInfo.MoveNext ())
		{
			var lineInfo = enumtaionInfo.Current.Value;

			lineInfo.SetWillDieOfAllMonster ();
		}
	}

	void ClearToLine(int lineNumber)
	{
		lineInfoList.Remove (lineNumber);
	}

	// 폭발 데미지를 준다
	public void ExplosionDamage(float fDamage, int lineNumber, int positionIndex)
	{
		// 폭팔지점 중앙에서 -1, +1번 를 체크해서 데미지를 건다

		LineInfo lineInfo;
		if (lineInfoList.TryGetValue (lineNumber, out lineInfo) == false)
		{
			return;
		}
		lineInfo.ExplosionDamage (fDamage, positionIndex);
	}
}
