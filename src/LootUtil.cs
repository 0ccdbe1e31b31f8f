/*
 * Picks drop-table entries inside a range shifted by combo stages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class LootUtil
{
	public static LootManager.DropTableEntry GetOneInRange(this List<LootManager.DropTableEntry> aDropTable, LootManager.DropTableRange aRange)
	{
		if (aDropTable.Count <= 0)
		{
			return null;
		}
		// Int Random.Range excludes its upper bound, so Max+1 makes Max reachable; a result past
		// the table's end is clamped to its last index.
		int lIndex = Mathf.Clamp(UnityEngine.Random.Range(aRange.Min, aRange.Max+1), 0, aDropTable.Count-1);
		
		return aDropTable[lIndex];
	}
	
	
	public static LootManager.DropTableRange ApplyComboBonus(this LootManager.DropTableRange aRange, LootManager.ComboBonus aBonus, int mComboCount)
	{
		LootManager.DropTableRange range = new LootManager.DropTableRange();
		range.Min = aRange.Min;
		range.Max = aRange.Max;

		// Only whole stages count and increments are truncated: 25 combos at 10 per stage give 2
		// stages, so a 0.5 Min increment adds 1.
		int lStagesAccomplished = mComboCount / aBonus.ComboCountPerStage;
		range.Min += (int)(aBonus.MinRangeIncrementPerStage*lStagesAccomplished);
		range.Max += (int)(aBonus.MaxRangeIncrementPerStage*lStagesAccomplished);
		
		return range;
	}
}
