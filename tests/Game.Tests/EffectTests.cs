/*
 * Checks pooled visual effects and the components that manage them. StartLevel enters a named
 * level with the chosen hero and runs 0.2 s before the test starts. The effect tests play FX
 * through FXManager and watch them return under PoolManager's transform. The preloader tests run
 * UnLoad and PreLoad coroutines through Track, which appends a label once the wrapped routine
 * finishes, so the label list shows both completion and order. Other tests change trail intensity
 * on a hero's ToaFXHandler, or move a MeleeWeaponTrail frame by frame and inspect its mesh. The
 * last test checks that a display hero has its gameplay components stripped only while the hero
 * selector screen is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using H = GameEnums.HEROES;

public class EffectTests : GameTest
{
	private static void StartLevel(H aHero, string aLevel)
	{
		StartInHeroSelector(aHero);
		LegoScreenManager.Instance.PlayLevelByName_DEBUG_FUNCTION(aLevel);
		Run(0.2f);
	}

	[Fact]
	public void EffectsComeFromThePoolAndGoBackAfterTheirDuration()
	{
		StartLevel(H.TAHU_FIRE_SPECIAL, "Fire02");
		// Normalizing (1,0,1) gives about (0.707, 0, 0.707), a 45° heading that the spawned
		// effect's forward must match within half a degree.
		Vector3 lDirection = new Vector3(1f, 0f, 1f).normalized;
		PlayingFX lDeath = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.DEATH, new Vector3(2f, 0f, 3f), lDirection, 1f, true);
		// Effect names join the FX set's prefix and the enum value, as with Spider_DEATH here and
		// Fire_NORMAL_HIT below.
		Assert.Equal("Spider_DEATH", lDeath.name);
		Assert.True(lDeath.gameObject.activeInHierarchy);
		Assert.Equal(new Vector3(2f, 0f, 3f), lDeath.transform.position);
		Assert.True(Vector3.Angle(lDirection, lDeath.transform.forward) < 0.5f);
		// This effect is played with 0 where the death effect used 1. It is still active 4.1 s
		// later, while the death effect is back in the pool after 1.1 s.
		PlayingFX lHit = FXManager.Instance.PlayHeroFX(FXManager.EHeroFX.NORMAL_HIT, H.TAHU_FIRE_SPECIAL, Vector3.zero, Vector3.forward, 0f, true);
		Assert.Equal("Fire_NORMAL_HIT", lHit.name);
		Run(1.1f);
		Assert.False(lDeath.gameObject.activeInHierarchy);
		// Returning to the pool deactivates the effect and reparents it under PoolManager's
		// transform.
		Assert.Same(PoolManager.Instance.transform, lDeath.transform.parent);
		Run(3f);
		Assert.True(lHit.gameObject.activeInHierarchy);

		Assert.Equal("MeleeWeaponTrail", FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.CHARGE2_MOVE_TRAIL, H.KOPAKA_ICE_SPECIAL).name);
		// KOPAKA_ICE has no INTRO data, so PlayHeroFX must return null instead of spawning
		// anything.
		Assert.Null(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.INTRO, H.KOPAKA_ICE));
		Assert.Null(FXManager.Instance.PlayHeroFX(FXManager.EHeroFX.INTRO, H.KOPAKA_ICE, Vector3.zero, Vector3.forward, 1f, true));
	}

	/// <summary>
	/// Yielding the inner routine waits for it to finish before the label is appended. Because the
	/// test asserts after a single Frame, each UnLoad and PreLoad here must complete within one
	/// frame.
	/// </summary>
	private static IEnumerator Track(IEnumerator aRoutine, List<string> aSteps, string aDone)
	{
		yield return aRoutine;
		aSteps.Add(aDone);
	}

	[Fact]
	public void PreloadersFillThePoolsAndEmptyTheirOwnOnUnload()
	{
		StartLevel(H.ONUA_EARTH_SPECIAL, "Water04");
		// With ONUA_EARTH_SPECIAL in Water04, the level load must already have created pools for
		// spider, hero, trail, level and loot effects. A Fire hit pool must not exist.
		foreach (string lPool in new[] { "Spider_STUN", "Earth_NORMAL_HIT", "MeleeWeaponTrail", "Onua_Exclusive", "Protector_Earth", "BlueOrb", "GoldenOrbBig" })
		{
			Assert.True(PoolManager.Instance.HasPool(lPool), lPool);
		}
		Assert.False(PoolManager.Instance.HasPool("Fire_NORMAL_HIT"));
		Assert.Null(PoolManager.Instance.GetObjectForType("Onua_Exclusive", true, true));

		PreloadWater04 lWater = UnityEngine.Object.FindObjectOfType<PreloadWater04>();
		List<string> lSteps = new List<string>();
		lWater.StartCoroutine(Track(lWater.UnLoad(), lSteps, "unloaded"));
		Frame();
		Assert.Equal(new[] { "unloaded" }, lSteps);
		Assert.False(PoolManager.Instance.HasPool("BlueOrb"));
		// A fresh preloader is built by hand with a single GoldenOrb entry of amount 1, so its
		// PreLoad only has to create that one pool.
		lWater = new GameObject("Water04").AddComponent<PreloadWater04>();
		lWater.m_ObjectToPool = new List<PreloadObject> { new PreloadObject { m_ObjToPreload = new RData("Loot", "GoldenOrb", typeof(GameObject)), m_Amount = 1 } };
		lWater.StartCoroutine(Track(lWater.PreLoad(), lSteps, "loaded"));
		Frame();
		Assert.Equal(new[] { "unloaded", "loaded" }, lSteps);
		Assert.NotNull(PoolManager.Instance.GetObjectForType("GoldenOrb", false, true));

		PreloadGeneric lGeneric = UnityEngine.Object.FindObjectOfType<PreloadGeneric>();
		// The generic preloader's unload must remove its own pools (GoldenOrbBig) but leave
		// Spider_STUN and Onua_Exclusive in place.
		lGeneric.StartCoroutine(Track(lGeneric.UnLoad(), lSteps, "generic unloaded"));
		Frame();
		Assert.False(PoolManager.Instance.HasPool("GoldenOrbBig"));
		Assert.True(PoolManager.Instance.HasPool("Spider_STUN"));
		Assert.True(PoolManager.Instance.HasPool("Onua_Exclusive"));

		// An arbitrary cast value is set as the current hero. Preloading must still recreate the
		// removed Earth_NORMAL_HIT pool and log a line starting with "Warning".
		PlayerProfileManager.Instance.SetCurrentHero((H)42);
		PoolManager.Instance.RemovePrefabFromPool("Earth_NORMAL_HIT", true);
		lGeneric.StartCoroutine(Track(lGeneric.PreLoad(), lSteps, "generic loaded"));
		Frame();
		Assert.Contains("generic loaded", lSteps);
		Assert.True(PoolManager.Instance.HasPool("Earth_NORMAL_HIT"));
		Assert.Contains(m_Logs, aLine => aLine.StartsWith("Warning"));
	}

	[Fact]
	public void HeroComesIntoPlayWithNormalTrailsOnItsRigAndTheyChangeOnlyWithTheIntensity()
	{
		StartLevel(H.KOPAKA_ICE_SPECIAL, "Ice02");
		// Joint names are expected as the rig prefix plus the joint name, for example
		// "Kopaka:jnt_head".
		string k = "Kopaka";
		ToaFXHandler lHandler = EnemyManager.GetCurrentPlayer().GetComponent<ToaFXHandler>();
		GameObject lHero = lHandler.gameObject;
		Assert.Equal(k + ":jnt_head", lHandler.mHead.name);
		Assert.Equal(k + ":jnt_Weapon_L", lHandler.mWeaponL.name);
		Assert.Equal(GameEnums.FXIntensity.NORMAL, lHandler.TrailIntensity);
		Transform lTrailR = lHandler.mWeaponR.Find("MeleeWeaponTrail");
		Transform lMoveTrail = lHero.transform.Find("MeleeWeaponTrail");
		Assert.NotNull(lHandler.mWeaponL.Find("MeleeWeaponTrail"));
		Assert.Same(lHandler.mHead, lMoveTrail.Find("Tip").GetComponent<SmoothFollow>().Target);
		Assert.Same(lHandler.mSpine, lMoveTrail.Find("Base").GetComponent<SmoothFollow>().Target);
		// The right-weapon trail must be turned 180° about y, compared to 3 decimal places.
		Assert.Equal(180f, lTrailR.localEulerAngles.y, 3);
		Run(0.7f);
		Assert.True(lTrailR.gameObject.activeSelf);

		// lTrailR is looked up again after the intensity change because the object under the
		// weapon may change. Setting the same intensity a second time must keep the same
		// transform.
		lHandler.TrailIntensity = GameEnums.FXIntensity.SIGNATURE_ONE_READY;
		lTrailR = lHandler.mWeaponR.Find("MeleeWeaponTrail");
		Assert.False(lTrailR.gameObject.activeSelf);
		lHandler.TrailIntensity = GameEnums.FXIntensity.SIGNATURE_ONE_READY;
		Assert.Same(lTrailR, lHandler.mWeaponR.Find("MeleeWeaponTrail"));
		// DASH_TRAIL must take the weapon trail off the rig and back under the pool, while the
		// trail on the hero's root stays; 0.7 s later the pooled one is inactive.
		lHandler.TrailIntensity = GameEnums.FXIntensity.DASH_TRAIL;
		Assert.Null(lHandler.mWeaponR.Find("MeleeWeaponTrail"));
		Assert.Same(PoolManager.Instance.transform, lTrailR.parent);
		Assert.NotNull(lHero.transform.Find("MeleeWeaponTrail"));
		Run(0.7f);
		Assert.False(lTrailR.gameObject.activeSelf);

		// The Ekimu rig doubles its prefix, and it has no left weapon joint, so mWeaponL is null.
		// The intensity value keeps its spelling as declared in FXIntensity.
		string e = "Ekimu_Rig:Ekimu_Rig:";
		GameObject lEkimu = (GameObject)UnityEngine.Object.Instantiate(H.EKIMU_BLACKSMITH.ToRData().target);
		ToaFXHandler lEkimuHandler = lEkimu.GetComponent<ToaFXHandler>();
		Assert.Equal(e + "jnt_head", lEkimuHandler.mHead.name);
		Assert.Null(lEkimuHandler.mWeaponL);
		lEkimuHandler.TrailIntensity = GameEnums.FXIntensity.SIGANTURE_TWO_READY;
		Assert.NotNull(lEkimuHandler.mWeaponR.Find("MeleeWeaponTrail"));
		// With the trail pool removed, switching back to NORMAL must leave the right weapon
		// without a trail rather than fail.
		PoolManager.Instance.RemovePrefabFromPool("MeleeWeaponTrail", true);
		lHandler.TrailIntensity = GameEnums.FXIntensity.NORMAL;
		Assert.Null(lHandler.mWeaponR.Find("MeleeWeaponTrail"));
	}

	[Fact]
	public void WeaponTrailBuildsItsRibbonWhileEmittingAndDropsOldSamples()
	{
		GameObject lTrailObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("FX/MeleeWeaponTrail"));
		MeleeWeaponTrail lTrail = lTrailObject.GetComponent<MeleeWeaponTrail>();
		Transform lTip = lTrailObject.transform.Find("Tip");
		// Both followers are disabled so Tip and Base stay where the test puts them. The Tip sits
		// 1 unit above the Base, which gives the ribbon its height.
		lTip.GetComponent<SmoothFollow>().enabled = false;
		lTrailObject.transform.Find("Base").GetComponent<SmoothFollow>().enabled = false;
		lTip.localPosition = new Vector3(0f, 1f, 0f);
		Frame();
		lTrail.Emit = true;
		int lMostVertices = 0;
		for (int i = 0; i < 30; i++)
		{
			// Moves the trail 0.3 units along x every frame, ending at x = 8.7 after 30 frames.
			lTrailObject.transform.position = new Vector3(i * 0.3f, 0f, 0f);
			Frame();
			Mesh lMesh = lTrail._trailMesh;
			lMostVertices = Mathf.Max(lMostVertices, lMesh.vertices.Length);
			Assert.Equal(lMesh.vertices.Length, lMesh.uv.Length);
			Assert.Equal(lMesh.vertices.Length, lMesh.colors.Length);
			// Vertices come in pairs, and each pair after the first adds a quad of two triangles,
			// or 6 indices. For example, 8 vertices give 3 quads and 18 indices, while 0 or 2
			// vertices give none.
			Assert.Equal(Mathf.Max(lMesh.vertices.Length / 2 - 1, 0) * 6, lMesh.triangles.Length);
			Assert.True(lMesh.triangles.Length == 0 || lMesh.triangles[1] == 1);
		}
		Assert.True(lMostVertices >= 8);
		Vector3[] lVertices = lTrail._trailMesh.vertices;
		// The last vertex must sit at the trail object's current x (8.7) to 3 decimal places,
		// which puts the newest sample at the end of the array.
		Assert.Equal(lTrailObject.transform.position.x, lVertices[lVertices.Length - 1].x, 3);

		// After 2 s without movement, old samples must have been dropped, so the vertex count
		// falls below its peak.
		Run(2f);
		Assert.True(lTrail._trailMesh.vertices.Length < lMostVertices);
		// An object named "Trail" exists while the trail is live; OnPool must have removed it
		// after one frame.
		Assert.NotNull(GameObject.Find("Trail"));
		lTrail.OnPool();
		Frame();
		Assert.Null(GameObject.Find("Trail"));
		GameObject lBanded = (GameObject)UnityEngine.Object.Instantiate(lTrailObject);
		MeleeWeaponTrail lBandedTrail = lBanded.GetComponent<MeleeWeaponTrail>();
		// Sets the private _colors array to 12 entries by reflection on a copy of the trail
		// object. With that many colours, three moves must produce at least 24 vertices.
		typeof(MeleeWeaponTrail).GetField("_colors", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lBandedTrail, new Color[12]);
		Frame();
		lBandedTrail.Emit = true;
		for (int i = 0; i < 3; i++)
		{
			lBanded.transform.position = new Vector3(i, 5f, 0f);
			Frame();
		}
		Assert.True(lBandedTrail._trailMesh.vertices.Length >= 24);

		GameObject lLowEnd = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("FX/MeleeWeaponTrail"));
		// The object stays inactive until TurnOffTrails has its replacement renderer assigned, so
		// the component first runs with the field set.
		lLowEnd.SetActive(false);
		TurnOffTrails lTurnOff = lLowEnd.AddComponent<TurnOffTrails>();
		lTurnOff.m_TrailReplacement = lLowEnd.AddComponent<TrailRenderer>();
		lLowEnd.SetActive(true);
		// The clone copies both components and the field; only its device type is then changed to
		// OTHERS. After two frames the original must keep MeleeWeaponTrail with the renderer
		// disabled, while the clone drops MeleeWeaponTrail and enables the renderer.
		GameObject lOther = (GameObject)UnityEngine.Object.Instantiate(lLowEnd);
		lOther.GetComponent<TurnOffTrails>().m_TargettedDeviceType = ApplicationManager.DEVICE_TYPE.OTHERS;
		Frame();
		Frame();
		Assert.NotNull(lLowEnd.GetComponent<MeleeWeaponTrail>());
		Assert.False(lLowEnd.GetComponent<TrailRenderer>().enabled);
		Assert.Null(lOther.GetComponent<MeleeWeaponTrail>());
		Assert.True(lOther.GetComponent<TrailRenderer>().enabled);
	}

	[Fact]
	public void DisplayHeroLosesItsGameplayScriptsOnlyInTheSelectorScreens()
	{
		StartInHeroSelector(H.TAHU_FIRE);
		System.Type[] lScripts = { typeof(PlayerController), typeof(BulletTimeController), typeof(CapsuleCollider), typeof(Rigidbody), typeof(ToaFXHandler) };
		// The GameObject constructor adds every listed component, so the same set can be checked
		// afterwards, one type at a time.
		GameObject lInGame = new GameObject("InGame", lScripts);
		lInGame.AddComponent<CustomizationScriptRemover>();
		Frame();
		Frame();
		foreach (System.Type lType in lScripts)
		{
			Assert.NotNull(lInGame.GetComponent(lType));
		}

		// The same setup after showing the HERO_SELECTOR screen must strip every listed component,
		// and the remover itself, within two frames.
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.HERO_SELECTOR.ToRData());
		GameObject lDisplay = new GameObject("Display", lScripts);
		lDisplay.AddComponent<CustomizationScriptRemover>();
		Frame();
		Frame();
		foreach (System.Type lType in lScripts)
		{
			Assert.Null(lDisplay.GetComponent(lType));
		}
		Assert.Null(lDisplay.GetComponent<CustomizationScriptRemover>());
	}
}
