/*
 * Loot tests play Fire level 2 with Tahu and call LootManager directly: they seed Random so drop
 * counts repeat, find orbs by scanning active LootableObject components and read the hero's
 * private energy counters by reflection.
 */
using System.Collections.Generic;

public class LootTests : GameTest
{
	private static PlayerController Hero
	{
		get { return EnemyManager.GetCurrentPlayer(); }
	}

	/// <summary>
	/// Reads a private int field of the current hero by name, such as mBlueEnergy.
	/// </summary>
	private static int Energy(string aField)
	{
		return (int)typeof(PlayerController).GetField(aField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Hero);
	}

	private static List<LootableObject> ActiveOrbs()
	{
		return new List<LootableObject>(UnityEngine.Object.FindObjectsOfType<LootableObject>());
	}

	private static void StartLevel()
	{
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		LegoScreenManager.Instance.PlayLevel(GameEnums.ELEMENTS.FIRE, 2);
		Run(0.2f);
	}

	[Fact]
	public void LootSetsDropBlueOrGoldOrbsFromThePoolAtThePosition()
	{
		StartLevel();
		// Seed 7 fixes the rolls: ten BOSS_SPIDER drops give 10 to 20 blue orbs, all placed at the
		// drop point with y 0.8 whatever the given height, some thrown upward at 4 or more.
		Random.InitState(7);
		for (int i = 0; i < 10; i++)
		{
			LootManager.Instance.ProduceLoot(LootManager.ELootSet.BOSS_SPIDER, new Vector3(30f, 5f, 0f));
		}
		List<LootableObject> lOrbs = ActiveOrbs();
		Assert.InRange(lOrbs.Count, 10, 20);
		Assert.All(lOrbs, aOrb => Assert.Equal(LootManager.ELootable.BLUE_ORB, aOrb.m_LootableType));
		Assert.All(lOrbs, aOrb => Assert.Equal(new Vector3(30f, 0.8f, 0f), aOrb.transform.position));
		Assert.Contains(lOrbs, aOrb => aOrb.rigidbody.velocity.y >= 4f);

		// At 2 HP in the ruined city BOSS_SCORPIO drops exactly one golden orb, and with the
		// SPIDER_HARD drop the total grows by just that one orb.
		Hero.HP = 2;
		PlayerProfileManager.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.RUINED_CITY;
		LootManager.Instance.ProduceLoot(LootManager.ELootSet.BOSS_SCORPIO, new Vector3(-30f, 0f, 0f));
		Assert.Single(ActiveOrbs().FindAll(aOrb => aOrb.m_LootableType == LootManager.ELootable.GOLDEN_ORB));
		LootManager.Instance.ProduceLoot(LootManager.ELootSet.SPIDER_HARD, Vector3.zero);
		Assert.Equal(lOrbs.Count + 1, ActiveOrbs().Count);
		// Without a looter a drop still produces orbs; with every table entry's object cleared a
		// drop must still run without throwing.
		LootManager.Instance.Looter = null;
		LootManager.Instance.ProduceLoot(LootManager.ELootSet.BOSS_SPIDER, Vector3.zero);
		Assert.True(ActiveOrbs().Count > lOrbs.Count + 1);
		LootManager.Instance.m_BlueDropTable.ForEach(aEntry => aEntry.LootableObject = null);
		LootManager.Instance.m_GoldDropTable.ForEach(aEntry => aEntry.LootableObject = null);
		LootManager.Instance.ProduceLoot(LootManager.ELootSet.BOSS_SPIDER, Vector3.zero);
	}

	[Fact]
	public void DropTableRangesClampAndGrowWithTheCombo()
	{
		// A range past the table clamps to its last entry, so 5..9 over two entries picks the
		// second; an empty table gives null. Combo 12 at 5 per stage is 2 stages: min 0 + 2 × 0.5
		// = 1, max 1 + 2 × 1 = 3.
		List<LootManager.DropTableEntry> lTable = new List<LootManager.DropTableEntry> { new LootManager.DropTableEntry(), new LootManager.DropTableEntry() };
		LootManager.DropTableRange lRange = new LootManager.DropTableRange { Min = 5, Max = 9 };
		Assert.Same(lTable[1], lTable.GetOneInRange(lRange));
		Assert.Null(new List<LootManager.DropTableEntry>().GetOneInRange(lRange));
		LootManager.ComboBonus lBonus = new LootManager.ComboBonus { ComboCountPerStage = 5, MinRangeIncrementPerStage = 0.5f, MaxRangeIncrementPerStage = 1f };
		LootManager.DropTableRange lBonusRange = new LootManager.DropTableRange { Min = 0, Max = 1 }.ApplyComboBonus(lBonus, 12);
		Assert.Equal(1, lBonusRange.Min);
		Assert.Equal(3, lBonusRange.Max);
	}

	[Fact]
	public void PickupsGiveTheLooterEnergy()
	{
		// A pickup before any level, with no hero, must not throw. One small and one big orb of
		// each colour then give 6; the big blue gives 5 in the next test, so the small blue gives
		// 1.
		LootManager.Instance.OnTargetPickedUp(LootManager.ELootable.GOLDEN_ORB_BIG);
		StartLevel();
		LootManager.Instance.OnTargetPickedUp(LootManager.ELootable.BLUE_ORB);
		LootManager.Instance.OnTargetPickedUp(LootManager.ELootable.BLUE_ORB_BIG);
		LootManager.Instance.OnTargetPickedUp(LootManager.ELootable.GOLDEN_ORB);
		LootManager.Instance.OnTargetPickedUp(LootManager.ELootable.GOLDEN_ORB_BIG);
		Assert.Equal(6, Energy("mBlueEnergy"));
		Assert.Equal(6, Energy("mGoldEnergy"));
	}

	[Fact]
	public void OrbsLandAndFlyToTheLooterOrExpireBackToThePool()
	{
		StartLevel();
		// The orb 30 units away rises above 0.8, then settles kinematic between 1.1 and 1.7 high;
		// once the hero stands 2 units from it, it flies in, gives 5 blue energy and returns under
		// PoolManager, while the far one stays.
		GameObject lNear = LootManager.Instance.GetFromPool(new RData("Loot", "BlueOrbBig", typeof(GameObject)));
		lNear.GetComponent<LootableObject>().SpawnAt(Hero.transform.position + new Vector3(30f, 0f, 0f));
		GameObject lFar = LootManager.Instance.GetFromPool(new RData("Loot", "GoldenOrb", typeof(GameObject)));
		lFar.GetComponent<LootableObject>().SpawnAt(Hero.transform.position + new Vector3(-40f, 0f, 0f));
		Run(0.3f);
		Assert.True(lNear.transform.position.y > 0.8f);
		Run(1.5f);
		Assert.True(lNear.rigidbody.isKinematic);
		Assert.InRange(lNear.transform.position.y, 1.1f, 1.7f);
		Hero.transform.position = lNear.transform.position.ToZeroY() + new Vector3(2f, 0f, 0f);
		Run(1f);
		Assert.Equal(5, Energy("mBlueEnergy"));
		Assert.False(lNear.activeSelf);
		Assert.Same(PoolManager.Instance.transform, lNear.transform.parent);
		Assert.True(lFar.activeSelf);
		Assert.True(lFar.rigidbody.isKinematic);

		// Left alone 4 more seconds, the far orb expires back to the pool without giving gold, and
		// an orb fetched again is not kinematic.
		Run(4f);
		Assert.False(lFar.activeSelf);
		Assert.Equal(0, Energy("mGoldEnergy"));
		lFar = LootManager.Instance.GetFromPool(new RData("Loot", "GoldenOrb", typeof(GameObject)));
		Assert.False(lFar.rigidbody.isKinematic);
	}
}
