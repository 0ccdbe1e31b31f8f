using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// What the game's scenes hold, built the way Unity would load them: the boot scene and a short builder
/// per level that creates the objects the game's own code looks for there.
/// </summary>
public static class Scenes
{
	public const string BOOT = "Boot";
	public const string HERO_SELECTOR = "HeroSelector";
	public const string FLURRY_TEST = "FlurryAnalyticsTest";
	public static readonly RData APPLICATION_MANAGER = new RData("Prefabs", "ApplicationManager", typeof(GameObject));
	public static readonly RData FX_MAPPER = new RData("FX", "FXEnumToRDataMapper", typeof(FXEnumToRDataMapper));
	public static readonly RData SPIDER = new RData("Prefabs/Enemies", "SpiderEnemy", typeof(GameObject));
	public static readonly RData SPIDER_SHIELD = new RData("Prefabs/Enemies", "SpiderEnemyShield", typeof(GameObject));
	public static readonly RData SKULL_WARRIOR = new RData("Prefabs/Enemies", "SkullWarriorMelee", typeof(GameObject));
	public static readonly string[] BOSS_LEVELS = { "TheBattleArena", "Makers_Crypt", "Great_Forge_Entrance", "TheInnerForge" };
	public static readonly string[] BOSSES = { "BossSkullBasher", "BossScorpio", "BossSkullSlicer", "BossSkullGrinder" };
	public static readonly RData PASTILLE = new RData("Prefabs", "SpiderPastille", typeof(GameObject));

	/// <summary>
	/// Registers every scene the game can load.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(BOOT, BuildBoot);
		Engine.RegisterScene(HERO_SELECTOR, BuildHeroSelector);
		Engine.RegisterScene(FLURRY_TEST, BuildFlurryTest);
		foreach (GameEnums.ELEMENTS lElement in System.Enum.GetValues(typeof(GameEnums.ELEMENTS)))
		{
			for (int i = 1; i <= GameEnums.GetHighestMapLevel(lElement); i++)
			{
				Engine.RegisterScene(GameEnums.GetLevelName(lElement) + "0" + i, i == GameEnums.GetHighestMapLevel(lElement) ? (System.Action)(() => BuildBossLevel("BossLordSkullSpider")) : BuildLevel);
			}
			Engine.RegisterScene(GameEnums.GetLevelName(lElement) + "Endless", BuildLevel);
		}
		Engine.RegisterScene("RuinBridge", BuildLevel);
		for (int i = 0; i < BOSS_LEVELS.Length; i++)
		{
			string lBoss = BOSSES[i];
			Engine.RegisterScene(BOSS_LEVELS[i], () => BuildBossLevel(lBoss));
		}
	}

	/// <summary>
	/// Starts the player in aScene, as Unity starts with the first scene of the build.
	/// </summary>
	public static void Start(string aScene)
	{
		Application.StartWithLevel(aScene);
	}

	/// <summary>
	/// The boot scene: the ApplicationManager prefab instance and the Starter.
	/// </summary>
	public static void BuildBoot()
	{
		GameObject lManager = (GameObject)Object.Instantiate(APPLICATION_MANAGER.target);
		lManager.name = "ApplicationManager";
		new GameObject("Starter").AddComponent<Starter>();
	}

	/// <summary>
	/// The HeroSelector scene: the "Script" object with HeroSelectorLevel and one hero object per hero.
	/// </summary>
	public static void BuildHeroSelector()
	{
		GameObject lScript = new GameObject("Script");
		lScript.SetActive(false);
		HeroSelectorLevel lLevel = lScript.AddComponent<HeroSelectorLevel>();
		System.Array lHeroes = System.Enum.GetValues(typeof(GameEnums.HEROES));
		lLevel.m_Heroes = new GameObject[lHeroes.Length];
		foreach (GameEnums.HEROES lHero in lHeroes)
		{
			GameObject lHeroObject = new GameObject(lHero.ToRData().name);
			lHeroObject.transform.SetParent(lScript.transform, false);
			lLevel.m_Heroes[(int)lHero] = lHeroObject;
		}
		lScript.SetActive(true);
	}

	/// <summary>
	/// The analytics test scene: its screen of six buttons.
	/// </summary>
	public static void BuildFlurryTest()
	{
		new GameObject("FlurryAnalyticsTest", typeof(FlurryAnalyticsTest));
	}

	/// <summary>
	/// A level scene: its StandaloneStarter, which lets the level run when the player starts in it, its
	/// preloader (enemies, their pastilles and the loot orbs), the ground, the main camera, the hero's spawn point, two arenas
	/// with their spawners, enemy groups and gates (the first arena: spiders, one of them shielding; the last: skull
	/// warriors) and the compass that shows the way out of the first; an Endless level also holds its EndlessModeHandler.
	/// </summary>
	public static void BuildLevel()
	{
		BuildLevelBase();
		BuildArena("Arena", 20f, false, Group(Wave(SPIDER, 2), Wave(SPIDER_SHIELD, 1)));
		BuildArena("LastArena", 60f, true, Group(Wave(SKULL_WARRIOR, 2)));

		GameObject lCompass = new GameObject("NavCompass", typeof(NavCompass));
		new GameObject("Compass_PartB").transform.SetParent(lCompass.transform, false);
		new GameObject("Compass_Arrow", typeof(MeshRenderer)).transform.SetParent(lCompass.transform, false);
		if (Application.loadedLevelName.EndsWith("Endless"))
		{
			new GameObject("EndlessModeHandler", typeof(EndlessModeHandler));
		}
	}

	/// <summary>
	/// An arena at aZ along the level: its trigger, its spawner and its groups, and its gate (named
	/// after it) on the way out, open.
	/// </summary>
	private static void BuildArena(string aName, float aZ, bool aIsLastArena, params EnemyGroupData[] aGroups)
	{
		GameObject lArenaObject = new GameObject(aName);
		lArenaObject.SetActive(false);
		lArenaObject.transform.position = new Vector3(0f, 0f, aZ);
		BoxCollider lTrigger = lArenaObject.AddComponent<BoxCollider>();
		lTrigger.isTrigger = true;
		lTrigger.size = new Vector3(20f, 4f, 20f);
		ArenaScript lArena = lArenaObject.AddComponent<ArenaScript>();
		lArena.m_EnemyGroups = new List<EnemyGroupData>(aGroups);
		lArena.m_MaxEnemyCount = 3;
		lArena.m_IsLastArena = aIsLastArena;
		GameObject lSpawner = new GameObject("EnemySpawner", typeof(EnemySpawner));
		lSpawner.transform.SetParent(lArenaObject.transform, false);
		lSpawner.transform.localPosition = new Vector3(0f, 0f, 5f);
		lArenaObject.SetActive(true);

		new GameObject(aName + "Gate", typeof(BoxCollider), typeof(ArenaGate)).transform.position = new Vector3(0f, -8f, aZ + 12f);
	}

	/// <summary>
	/// A boss level: the level's base, the boss battle trigger, two spawners, the arches the spider
	/// bosses jump to, the boss (from its prefab) with its level end sequence and two end points, and
	/// the boss health bar.
	/// </summary>
	public static void BuildBossLevel(string aBoss)
	{
		BuildLevelBase();
		GameObject lStarter = new GameObject("BossBattleStarter");
		lStarter.SetActive(false);
		BoxCollider lTrigger = lStarter.AddComponent<BoxCollider>();
		lTrigger.isTrigger = true;
		lTrigger.size = new Vector3(20f, 4f, 4f);
		lStarter.transform.position = new Vector3(0f, 0f, 10f);
		lStarter.AddComponent<BossBattleStarter>();
		lStarter.SetActive(true);

		List<EnemySpawner> lSpawners = new List<EnemySpawner>();
		List<GameObject> lArches = new List<GameObject>();
		foreach (float lX in new[] { -10f, 10f })
		{
			GameObject lSpawner = new GameObject("EnemySpawner", typeof(EnemySpawner));
			lSpawner.transform.position = new Vector3(lX, 0f, 18f);
			lSpawners.Add(lSpawner.GetComponent<EnemySpawner>());
			GameObject lArch = new GameObject("Arch");
			lArch.transform.position = new Vector3(lX, 0f, 26f);
			lArches.Add(lArch);
		}
		GameObject lFirstEnd = new GameObject("EndPoint1");
		lFirstEnd.transform.position = new Vector3(0f, 0f, 35f);
		GameObject lSecondEnd = new GameObject("EndPoint2");
		lSecondEnd.transform.position = new Vector3(0f, 0f, 45f);

		GameObject lBoss = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Bosses/" + aBoss));
		lBoss.name = aBoss;
		lBoss.transform.position = new Vector3(0f, 0f, 22f);
		lBoss.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		foreach (MonoBehaviour lScript in lBoss.GetComponents<MonoBehaviour>())
		{
			System.Type lType = lScript.GetType();
			lType.GetField("m_Spawner")?.SetValue(lScript, lSpawners[0]);
			lType.GetField("m_Spawners")?.SetValue(lScript, lSpawners);
			lType.GetField("m_ArchList")?.SetValue(lScript, lArches);
		}
		BossLevelEndSequence lEnd = lBoss.AddComponent<BossLevelEndSequence>();
		lEnd.m_FirstEndPointRef = lFirstEnd.transform;
		lEnd.m_SecondEndPointRef = lSecondEnd.transform;

		GameObject lBar = new GameObject("BossHealthBar", typeof(Animator), typeof(UILabel));
		lBar.SetActive(false);
		lBar.AddComponent<BossHealthBar>().m_EnemyCountLabel = lBar.GetComponent<UILabel>();
		lBar.SetActive(true);
	}

	/// <summary>
	/// What every level holds.
	/// </summary>
	private static void BuildLevelBase()
	{
		GameObject lStarter = new GameObject("StandaloneStarter");
		lStarter.SetActive(false);
		lStarter.AddComponent<StandaloneStarter>().m_ApplicationManagerPrefab = APPLICATION_MANAGER;
		lStarter.SetActive(true);

		PreloadGeneric lPreloader = new GameObject("Preloader").AddComponent<PreloadGeneric>();
		lPreloader.m_FXEnumToRDataMapRef = FX_MAPPER;
		lPreloader.m_ObjectToPool = new List<PreloadObject>
		{
			Preload(SPIDER, 3), Preload(SPIDER_SHIELD, 1), Preload(SKULL_WARRIOR, 3), Preload(PASTILLE, 6), Preload(new RData("FX", "Orb_PickedUp", typeof(GameObject)), 4),
			Preload(Loot("BlueOrb"), 10), Preload(Loot("BlueOrbBig"), 4), Preload(Loot("GoldenOrb"), 4), Preload(Loot("GoldenOrbBig"), 2)
		};

		GameObject lGround = new GameObject("Ground");
		lGround.layer = LayerConstants.GROUND;
		lGround.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		lGround.transform.position = new Vector3(0f, -0.5f, 0f);
		lGround.AddComponent<GroundContact>();

		GameObject lCamera = new GameObject("MainCamera", typeof(Camera), typeof(GameCamera));
		lCamera.tag = "MainCamera";
		new GameObject("SpawnPoint", typeof(SpawnPoint));
		new GameObject("Swipe", typeof(SwipeDetector));

		if (Application.loadedLevelName == "Water04")
		{
			new GameObject("PreloaderWater04").AddComponent<PreloadWater04>().m_ObjectToPool = new List<PreloadObject> { Preload(Loot("BlueOrb"), 5) };
		}
	}

	private static RData Loot(string aName)
	{
		return new RData("Loot", aName, typeof(GameObject));
	}

	private static PreloadObject Preload(RData aPrefab, int aAmount)
	{
		PreloadObject lPreload = new PreloadObject();
		lPreload.m_ObjToPreload = aPrefab;
		lPreload.m_Amount = aAmount;
		return lPreload;
	}

	private static WaveData Wave(RData aEnemy, int aCount)
	{
		return new WaveData { m_EnemyRData = aEnemy, m_SpawnCount = aCount };
	}

	private static EnemyGroupData Group(params WaveData[] aWaves)
	{
		EnemyGroupData lGroup = new EnemyGroupData();
		lGroup.m_EnemyRDataList = new List<WaveData>(aWaves);
		return lGroup;
	}
}
