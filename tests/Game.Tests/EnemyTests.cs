/*
 * Enemy behaviour is checked by spawning enemies near the hero and stepping the game frame by
 * frame or by fixed stretches of game time. StartLevel enters a named level as TAHU_FIRE and
 * derives the map id from the level name. Spawn places a new EnemySpawner object at a position and
 * returns a component of the spawned enemy. Attack is one tap spread over two frames. Each test
 * reads enemy states through State, plus HP, pooling and FX, while the hero takes hits or taps.
 * The Pastille and Telegraph tests build their objects directly from resources or the pool.
 */
using System.Reflection;

public class EnemyTests : GameTest
{
	private static PlayerController Hero
	{
		get { return EnemyManager.GetCurrentPlayer(); }
	}

	private static void StartLevel(string aLevel)
	{
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		LegoScreenManager.Instance.PlayLevelByName_DEBUG_FUNCTION(aLevel);
		// A level name ending in "1" gives map id 1 and any other gives 2. For example, "Fire01"
		// gives 1 and "Fire02" gives 2.
		PlayerProfileManager.Instance.m_CurrentMapId = aLevel.EndsWith("1") ? 1 : 2;
		Run(0.2f);
	}

	/// <summary>
	/// The spawner object stays in the scene after spawning. The result is component T of the
	/// spawned enemy, not of the spawner.
	/// </summary>
	private static T Spawn<T>(RData aEnemy, Vector3 aPosition) where T : Component
	{
		GameObject lSpawner = new GameObject("Spawner", typeof(EnemySpawner));
		lSpawner.transform.position = aPosition;
		return lSpawner.GetComponent<EnemySpawner>().SpawnEnemy(aEnemy).GetComponent<T>();
	}

	/// <summary>
	/// Takes two frames: one held and one released. This spaces out consecutive taps so each one
	/// registers.
	/// </summary>
	private static void Attack()
	{
		Input.Press(0);
		Frame();
		Input.Release(0);
		Frame();
	}

	[Fact]
	public void SpiderGoesForTheHeroAttacksAndDiesIntoLoot()
	{
		StartLevel("Fire01");
		int lKills = 0;
		Messenger.AddListener(EventConstants.TUTO_ENNEMY_KILLED, () => lKills++);
		SpiderEnemy lSpider = Spawn<SpiderEnemy>(Scenes.SPIDER, new Vector3(0f, 0f, 15f));
		Assert.Equal(3, lSpider.HP);
		Assert.Equal("Idle", State(lSpider));
		Assert.Equal(1, EnemyManager.EnemyCount());
		Frame();
		SpiderPastille lPastille = UnityEngine.Object.FindObjectOfType<SpiderPastille>();
		// After one frame the spider's pastille must lie at the spider's x and z, lifted to y
		// 0.05.
		Assert.Equal(new Vector3(0f, 0.05f, 15f), lPastille.transform.position);

		// Waits up to 200 frames for the spider to land its first hit on the 3-HP hero.
		for (int i = 0; i < 200 && Hero.HP == 3; i++)
		{
			Frame();
		}
		Assert.Equal(2, Hero.HP);
		Assert.True(Vector3.Distance(lSpider.transform.position, Hero.transform.position) <= 4.5f);

		// Three taps: the first takes 1 HP, the second lands while the spider is attacking, and
		// the third comes 0.6 s later and kills it. All three count towards the hero's combo of 3.
		Attack();
		Assert.Equal(2, lSpider.HP);
		for (int i = 0; i < 200 && State(lSpider) != "Attack"; i++)
		{
			Frame();
		}
		Assert.Equal("Attack", State(lSpider));
		Attack();
		Run(0.6f);
		Attack();
		Assert.False(lSpider.gameObject.activeSelf);
		Assert.Same(PoolManager.Instance.transform, lSpider.transform.parent);
		Assert.False(lPastille.gameObject.activeSelf);
		Assert.Equal(0, EnemyManager.EnemyCount());
		Assert.Equal(1, lKills);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_DEATH");
		Assert.Equal(3, Hero.ComboCount);
		// Reads a private analytics counter by reflection; exactly one destroyed enemy must be
		// counted.
		Assert.Equal(1, typeof(AnalycticManager).GetField("mNbEnemyDestroyed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AnalycticManager.Instance));
	}

	[Fact]
	public void ArenaSpiderShieldGoesDownBlocksATapAndStunAndKnockedOutHeroHold()
	{
		StartLevel("Fire02");
		Assert.True(Engine.SendTriggerEnter(Hero.collider, GameObject.Find("Arena")));
		Run(1.1f);
		// After 1.1 s in the arena, the arena's remaining enemy groups are cleared. The last
		// spider able to shield is kept and every other spider is sent back to the pool.
		GameObject.Find("Arena").GetComponent<ArenaScript>().m_EnemyGroups.Clear();
		SpiderEnemy lSpider = null;
		foreach (SpiderEnemy lEnemy in UnityEngine.Object.FindObjectsOfType<SpiderEnemy>())
		{
			if (lEnemy.m_CanShield)
			{
				lSpider = lEnemy;
			}
			else
			{
				PoolManager.Instance.PoolObject(lEnemy.gameObject);
			}
		}
		lSpider.transform.position = new Vector3(0f, 0f, 3f);
		int lFrames = 0;
		// lFrames is declared outside the loops so later loops can reuse it. The second loop's
		// count times FRAME_SECONDS measures how long the shield stayed up, and that must be 2 to
		// 3.1 s.
		for (; lFrames < 600 && State(lSpider) != "Shield"; lFrames++)
		{
			Frame();
		}
		Assert.True(lSpider.m_Shield.activeSelf);
		for (lFrames = 0; lFrames < 150 && State(lSpider) == "Shield"; lFrames++)
		{
			Frame();
		}
		Assert.InRange(lFrames * Program.FRAME_SECONDS, 2f, 3.1f);
		Assert.False(lSpider.m_Shield.activeSelf);

		for (lFrames = 0; lFrames < 600 && State(lSpider) != "Shield"; lFrames++)
		{
			Frame();
		}
		Assert.Equal("Shield", State(lSpider));
		// A tap on the shielded spider must break the shield without damage, reset the hero's
		// combo to 0 and clear the targeting beam.
		Attack();
		Assert.Equal(3, lSpider.HP);
		Assert.Equal(0, Hero.ComboCount);
		Assert.False(lSpider.m_Shield.activeSelf);
		Assert.False(lSpider.IsTargeted);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_SHIELD_BREAK");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_TARGETED_BEAM");

		Run(0.6f);
		// A 2 s stun must still hold at 1.5 s and be over by 2.2 s.
		lSpider.Stun(2f);
		Assert.Equal("Stunned", State(lSpider));
		Run(1.5f);
		Assert.Equal("Stunned", State(lSpider));
		Run(0.7f);
		Assert.NotEqual("Stunned", State(lSpider));

		// Three hits take the 3-HP hero to KO. 2.5 s later the spider must be idle, and 1 s after
		// that the hero must be back on its feet with 3 HP.
		Hero.ReceiveHit(Vector3.zero, false);
		Hero.ReceiveHit(Vector3.zero, false);
		Hero.ReceiveHit(Vector3.zero, false);
		Assert.True(Hero.IsKO());
		Run(2.5f);
		Assert.Equal("Idle", State(lSpider));
		Run(1f);
		Assert.False(Hero.IsKO());
		Assert.Equal(3, Hero.HP);

		// Three taps 0.6 s apart must kill the full-health spider and leave no enemies registered.
		for (int i = 0; i < 3; i++)
		{
			Attack();
			Run(0.6f);
		}
		Assert.False(lSpider.gameObject.activeSelf);
		Assert.Equal(0, EnemyManager.EnemyCount());
	}

	[Fact]
	public void PastilleFollowsItsTargetAndShowsItsHp()
	{
		GameObject lPastilleObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(Scenes.PASTILLE.ToString()));
		SpiderPastille lPastille = lPastilleObject.GetComponent<SpiderPastille>();
		GameObject lTarget = new GameObject("Target");
		lTarget.transform.position = new Vector3(4f, 3f, -2f);
		lPastille.SetTarget(lTarget.transform);
		// SetTarget must place the pastille at once at the target's x and z, with y fixed at 0.05.
		// Later frames follow the target's x and z while ignoring its height.
		Assert.Equal(new Vector3(4f, 0.05f, -2f), lPastilleObject.transform.position);
		lTarget.transform.position = new Vector3(1f, 9f, 1f);
		Frame();
		Assert.Equal(new Vector3(1f, 0.05f, 1f), lPastilleObject.transform.position);
		// The material follows the HP, with out-of-range values held at the ends: 2 gives
		// Pastille2, 0 gives Pastille1 and 7 gives Pastille3.
		lPastille.SetHp(2);
		Assert.Equal("Pastille2", lPastille.renderer.sharedMaterial.name);
		lPastille.SetHp(0);
		Assert.Equal("Pastille1", lPastille.renderer.sharedMaterial.name);
		lPastille.SetHp(7);
		Assert.Equal("Pastille3", lPastille.renderer.sharedMaterial.name);
	}

	[Fact]
	public void TelegraphFliesFillsAndHitsTheHeroInReach()
	{
		StartLevel("Fire02");
		RData lTelegraphData = new RData("Prefabs", "TelegraphAttack", typeof(GameObject));
		// The pool holds one telegraph, so the second GetObjectForType below returns the same
		// instance once it has been pooled again.
		PoolManager.Instance.AddPrefabToPool(lTelegraphData, null, 1);
		TelegraphAttack lTelegraph = PoolManager.Instance.GetObjectForType("TelegraphAttack").GetComponent<TelegraphAttack>();
		// A linear curve falling from 1 at time 0 to 0.2 at time 1.
		lTelegraph.m_FlyCurve = AnimationCurve.Linear(0f, 1f, 1f, 0.2f);
		GameObject lHead = new GameObject("Head");
		// The head object is destroyed before it is assigned, so the telegraph holds a transform
		// whose object no longer exists.
		UnityEngine.Object.DestroyImmediate(lHead);
		lTelegraph.m_ProjectileHead = lHead.transform;
		lTelegraph.transform.position = new Vector3(0f, 2f, 20f);
		// The target is 1 unit beside the hero, close enough that the later hit must land.
		lTelegraph.TargetPosition = Hero.transform.position + new Vector3(1f, 0f, 0f);
		lTelegraph.ShouldFlyToTarget = true;
		lTelegraph.LaunchTelegraph();
		// Waits up to 90 frames for the telegraph effect to appear; by then the projectile must be
		// within 1 unit of its target.
		for (int i = 0; i < 90 && !System.Array.Exists(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_BOSS_TELEGRAPH"); i++)
		{
			Frame();
		}
		Assert.True(Vector3.Distance(lTelegraph.transform.position, lTelegraph.TargetPosition) <= 1f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_BOSS_TELEGRAPH");
		Assert.Equal(3, Hero.HP);
		// 1.1 s later the hero must have lost exactly 1 HP, the telegraph must be inactive and its
		// effect gone.
		Run(1.1f);
		Assert.Equal(2, Hero.HP);
		Assert.False(lTelegraph.gameObject.activeSelf);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_BOSS_TELEGRAPH");

		lTelegraph = PoolManager.Instance.GetObjectForType("TelegraphAttack").GetComponent<TelegraphAttack>();
		// Launched 10 units from the hero, the second telegraph must not hit, so HP stays at 2.
		lTelegraph.transform.position = Hero.transform.position + new Vector3(10f, 0f, 0f);
		lTelegraph.LaunchTelegraph();
		Run(1.1f);
		Assert.Equal(2, Hero.HP);
	}

	[Fact]
	public void SkullWarriorPursuesChargesHitsIsHurtAndFalls()
	{
		StartLevel("Fire02");
		SkullWarriorMelee lWarrior = Spawn<SkullWarriorMelee>(Scenes.SKULL_WARRIOR, new Vector3(0f, 0f, 12f));
		Assert.Equal(3, lWarrior.HP);
		Assert.Equal("Idle", State(lWarrior));
		// The warrior must stay idle for 1.5 s, then reach the hero and start its attack within
		// 150 more frames, glowing and within 5 units.
		Run(1.5f);
		Assert.Equal("Idle", State(lWarrior));
		for (int i = 0; i < 150 && State(lWarrior) != "Attack"; i++)
		{
			Frame();
		}
		Assert.Equal("Attack", State(lWarrior));
		Assert.True(lWarrior.Glow);
		Assert.True(Vector3.Distance(lWarrior.transform.position, Hero.transform.position) <= 5f);
		// The attack must cost the hero 1 HP within 60 frames, after which the warrior returns to
		// idle.
		for (int i = 0; i < 60 && Hero.HP == 3; i++)
		{
			Frame();
		}
		Assert.Equal(2, Hero.HP);
		Assert.Equal("Idle", State(lWarrior));

		for (int i = 0; i < 200 && State(lWarrior) != "Attack"; i++)
		{
			Frame();
		}
		// A tap during its attack must hurt it down to 2 HP. 0.5 s later it must be attacking
		// again with the CounterAttack trigger set, and it must be idle 0.4 s after that.
		Attack();
		Assert.Equal(2, lWarrior.HP);
		Assert.Equal("Hurt", State(lWarrior));
		Run(0.5f);
		Assert.Equal("Attack", State(lWarrior));
		Assert.True(lWarrior.GetComponent<Animator>().GetTrigger("CounterAttack"));
		Run(0.4f);
		Assert.Equal("Idle", State(lWarrior));
		for (int i = 0; i < 150 && State(lWarrior) != "Attack"; i++)
		{
			Frame();
		}
		Assert.Equal("Attack", State(lWarrior));

		lWarrior.Stun(1f);
		Assert.Equal("Stunned", State(lWarrior));
		Run(1.1f);
		Assert.NotEqual("Stunned", State(lWarrior));

		// At 1 HP one hit takes the hero down. 2.5 s later the warrior must be idle, and 1 s more
		// lets the hero recover before the final taps.
		Hero.HP = 1;
		Hero.ReceiveHit(Vector3.zero, false);
		Run(2.5f);
		Assert.Equal("Idle", State(lWarrior));
		Run(1f);

		// The warrior has 2 HP left, so two taps 0.6 s apart must kill it. Its death reuses the
		// Spider_DEATH effect.
		Attack();
		Run(0.6f);
		Attack();
		Assert.False(lWarrior.gameObject.activeSelf);
		Assert.Equal(0, EnemyManager.EnemyCount());
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_DEATH");
	}

	[Fact]
	public void HudProtectorOnceUnlockedShootsThenStunsTheEnemiesAndLeaves()
	{
		// The private analytics counter is read by reflection before and after each protector
		// click.
		FieldInfo lUses = typeof(AnalycticManager).GetField("mNbProtectorActivated", BindingFlags.Instance | BindingFlags.NonPublic);
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		// In FIRE level 1 the protector is locked, so the click must neither activate it nor count
		// a use.
		LegoScreenManager.Instance.PlayLevel(GameEnums.ELEMENTS.FIRE, 1);
		Run(0.2f);
		Press("OnProtectorClicked");
		Assert.False(Hero.m_Protector.activeSelf);
		Assert.Equal(0, lUses.GetValue(AnalycticManager.Instance));

		// Once FIRE level 1 is unlocked, the protector must be usable in FIRE level 2.
		PlayerProfileManager.Instance.UnlockLevel(GameEnums.ELEMENTS.FIRE, 1);
		LegoScreenManager.Instance.PlayLevel(GameEnums.ELEMENTS.FIRE, 2);
		Run(0.2f);
		// The near spider is about 14 units from the hero and the far one 150 units away; only the
		// near one may be affected.
		SpiderEnemy lNear = Spawn<SpiderEnemy>(Scenes.SPIDER, new Vector3(10f, 0f, 10f));
		SpiderEnemy lFar = Spawn<SpiderEnemy>(Scenes.SPIDER, new Vector3(150f, 0f, 0f));
		ProtectorController lProtector = Hero.m_Protector.GetComponent<ProtectorController>();
		Press("OnProtectorClicked");
		Assert.True(lProtector.gameObject.activeSelf);
		// The protector must appear at the hero's position, and one use must be counted.
		Assert.Equal(Hero.transform.position, lProtector.transform.position);
		Assert.Equal(1, lUses.GetValue(AnalycticManager.Instance));
		// Timeline from the click: at 0.6 s the near spider is knocked back without losing HP, at
		// 1.6 s it is stunned, and at 2.2 s the protector has gone. The spider is still stunned at
		// 6.2 s and idle again by 6.7 s.
		Run(0.6f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayingFX>(), aFX => aFX.name == "Spider_PROTECTOR_FX");
		Assert.Equal("Knockback", State(lNear));
		Assert.Equal(3, lNear.HP);
		Assert.NotEqual("Knockback", State(lFar));
		Run(1f);
		Assert.Equal("Stunned", State(lNear));
		Assert.NotEqual("Stunned", State(lFar));
		Run(0.6f);
		Assert.False(lProtector.gameObject.activeSelf);
		Run(4f);
		Assert.Equal("Stunned", State(lNear));
		Run(0.5f);
		Assert.Equal("Idle", State(lNear));
	}
}
