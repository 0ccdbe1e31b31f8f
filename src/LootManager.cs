/*
 * Turns an enemy's loot set into pooled pickups and credits picked-up orbs to the current looter.
 * ProduceLoot rolls each matching LootSetEntry once: first a drop chance, then gold or blue, then
 * a random pick from that table within a range shifted by the looter's combo count. Looter and
 * LooterTransform are set from outside; with no Looter, gold drops are allowed, the combo count
 * counts as zero and pickups are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class LootManager : MonoSingleton<LootManager>
{
	public List<DropTableEntry> m_BlueDropTable;
	public List<DropTableEntry> m_GoldDropTable;
	public List<LootSetEntry> m_LootSetTable;
	public ComboBonus m_RegularComboBonus;
	public ComboBonus m_SpecialComboBonus;

	public Transform LooterTransform {get;set;}
	
	public PlayerController Looter {get;set;}
	
	protected override void Init()
	{

	}

	public void AddToPool(GameObject aGameObject)
	{
		PoolManager.Instance.PoolObject(aGameObject);
	}
				
	public GameObject GetFromPool(RData aRData)
	{
		if (aRData == null)
		{
			return null;
		}	
				
		// The RData's name is the pool key, so loot prefabs are looked up by name.
		return PoolManager.Instance.GetObjectForType(aRData.name, false);
	}
	
	/// <summary>
	/// Each chosen drop entry spawns Amount objects from the pool at the same position. An entry
	/// whose LootableObject is null makes GetFromPool return null, and spawns nothing.
	/// </summary>
	public void ProduceLoot(ELootSet aLootSet, Vector3 aPos)
	{
		List<DropTableEntry> lLootDrop = GetLootDrop(aLootSet);
		for(int i=0; i < lLootDrop.Count; i++)
		{
			for(int j=0; j < lLootDrop[i].Amount; j++)
			{
				GameObject lObject = GetFromPool(lLootDrop[i].LootableObject);	
				if (lObject != null)
				{
					lObject.GetComponent<LootableObject>().SpawnAt(aPos);
				}
			}
		}
	}

	public void OnTargetPickedUp(ELootable aLootable)
	{
		if (Looter == null)
		{
			return;
		}

		// A big orb grants 5 energy and a small one 1.
		switch(aLootable)
		{
		case ELootable.BLUE_ORB:
			Looter.AddBlueEnergy(1);
			break;
		case ELootable.BLUE_ORB_BIG:
			Looter.AddBlueEnergy(5);
			break;
			
		case ELootable.GOLDEN_ORB:
			Looter.AddGoldEnergy(1);
			break;
		case ELootable.GOLDEN_ORB_BIG:
			Looter.AddGoldEnergy(5);
			break;
		}
	}
	

	
	private List<DropTableEntry> GetLootDrop(ELootSet aLootSet)
	{
		List<DropTableEntry> lootDrop = new List<DropTableEntry>();
		// Several table entries can share one loot set, and each is rolled on its own, so one call
		// can yield several drops or none.
		m_LootSetTable.FindAll(a => a.LootSet == aLootSet).ForEach(lootset => {
			DropTableEntry drop = GetDrop(lootset);
			if(drop != null)
			{
				lootDrop.Add(drop);
			}
		});

		return lootDrop;
	}
	
	
	private DropTableEntry GetDrop(LootSetEntry aLootSet)
	{
		// Drops when the chance is at least a roll in [0,1]: a chance of 0.3 drops about 30% of
		// the time, and 1.0 always drops.
		if (aLootSet.ChancesOfDropping < Random.Range(0.0f, 1.0f))
		{
			return null;
		}
		
		DropTableEntry lDropItem = null;
		int lComboCount = Looter != null ? Looter.ComboCount : 0;
		
		// A second, separate roll picks gold over blue, and only when IsAllowedToDropFromGoldTable
		// passes.
		if (IsAllowedToDropFromGoldTable() && aLootSet.ChancesOfGoldDrop >= Random.Range(0.0f, 1.0f))
		{
			//drop Gold
			LootUtil.GetOneInRange(m_GoldDropTable, aLootSet.GoldDropRange);
			lDropItem = LootUtil.GetOneInRange(m_GoldDropTable, LootUtil.ApplyComboBonus(aLootSet.GoldDropRange, GetComboBonus(), lComboCount));
		}
		else
		{
			//drop blue
			lDropItem = LootUtil.GetOneInRange(m_BlueDropTable, LootUtil.ApplyComboBonus(aLootSet.BlueDropRange, GetComboBonus(), lComboCount));
		}
		
		return lDropItem;
	}
	
	
	private bool IsAllowedToDropFromGoldTable()
	{
		if (Looter == null)
		{
			return true;
		}
		
		// Gold needs HP below 3 and the golden mask unlocked; at HP 3 gold is excluded, while
		// GetComboBonus then picks the special bonus.
		return Looter.HP < 3 && MonoSingleton<PlayerProfileManager>.Instance.IsGolenMaskUnlocked();
	}
	
	private ComboBonus GetComboBonus()
	{
		// The special bonus applies at exactly 3 HP, or whenever the current hero is
		// EKIMU_BLACKSMITH.
		if ((Looter != null && Looter.HP == 3) || MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero() == GameEnums.HEROES.EKIMU_BLACKSMITH)
		{
			return m_SpecialComboBonus;
		}
		
		return m_RegularComboBonus;
	}
	
	#region Enums
	public enum ELootSet
	{
		SPIDER_EASY,
		SPIDER_MED,
		SPIDER_HARD,
		
		SPIDER_SHIELD_EASY,
		SPIDER_SHIELD_MED,
		SPIDER_SHIELD_HARD,
		
		WARRIOR_MELEE_EASY,
		WARRIOR_MELEE_MED,
		WARRIOR_MELEE_HARD,
		
		WARRIOR_RANGED_EASY,
		WARRIOR_RANGED_MED,
		WARRIOR_RANGED_HARD,
		
		BOSS_SPIDER,
		BOSS_SCORPIO,
		BOSS_SLICER,
		BOSS_BASHER,
		BOSS_GRINDER,
	}
	
	public enum ELootable
	{
		BLUE_ORB,
		BLUE_ORB_BIG,
		GOLDEN_ORB,
		GOLDEN_ORB_BIG,
	}
	
	#endregion Enums
	#region DataClasses
	
	[System.Serializable]
	public class DropTableEntry 
	{
		public ELootable Item;
		/// <summary>
		/// Number of LootableObject copies spawned each time this entry drops.
		/// </summary>
		public int Amount;
		public RData LootableObject;
	}
	
	[System.Serializable]
	public class LootSetEntry
	{
		public ELootSet LootSet;
		[Range(0.0f,1.0f)]
		public float ChancesOfDropping;
		[Range(0.0f,1.0f)]
		public float ChancesOfGoldDrop;
		public DropTableRange BlueDropRange;
		public DropTableRange GoldDropRange;
	}
	
	[System.Serializable]
	public class DropTableRange
	{
		public int Min;
		public int Max;
	}

	[System.Serializable]
	public class ComboBonus
	{
		public int ComboCountPerStage;
		public float MinRangeIncrementPerStage;
		public float MaxRangeIncrementPerStage;
	}
	#endregion DataClasses
}
