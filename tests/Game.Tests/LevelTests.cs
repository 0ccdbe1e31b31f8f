/*
 * Level tests drive whole levels through the GameTest helpers: most start in the hero selector,
 * ask LegoScreenManager for a level and step the engine with Run and Frame. They then check the
 * loaded scene name, the shown screens, the time scale and the Messenger broadcasts caught by
 * listeners each test adds. Enemies are found by scanning live BaseAttackableObject components and
 * removed by handing them to PoolManager. The arena test registers simple enemy prefabs before its
 * level loads.
 */
using System.Collections.Generic;
using System.Reflection;

public class LevelTests : GameTest
{
	/// <summary>
	/// Looked up through EnemyManager on each access, so it gives the hero bound by the level now
	/// loaded rather than a cached one.
	/// </summary>
	private static PlayerController Hero
	{
		get { return EnemyManager.GetCurrentPlayer(); }
	}

	/// <summary>
	/// The enemy prefabs the arenas spawn: an attackable object on the enemy layer.
	/// </summary>
	private static void RegisterEnemyPrefabs()
	{
		// Each prefab is a bare object with a sphere collider and a BaseAttackableObject, put on
		// the enemy layer and registered under the RData's string form before the level loads, so
		// the arena spawners can find it.
		foreach (RData lEnemy in new[] { Scenes.SPIDER, Scenes.SPIDER_SHIELD, Scenes.SKULL_WARRIOR })
		{
			GameObject lPrefab = Resources.NewPrefab(lEnemy.name, typeof(SphereCollider), typeof(BaseAttackableObject));
			lPrefab.layer = LayerConstants.ENEMY;
			Resources.Register(lEnemy.ToString(), lPrefab);
		}
	}

	/// <summary>
	/// Builds a new list on each call, so a caller can pool enemies and call again to see what is
	/// left, as KillAll does.
	/// </summary>
	private static List<BaseAttackableObject> LiveEnemies()
	{
		return new List<BaseAttackableObject>(UnityEngine.Object.FindObjectsOfType<BaseAttackableObject>());
	}

	/// <summary>
	/// 0.2 seconds of frames let the loading screen finish and the level scene load, as the first
	/// test checks by scene name.
	/// </summary>
	private void PlayLevel(GameEnums.ELEMENTS aElement, int aId)
	{
		LegoScreenManager.Instance.PlayLevel(aElement, aId);
		Run(0.2f);
	}

	/// <summary>
	/// Right after PlayLevel, before any frame, the selection event has fired once, the pause
	/// menu's time scale of 0 is back at 1, and the loading screen, HUD and in-game flag are set;
	/// only the frames that follow load Fire02 and hide the loading screen.
	/// </summary>
	[Fact]
	public void PlayLevelLoadsTheLevelSceneWithLoadingScreenAndHud()
	{
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		int lSelected = 0;
		Messenger.AddListener(EventConstants.LEVEL_SELECTED, () => lSelected++);
		TimeScaleManager.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);

		LegoScreenManager.Instance.PlayLevel(GameEnums.ELEMENTS.FIRE, 2);
		Assert.Equal(1, lSelected);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("LoadingGeneric", ShownScreens());
		Assert.Contains("HUD", ShownScreens());
		Assert.True(ApplicationManager.Instance.m_IsInGame);
		Run(0.2f);
		Assert.Equal("Fire02", Application.loadedLevelName);
		Assert.DoesNotContain("LoadingGeneric", ShownScreens());

		LegoScreenManager.Instance.PlayNextLevel();
		Run(0.2f);
		Assert.Equal("Fire03", Application.loadedLevelName);
		int lLoads = Application.loadedLevel;
		// Replaying keeps the scene name Fire03, so the reload shows only as
		// Application.loadedLevel rising by one.
		LegoScreenManager.Instance.ReplayLevel();
		Run(0.2f);
		Assert.Equal(lLoads + 1, Application.loadedLevel);
		LegoScreenManager.Instance.PlayEndless(GameEnums.ELEMENTS.WATER);
		Run(0.2f);
		Assert.Equal("WaterEndless", Application.loadedLevelName);
		// Ruined city ids map to named scenes rather than element and number: id 3 loads
		// Makers_Crypt and id 1 loads RuinBridge.
		PlayLevel(GameEnums.ELEMENTS.RUINED_CITY, 3);
		Assert.Equal("Makers_Crypt", Application.loadedLevelName);
		PlayLevel(GameEnums.ELEMENTS.RUINED_CITY, 1);
		Assert.Equal("RuinBridge", Application.loadedLevelName);
		LegoScreenManager.Instance.PlayLevelByName_DEBUG_FUNCTION("Stone01");
		Run(0.2f);
		Assert.Equal("Stone01", Application.loadedLevelName);
	}

	/// <summary>
	/// On Ice level 1 the Kopaka hero stands exactly on the SpawnPoint and keeps a reference to it,
	/// its Protector_Ice object is inactive, the GameCamera targets it and LootManager uses it as
	/// looter.
	/// </summary>
	[Fact]
	public void SpawnPointPlacesThePooledHeroAndHidesItsProtector()
	{
		StartInHeroSelector(GameEnums.HEROES.KOPAKA_ICE);
		PlayLevel(GameEnums.ELEMENTS.ICE, 1);
		GameObject lSpawn = GameObject.Find("SpawnPoint");
		Assert.Equal("Kopaka", Hero.gameObject.name);
		Assert.Equal(lSpawn, Hero.m_SpawnPoint);
		Assert.Equal("Protector_Ice", Hero.m_Protector.name);
		Assert.False(Hero.m_Protector.activeSelf);
		Assert.Equal(lSpawn.transform.position, Hero.transform.position);
		Assert.Equal(Hero.gameObject, Camera.main.GetComponent<GameCamera>().GetTarget());
		Assert.Same(Hero, LootManager.Instance.Looter);
	}

	/// <summary>
	/// Pools the first live enemy and runs 0.6 seconds so the arena can react, until none is left;
	/// the cap of 10 ends the loop if enemies keep coming, and the number removed must equal
	/// aExpected, e.g. 3 for the first arena below, which holds three enemies by then.
	/// </summary>
	private static void KillAll(int aExpected)
	{
		int lKilled = 0;
		while (LiveEnemies().Count > 0 && lKilled < 10)
		{
			PoolManager.Instance.PoolObject(LiveEnemies()[0].gameObject);
			lKilled++;
			Run(0.6f);
		}
		Assert.Equal(aExpected, lKilled);
	}

	[Fact]
	public void ArenasShowTheTutorialSpawnTheirGroupsPointTheCompassOutAndCompleteTheLevel()
	{
		RegisterEnemyPrefabs();
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		PlayLevel(GameEnums.ELEMENTS.FIRE, 1);
		GameObject lArena = GameObject.Find("Arena");
		// A second spawner 5 units behind, under the Arena; re-sending Start makes the arena set
		// up again with both spawners present, which later yields two enemies at different
		// positions.
		GameObject lSecondSpawner = new GameObject("EnemySpawner2", typeof(EnemySpawner));
		lSecondSpawner.transform.SetParent(lArena.transform, false);
		lSecondSpawner.transform.localPosition = new Vector3(0f, 0f, -5f);
		lArena.GetComponent<ArenaScript>().SendMessage("Start");
		List<string> lEvents = new List<string>();
		Messenger.AddListener(EventConstants.ARENA_BEGIN, () => lEvents.Add("begin"));
		Messenger.AddListener(EventConstants.ARENA_WON, () => lEvents.Add("won"));
		Messenger.AddListener(EventConstants.ARENA_LEVEL_COMPLETE, () => lEvents.Add("complete"));

		// A prop's collider entering the trigger must not begin the arena: the event list holds a
		// single begin only after the hero enters.
		Engine.SendTriggerEnter(new GameObject("Prop", typeof(BoxCollider)).collider, lArena);
		Frame();
		// The hero's entry is handled, opens the BASIC_ATTACK tutorial and freezes time at 0 with
		// one enemy spawned; a tap while frozen leaves the combo at 0.
		Assert.True(Engine.SendTriggerEnter(Hero.collider, lArena));
		Assert.Equal("BASIC_ATTACK", UnityEngine.Object.FindObjectOfType<Tutorial>().m_PartLabel.text);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { "begin" }, lEvents);
		Assert.Single(LiveEnemies());
		Tap();
		Assert.Equal(0, Hero.ComboCount);
		// Closing through the call command hides the tutorial and restores time scale 1; a second
		// entry once the arena has begun is not handled.
		Press("OnCloseClicked");
		Assert.DoesNotContain("Tutorial", ShownScreens());
		Assert.Equal(1f, Time.timeScale);
		Frame();
		Assert.False(Engine.SendTriggerEnter(Hero.collider, lArena));

		// Half a second on, each spawner has produced an enemy at its own position; two seconds
		// later EnemyCount reports three.
		Run(0.5f);
		List<BaseAttackableObject> lEnemies = LiveEnemies();
		Assert.Equal(2, lEnemies.Count);
		Assert.NotEqual(lEnemies[0].transform.position, lEnemies[1].transform.position);
		Run(2f);
		Assert.Equal(3, EnemyManager.EnemyCount());
		KillAll(3);
		// Removing the last enemy slows time to 0.1; 1.6 seconds later ARENA_WON has fired and
		// time is back at 1.
		Assert.Equal(0.1f, Time.timeScale);
		Run(1.6f);
		Assert.Equal(new[] { "begin", "won" }, lEvents);
		Assert.Equal(1f, Time.timeScale);

		Transform lCompass = UnityEngine.Object.FindObjectOfType<NavCompass>().transform;
		Vector3 lGate = GameObject.Find("ArenaGate").transform.position.ToZeroY();
		Assert.Equal(Hero.transform.position.ToZeroY() + new Vector3(0f, 0.2f, 0f), lCompass.position);
		// The compass sits on the hero's ground position raised by 0.2; undoing the arrow model's
		// fixed turns, -90 degrees about X and -90 about Y, leaves its facing, which must point
		// within one degree of the gate on the ground plane.
		Quaternion lLook = lCompass.Find("Compass_Arrow").rotation * Quaternion.Inverse(Quaternion.Euler(-90f, 0f, 0f)) * Quaternion.Inverse(Quaternion.AngleAxis(-90f, Vector3.up));
		Assert.True(Vector3.Angle(lGate - Hero.transform.position.ToZeroY(), lLook * Vector3.forward) < 1f);
		// With the hero by the gate, 1 unit along x and 3 back, the compass is moved past x 1000,
		// and the level is not yet unlocked.
		Hero.transform.position = lGate + new Vector3(1f, 0f, -3f);
		Frame();
		Assert.True(lCompass.position.x > 1000f);
		Assert.False(PlayerProfileManager.Instance.IsLevelUnlocked(GameEnums.ELEMENTS.FIRE, 1));

		// The last arena repeats the cycle with two enemies; 1.1 seconds after its win
		// ARENA_LEVEL_COMPLETE fires, unlocking the level and showing the result screen while the
		// compass stays away.
		Assert.True(Engine.SendTriggerEnter(Hero.collider, GameObject.Find("LastArena")));
		Run(1f);
		KillAll(2);
		Run(1.6f);
		Assert.Equal(new[] { "begin", "won", "begin", "won" }, lEvents);
		Run(1.1f);
		Assert.Equal(new[] { "begin", "won", "begin", "won", "complete" }, lEvents);
		Assert.True(PlayerProfileManager.Instance.IsLevelUnlocked(GameEnums.ELEMENTS.FIRE, 1));
		Assert.Contains("ResultScreenStandAlone", ShownScreens());
		Assert.True(lCompass.position.x > 1000f);
	}

	/// <summary>
	/// ARENA_BEGIN raises the gate: part way at 0.2 seconds, at 0 by 0.6; ARENA_WON lowers it to -8
	/// within 0.6 seconds. With mStayClosed set, a later win leaves it at 0.
	/// </summary>
	[Fact]
	public void GateClosesWhenTheArenaBeginsAndOpensWhenItIsWon()
	{
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		PlayLevel(GameEnums.ELEMENTS.FIRE, 2);
		ArenaGate lGate = GameObject.Find("ArenaGate").GetComponent<ArenaGate>();
		Messenger.Broadcast(EventConstants.ARENA_BEGIN);
		Run(0.2f);
		Assert.InRange(lGate.transform.position.y, -7.9f, -0.1f);
		Run(0.4f);
		Assert.Equal(0f, lGate.transform.position.y);
		Messenger.Broadcast(EventConstants.ARENA_WON);
		Run(0.6f);
		Assert.Equal(-8f, lGate.transform.position.y);

		lGate.mStayClosed = true;
		Messenger.Broadcast(EventConstants.ARENA_BEGIN);
		Run(0.6f);
		Messenger.Broadcast(EventConstants.ARENA_WON);
		Run(0.6f);
		Assert.Equal(0f, lGate.transform.position.y);
	}

	[Fact]
	public void EnemyRegistryGatesAndPlayerBinding()
	{
		// Two BaseAttackableObject components on one object give two distinct enemies for the
		// registry.
		GameObject lObject = new GameObject("Enemies", typeof(BaseAttackableObject), typeof(BaseAttackableObject));
		BaseAttackableObject[] lEnemies = lObject.GetComponents<BaseAttackableObject>();
		int lEmptied = 0;
		EnemyManager.LastEnemyRemoved += () => lEmptied++;
		// Unregistering an enemy never registered is ignored and a repeat registration counts
		// once, so three registrations give 2; LastEnemyRemoved fires only when the count drops to
		// zero, and not again on a further unregister.
		EnemyManager.UnRegisterEnemy(lEnemies[0]);
		EnemyManager.RegisterEnemy(lEnemies[0]);
		EnemyManager.RegisterEnemy(lEnemies[0]);
		EnemyManager.RegisterEnemy(lEnemies[1]);
		Assert.Equal(2, EnemyManager.EnemyCount());
		EnemyManager.UnRegisterEnemy(lEnemies[0]);
		EnemyManager.UnRegisterEnemy(lEnemies[0]);
		Assert.Equal(0, lEmptied);
		EnemyManager.UnRegisterEnemy(lEnemies[1]);
		Assert.Equal(1, lEmptied);
		EnemyManager.UnRegisterEnemy(lEnemies[1]);
		Assert.Equal(1, lEmptied);

		// One frame registers the new hero as current player and both gates in the gate list;
		// after the hero moves, two frames bring the BindToHero follower onto it, and a destroyed
		// gate leaves the list after one frame.
		GameObject lNear = new GameObject("GateNear", typeof(ArenaGate));
		new GameObject("GateFar", typeof(ArenaGate));
		PlayerController lHero = new GameObject("Hero", typeof(ToaFXHandler), typeof(PlayerController)).GetComponent<PlayerController>();
		GameObject lFollower = new GameObject("Follower", typeof(BindToHero));
		Frame();
		Assert.Same(lHero, EnemyManager.GetCurrentPlayer());
		Assert.Equal(2, EnemyManager.GetGateList().Count);

		lHero.transform.position = new Vector3(3f, 0f, 0f);
		Frame();
		Frame();
		Assert.Equal(lHero.transform.position, lFollower.transform.position);

		UnityEngine.Object.Destroy(lNear);
		Frame();
		Assert.Single(EnemyManager.GetGateList());
	}

	[Fact]
	public void TutorialPartsShowOncePerProfileAndKillsCountPerLevel()
	{
		// TUTO_PROTECTOR shows the tutorial, freezes time and marks the part done in the profile,
		// so after hiding it and restoring time a second broadcast shows nothing.
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		Messenger.Broadcast(EventConstants.TUTO_PROTECTOR);
		Assert.Equal(GameEnums.TUTORIAL.PROTECTOR, TutorialManager.Instance.m_TutorialToShow);
		Assert.Contains("Tutorial", ShownScreens());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(PlayerProfileManager.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.PROTECTOR));
		ScreenManager.Instance.HideScreen(GameEnums.SCREEN.TUTORIAL.ToRData());
		TimeScaleManager.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		Messenger.Broadcast(EventConstants.TUTO_PROTECTOR);
		Assert.DoesNotContain("Tutorial", ShownScreens());
		Assert.Equal(1f, Time.timeScale);

		// Four kills, then ARENA_LEVEL_COMPLETE restarts the count: one more kill leaves
		// COMBO_STREAK undone, four more (five this level) select it, and fifteen after that
		// (twenty) select ORBS and mark it done.
		for (int i = 0; i < 4; i++)
		{
			Messenger.Broadcast(EventConstants.TUTO_ENNEMY_KILLED);
		}
		Messenger.Broadcast(EventConstants.ARENA_LEVEL_COMPLETE);
		Messenger.Broadcast(EventConstants.TUTO_ENNEMY_KILLED);
		Assert.False(PlayerProfileManager.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.COMBO_STREAK));
		for (int i = 1; i < 5; i++)
		{
			Messenger.Broadcast(EventConstants.TUTO_ENNEMY_KILLED);
		}
		Assert.Equal(GameEnums.TUTORIAL.COMBO_STREAK, TutorialManager.Instance.m_TutorialToShow);
		for (int i = 5; i < 20; i++)
		{
			Messenger.Broadcast(EventConstants.TUTO_ENNEMY_KILLED);
		}
		Assert.Equal(GameEnums.TUTORIAL.ORBS, TutorialManager.Instance.m_TutorialToShow);
		Assert.True(PlayerProfileManager.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.ORBS));
	}

	[Fact]
	public void LastHitKnocksTheHeroOutAndEndsAnEndlessLevel()
	{
		StartInHeroSelector(GameEnums.HEROES.TAHU_FIRE);
		LegoScreenManager.Instance.PlayEndless(GameEnums.ELEMENTS.FIRE);
		Run(0.2f);
		int lKO = 0;
		int lCompleted = 0;
		Messenger.AddListener(EventConstants.ON_ENTER_KO, () => lKO++);
		Messenger.AddListener(EventConstants.ARENA_LEVEL_COMPLETE, () => lCompleted++);
		// Each hit takes one HP: two leave 1, the third knocks the hero out, firing ON_ENTER_KO
		// and, in this endless level, ARENA_LEVEL_COMPLETE once with the result screen; a hit
		// while out fires no second KO.
		Hero.ReceiveHit(Vector3.zero, false);
		Hero.ReceiveHit(Vector3.zero, false);
		Assert.Equal(1, Hero.HP);
		Assert.False(Hero.IsKO());
		Hero.ReceiveHit(Vector3.zero, false);
		Assert.True(Hero.IsKO());
		Assert.Equal(1, lKO);
		Assert.Equal(1, lCompleted);
		Assert.Contains("ResultScreenStandAlone", ShownScreens());
		Hero.ReceiveHit(Vector3.zero, false);
		Assert.Equal(1, lKO);
	}

	[Fact]
	public void AnalyticsCountersCountAndReset()
	{
		// Counters are read from private fields whose names differ from the increment methods,
		// e.g. IncrementNbProtectorUsed raises mNbProtectorActivated; the time stamps span the 2
		// seconds run, to three decimals.
		AnalycticManager lManager = AnalycticManager.Instance;
		lManager.IncrementNbEnemyDestroyed();
		lManager.IncrementNbEnemyDestroyed();
		lManager.IncrementNbProtectorUsed();
		lManager.IncrementNbGoldenMaskUsed();
		lManager.IncrementNbSignatureMoveLevel1Used();
		lManager.IncrementNbSignatureMoveLevel2Used();
		lManager.IncrementNbTimeKO();
		lManager.IncrementNbScreenShotTaken();
		lManager.SetLevelTimeStart();
		Run(2f);
		lManager.SetLevelTimeEnd();
		Dictionary<string, object> lCounters = Counters(lManager);
		Assert.Equal(2, lCounters["mNbEnemyDestroyed"]);
		Assert.Equal(1, lCounters["mNbProtectorActivated"]);
		Assert.Equal(1, lCounters["mNbGoldenMaskActivated"]);
		Assert.Equal(1, lCounters["mNbSignatureMoveLevel1Used"]);
		Assert.Equal(1, lCounters["mNbSignatureMoveLevel2Used"]);
		Assert.Equal(1, lCounters["mNbTimeKO"]);
		Assert.Equal(1, lCounters["mNbScreenshotTaken"]);
		Assert.Equal(2f, (float)lCounters["mTimeTakenEnd"] - (float)lCounters["mTimeTakenStart"], 3);

		// After the reset every int and float field must be zero; fields of other types pass
		// unchecked, and the field name labels a failure.
		lManager.ResetLevelCompleteData();
		foreach (KeyValuePair<string, object> lCounter in Counters(lManager))
		{
			Assert.True(lCounter.Value is int lInt ? lInt == 0 : lCounter.Value is float lFloat ? lFloat == 0f : true, lCounter.Key);
		}
	}

	/// <summary>
	/// Maps each instance field declared on AnalycticManager itself to its boxed value, so asserts
	/// compare boxed ints and floats by name.
	/// </summary>
	private static Dictionary<string, object> Counters(AnalycticManager aManager)
	{
		Dictionary<string, object> lCounters = new Dictionary<string, object>();
		foreach (FieldInfo lField in typeof(AnalycticManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			lCounters[lField.Name] = lField.GetValue(aManager);
		}
		return lCounters;
	}

	/// <summary>
	/// A 200 px move right, and one left, each with 20 px drift in 0.1 seconds, are sent; a mostly
	/// vertical move and a 200 px move held for a second send nothing.
	/// </summary>
	[Fact]
	public void QuickHorizontalSwipesAreSentAndVerticalOnesAreNot()
	{
		new GameObject("Swipe", typeof(SwipeDetector));
		List<string> lSwipes = new List<string>();
		Messenger.AddListener(EventConstants.SWIPE_LEFT, () => lSwipes.Add("left"));
		Messenger.AddListener(EventConstants.SWIPE_RIGHT, () => lSwipes.Add("right"));
		Frame();
		Swipe(new Vector3(100f, 100f, 0f), new Vector3(300f, 120f, 0f), 0.1f);
		Swipe(new Vector3(300f, 100f, 0f), new Vector3(100f, 80f, 0f), 0.1f);
		Swipe(new Vector3(100f, 100f, 0f), new Vector3(110f, 300f, 0f), 0.1f);
		Swipe(new Vector3(100f, 100f, 0f), new Vector3(300f, 100f, 0f), 1f);
		Assert.Equal(new[] { "right", "left" }, lSwipes);
	}

	/// <summary>
	/// Presses at aFrom for one frame, moves to aTo and holds for aSeconds, then releases and runs
	/// a frame so the detector sees the release.
	/// </summary>
	private static void Swipe(Vector3 aFrom, Vector3 aTo, float aSeconds)
	{
		Input.mousePosition = aFrom;
		Input.Press(0);
		Frame();
		Input.mousePosition = aTo;
		Run(aSeconds);
		Input.Release(0);
		Frame();
	}
}
