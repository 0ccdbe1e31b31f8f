/*
 * End-to-end boss fights driven through the same messenger events the game broadcasts. Listen
 * subscribes to boss and arena events and appends their names to m_Events in broadcast order. It
 * also records HP changes as "HP <value>" and keeps the transform sent with BOSS_BATTLE_WON. Each
 * boss test calls StartBossLevel before Listen, so only events from the battle onwards are
 * recorded. Fight then plays the battle by repeatedly moving the hero next to a target and
 * tapping, until a condition holds. The later assertions read the recorded events, the profile
 * state and the shown screens.
 */
using System.Collections.Generic;
using System.Reflection;

public class BossTests : GameTest
{
	/// <summary>
	/// Looked up from EnemyManager on every access rather than cached, so it always gives whatever
	/// player EnemyManager currently reports.
	/// </summary>
	private static PlayerController Hero
	{
		get { return EnemyManager.GetCurrentPlayer(); }
	}

	/// <summary>
	/// Order matters: the first test filters this list and compares it as an ordered sequence.
	/// </summary>
	private readonly List<string> m_Events = new List<string>();
	private Transform m_WonWith;

	private void Listen()
	{
		foreach (string lEvent in new[] { EventConstants.BOSS_START, EventConstants.BOSS_SHIELD_UP, EventConstants.BOSS_SHIELD_DOWN, EventConstants.BOSS_CHANGING_STAGE, EventConstants.ARENA_BEGIN, EventConstants.ARENA_WON, EventConstants.ARENA_LEVEL_COMPLETE })
		{
			string lName = lEvent;
			Messenger.AddListener(lEvent, () => m_Events.Add(lName));
		}
		// The float goes through default formatting, so an HP of 0f is recorded as "HP 0", the
		// entry the fight test looks for.
		Messenger.AddListener<float>(EventConstants.BOSS_LORD_SKULL_SPIDER_HP_CHANGED, aHp => m_Events.Add("HP " + aHp));
		// Records the event and the hero transform it carried, so the test can check that the
		// broadcast named the current player.
		Messenger.AddListener<Transform>(EventConstants.BOSS_BATTLE_WON, aHero => { m_Events.Add(EventConstants.BOSS_BATTLE_WON); m_WonWith = aHero; });
	}

	/// <summary>
	/// The hero is always TAHU_FIRE, which is why the boss-beaten checks use that hero. Running 0.3
	/// s of game time lets the level settle before the test looks up objects in it.
	/// </summary>
	private static void StartBossLevel(GameEnums.ELEMENTS aElement, int aId)
	{
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		LegoScreenManager.Instance.PlayLevel(aElement, aId);
		Run(0.3f);
	}

	/// <summary>
	/// Plays the fight as a player would: stays by the nearest foe that can be hit (minions first)
	/// and taps, until aDone holds or time runs out.
	/// </summary>
	private void Fight(GameObject aBoss, float aMaxSeconds, System.Func<bool> aDone)
	{
		// Each pass advances exactly 0.2 s of game time: one frame for the tap plus Run(0.2 -
		// FRAME_SECONDS). So aMaxSeconds of 400 allows at most 2000 passes, and aDone is checked
		// before every pass.
		for (float lTime = 0f; lTime < aMaxSeconds && !aDone(); lTime += 0.2f)
		{
			// The boss is only a fallback target. Its distance is never compared, so any other
			// attackable object wins regardless of how far away it is.
			Transform lTarget = aBoss.transform;
			float lNearest = float.MaxValue;
			foreach (BaseAttackableObject lEnemy in UnityEngine.Object.FindObjectsOfType<BaseAttackableObject>())
			{
				float lDistance = Vector3.Distance(lEnemy.transform.position, Hero.transform.position);
				if (lEnemy.gameObject != aBoss && lDistance < lNearest)
				{
					lNearest = lDistance;
					lTarget = lEnemy.transform;
				}
			}
			// A target whose y is 1000 or more away from zero leaves the hero where it is, but the
			// tap below still happens.
			if (Mathf.Abs(lTarget.position.y) < 1000f)
			{
				// Puts the hero 3 units from the target, along the flattened direction from target
				// to hero. For example, target (0,0,0) and hero (0,0,10) give (0,0,3). If the hero
				// stands directly above the target, normalized returns zero and the hero lands on
				// the target.
				Hero.transform.position = lTarget.position.ToZeroY() + (Hero.transform.position - lTarget.position).ToZeroY().normalized * 3f;
			}
			// Pressing for one frame and then releasing counts as a single tap.
			Input.Press(0);
			Frame();
			Input.Release(0);
			Run(0.2f - Program.FRAME_SECONDS);
		}
	}

	[Theory]
	[InlineData(GameEnums.ELEMENTS.STONE, 4, "BossLordSkullSpider", GameEnums.Boss.SkullSpider)]
	[InlineData(GameEnums.ELEMENTS.RUINED_CITY, 2, "BossSkullBasher", GameEnums.Boss.SkullBasher)]
	[InlineData(GameEnums.ELEMENTS.RUINED_CITY, 3, "BossScorpio", GameEnums.Boss.SkullScorpio)]
	[InlineData(GameEnums.ELEMENTS.RUINED_CITY, 4, "BossSkullSlicer", GameEnums.Boss.SkullSlicer)]
	[InlineData(GameEnums.ELEMENTS.RUINED_CITY, 5, "BossSkullGrinder", GameEnums.Boss.SkullGrinder)]
	public void BossFightRunsFromTheTriggerToTheResultScreen(GameEnums.ELEMENTS aElement, int aId, string aBossName, GameEnums.Boss aBoss)
	{
		StartBossLevel(aElement, aId);
		// Listening starts only now, so events raised while the level loaded are not in m_Events.
		Listen();
		GameObject lBoss = GameObject.Find(aBossName);
		Assert.True(Engine.SendTriggerEnter(Hero.collider, GameObject.Find("BossBattleStarter")));
		Frame();
		Assert.Null(GameObject.Find("BossBattleStarter").GetComponent<BoxCollider>());
		Assert.Contains("[Audio] play arena start", m_Logs);
		Assert.Equal(aBoss, EnemyManager.CurrentBoss);
		// FindAll keeps list order, so this passes only if BOSS_START and ARENA_BEGIN each fired
		// exactly once, in that order.
		Assert.Equal(new[] { EventConstants.BOSS_START, EventConstants.ARENA_BEGIN }, m_Events.FindAll(aEvent => aEvent == EventConstants.BOSS_START || aEvent == EventConstants.ARENA_BEGIN));

		// Fight returns as soon as BOSS_BATTLE_WON is recorded, or after 400 s of game time. The
		// shield, stage and HP events are then checked as things that happened along the way.
		Fight(lBoss, 400f, () => m_Events.Contains(EventConstants.BOSS_BATTLE_WON));
		Assert.Contains(EventConstants.BOSS_SHIELD_UP, m_Events);
		Assert.Contains(EventConstants.BOSS_SHIELD_DOWN, m_Events);
		Assert.Contains(EventConstants.BOSS_CHANGING_STAGE, m_Events);
		Assert.Contains("HP 0", m_Events);
		Assert.Same(Hero.transform, m_WonWith);
		Assert.True(PlayerProfileManager.Instance.IsBossBeaten(aBoss, GameEnums.HEROES.TAHU_FIRE));
		// At the moment the battle is won the level is still locked; it must be unlocked only once
		// the result screen is up (checked further down).
		Assert.False(PlayerProfileManager.Instance.IsLevelUnlocked(aElement, aId));

		// Both waits stop early once their condition holds: up to 300 frames for ARENA_WON, then
		// up to 600 frames for the result screen.
		for (int i = 0; i < 300 && !m_Events.Contains(EventConstants.ARENA_WON); i++)
		{
			Frame();
		}
		Assert.Contains(EventConstants.ARENA_WON, m_Events);
		for (int i = 0; i < 600 && !ShownScreens().Contains("ResultScreenStandAlone"); i++)
		{
			Frame();
		}
		Assert.Contains("ResultScreenStandAlone", ShownScreens());
		Assert.True(Vector3.Distance(GameObject.Find("EndPoint2").transform.position, Hero.transform.position) <= 1f);
		Assert.True(PlayerProfileManager.Instance.IsLevelUnlocked(aElement, aId));

		// Destroying the boss must reset CurrentBoss to None within one frame.
		UnityEngine.Object.Destroy(lBoss);
		Frame();
		Assert.Equal(GameEnums.Boss.None, EnemyManager.CurrentBoss);
	}

	[Theory]
	[InlineData("BossSkullBasher", 2)]
	[InlineData("BossSkullSlicer", 4)]
	[InlineData("BossSkullGrinder", 5)]
	public void BossStunnedDuringItsCastDoesNotEndTheCast(string aBossName, int aId)
	{
		StartBossLevel(GameEnums.ELEMENTS.RUINED_CITY, aId);
		Listen();
		GameObject lBoss = GameObject.Find(aBossName);
		BaseAttackableObject lAttackable = lBoss.GetComponent<BaseAttackableObject>();
		Engine.SendTriggerEnter(Hero.collider, GameObject.Find("BossBattleStarter"));
		// Fights until the boss reports the "Casting" state without a shield, then waits up to 150
		// frames for the CastSpell animator trigger.
		Fight(lBoss, 200f, () => State(lAttackable) == "Casting" && !lAttackable.IsShielded());
		for (int i = 0; i < 150 && !lBoss.GetComponent<Animator>().GetTrigger("CastSpell"); i++)
		{
			Frame();
		}
		Assert.True(lBoss.GetComponent<Animator>().GetTrigger("CastSpell"));
		// Counts the shield-ups before the stun, so the test can later prove the stun raised no
		// new shield.
		int lShields = m_Events.FindAll(aEvent => aEvent == EventConstants.BOSS_SHIELD_UP).Count;
		// Places the hero 3 units in front of the boss along its forward axis, so the single tap
		// below lands during the cast.
		Hero.transform.position = lBoss.transform.position + lBoss.transform.forward * 3f;
		Input.Press(0);
		Frame();
		Input.Release(0);
		Assert.Equal("Stunned", State(lAttackable));
		Run(1f);
		Assert.Equal("Stunned", State(lAttackable));
		Assert.False(lAttackable.IsShielded());
		Assert.Equal(lShields, m_Events.FindAll(aEvent => aEvent == EventConstants.BOSS_SHIELD_UP).Count);
		// After the stun no enemies may be registered with EnemyManager.
		Assert.Equal(0, EnemyManager.EnemyCount());
	}

	[Fact]
	public void HealthBarLocksAndCountsEnemiesWhileTheShieldIsUp()
	{
		GameObject lBar = new GameObject("Bar", typeof(Animator), typeof(UILabel));
		// The bar starts inactive so that its label is assigned before the component first runs;
		// activating it afterwards starts it with the label already set.
		lBar.SetActive(false);
		lBar.AddComponent<BossHealthBar>().m_EnemyCountLabel = lBar.GetComponent<UILabel>();
		lBar.SetActive(true);
		// Two components of the same type on one object give two distinct enemies, at indices 0
		// and 1.
		GameObject lEnemies = new GameObject("Enemies", typeof(BaseAttackableObject), typeof(BaseAttackableObject));
		BaseAttackableObject[] lAttackables = lEnemies.GetComponents<BaseAttackableObject>();
		EnemyManager.RegisterEnemy(lAttackables[0]);
		Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
		Assert.True(lBar.GetComponent<Animator>().GetTrigger("Lock"));
		// With one enemy registered when the shield goes up, the label shows "1". Registering a
		// second updates it to "2" within a frame.
		Assert.Equal("1", lBar.GetComponent<UILabel>().text);
		EnemyManager.RegisterEnemy(lAttackables[1]);
		Frame();
		Assert.Equal("2", lBar.GetComponent<UILabel>().text);
		Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
		Assert.True(lBar.GetComponent<Animator>().GetTrigger("Unlock"));
		// Once the shield is down, unregistering an enemy must leave the label at "2": the count
		// is only kept up to date while the shield is up.
		EnemyManager.UnRegisterEnemy(lAttackables[1]);
		Frame();
		Assert.Equal("2", lBar.GetComponent<UILabel>().text);
	}

	[Fact]
	public void LevelEndWithoutEndPointsCompletesTheLevelAfterAShortWait()
	{
		StartInHeroSelector(GameEnums.HEROES.GALI_WATER);
		LegoScreenManager.Instance.PlayLevel(GameEnums.ELEMENTS.WATER, 2);
		Run(0.3f);
		Listen();
		GameObject lSequenceObject = new GameObject("Sequence", typeof(BossLevelEndSequence));
		Frame();
		// No boss trigger runs in this level, so the current boss is set by hand before the won
		// event is broadcast.
		EnemyManager.CurrentBoss = GameEnums.Boss.SkullSlicer;
		Messenger.Broadcast<Transform>(EventConstants.BOSS_BATTLE_WON, Hero.transform);
		Assert.True(PlayerProfileManager.Instance.IsBossBeaten(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.GALI_WATER));
		// ARENA_WON must be broadcast synchronously by the OnDeathDone message, with no frame in
		// between.
		lSequenceObject.SendMessage("OnDeathDone");
		Assert.Contains(EventConstants.ARENA_WON, m_Events);
		// ARENA_LEVEL_COMPLETE must arrive after 0.7 s but by 0.9 s, together with the unlock and
		// the result screen.
		Run(0.7f);
		Assert.DoesNotContain(EventConstants.ARENA_LEVEL_COMPLETE, m_Events);
		Run(0.2f);
		Assert.Contains(EventConstants.ARENA_LEVEL_COMPLETE, m_Events);
		Assert.True(PlayerProfileManager.Instance.IsLevelUnlocked(GameEnums.ELEMENTS.WATER, 2));
		Assert.Contains("ResultScreenStandAlone", ShownScreens());
	}
}
