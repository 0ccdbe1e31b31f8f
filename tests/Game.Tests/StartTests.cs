/*
 * Follows start-up from boot to the first screens: the splash logos and their timing, the title
 * screen's music and tap, the web-player config that sets the language, a level started without
 * boot, and the managers set up before the launch event. Each test boots or starts a scene and
 * advances simulated time with Run or Frame. It then reads the shown screens, the loaded level and
 * the log lines the game writes.
 */
using System;
using System.IO;

public class StartTests : GameTest
{
	[Fact]
	public void BootShowsSplashLogosThenTitleInHeroSelector()
	{
		Boot();
		SplashScreen lSplash = UnityEngine.Object.FindObjectOfType<SplashScreen>();
		Assert.Equal(new[] { "SplashScreen" }, ShownScreens());
		Assert.Empty(GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().m_SceneToLoad);
		// Each logo lasts 2 s: at 2.1 s the first logo is off and the second on with Boot still
		// loaded, and 2 s later the hero selector level is loaded showing the title screen.
		Assert.Equal(2f, lSplash.m_Delay);
		Assert.True(lSplash.m_LegoLogo.activeSelf);
		Assert.False(lSplash.m_AllalorLogo.activeSelf);

		Run(2.1f);
		Assert.False(lSplash.m_LegoLogo.activeSelf);
		Assert.True(lSplash.m_AllalorLogo.activeSelf);
		Assert.Equal(Scenes.BOOT, Application.loadedLevelName);

		Run(2f);
		Assert.Equal(Scenes.HERO_SELECTOR, Application.loadedLevelName);
		Assert.Equal(new[] { "TitleScreen" }, ShownScreens());
		// The Starter object no longer exists once the title is up.
		Assert.Null(GameObject.Find("Starter"));
	}

	[Fact]
	public void TitleAsksForMenuMusicAndOnlyTheFirstTapOpensTheHeroSelector()
	{
		Boot();
		// 4.2 s covers both 2 s logos, so the title screen is showing.
		Run(4.2f);
		Assert.Equal("menu_music", AudioController.GetCurrentMusic().audioID);

		Tap();
		Assert.Equal(new[] { "HeroSelector" }, ShownScreens());
		// The first tap plays the click sound once and opens the hero selector; the second adds no
		// sound and changes no screen.
		Assert.Single(m_Logs.FindAll(aLine => aLine == "[Audio] play menu_click_major"));

		Tap();
		Assert.Single(m_Logs.FindAll(aLine => aLine == "[Audio] play menu_click_major"));
		Assert.Equal(new[] { "HeroSelector" }, ShownScreens());
	}

	[Fact]
	public void WebPlayerSetsTheLanguageFromTheConfigBeforeTheFirstScreen()
	{
		// The file name contains a space, so the game must unescape the config parameter to find
		// the file.
		string lConfig = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + " config.xml");
		File.WriteAllText(lConfig, "<config><language>fr</language></config>");
		Application.isWebPlayer = true;
		Application.absoluteURL = "http://game.test/index.html?x=1&config=" + Uri.EscapeDataString(lConfig);
		string lLanguageWhenShown = null;
		// The handler captures the language at the moment the splash screen is logged as shown,
		// which shows the config was applied before it and not later.
		Application.logMessageReceived += (aMessage, aStack, aType) =>
		{
			if (aMessage.StartsWith("[ScreenManager] show SplashScreen"))
			{
				lLanguageWhenShown = LocalizationManager.Instance.Language;
			}
		};
		Boot();
		// The file is deleted only after a screen is shown, since the game reads it during boot.
		FramesUntil(() => ShownScreens().Count > 0);
		File.Delete(lConfig);
		Assert.Equal(new[] { "SplashScreen" }, ShownScreens());
		Assert.Equal("fr", lLanguageWhenShown);
		Assert.Equal("fr", LocalizationManager.Instance.Language);
	}

	/// <summary>
	/// Covers no query, a config key with no value, a path to a missing file, a file that is not a
	/// config document, and a document with the wrong element name; every case keeps the default
	/// language.
	/// </summary>
	[Theory]
	[InlineData("http://game.test/index.html", null)]
	[InlineData("http://game.test/index.html?lang=fr&config", null)]
	[InlineData("http://game.test/index.html?config=%2Fno%2Fsuch%2Fconfig.xml", null)]
	[InlineData("http://game.test/index.html?config=", "<html><body>Not found</html>")]
	[InlineData("http://game.test/index.html?config=", "<config><lang>fr</lang></config>")]
	public void WebPlayerWithoutAUsableConfigStillShowsTheFirstScreen(string aUrl, string aConfigText)
	{
		if (aConfigText != null)
		{
			string lConfig = Path.Combine(Directory.CreateDirectory(m_DataPath).FullName, "config.xml");
			File.WriteAllText(lConfig, aConfigText);
			// The escaped path completes the empty config= value.
			aUrl += Uri.EscapeDataString(lConfig);
		}
		Application.isWebPlayer = true;
		Application.absoluteURL = aUrl;
		Boot();
		FramesUntil(() => ShownScreens().Count > 0);
		Assert.Equal(new[] { "SplashScreen" }, ShownScreens());
		Assert.Equal(LocalizationManager.DEFAULT_LANGUAGE, LocalizationManager.Instance.Language);
	}

	[Fact]
	public void StandaloneLevelCreatesTheApplicationManagerAndPlaysTheLevelOnce()
	{
		// A level started directly, without boot, still creates the ApplicationManager.
		Scenes.Start("Fire01");
		Assert.NotNull(GameObject.Find("ApplicationManager"));
		Assert.NotNull(GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>());
		// The level counter must rise by exactly one over a second of play, and only one root
		// object may carry an ApplicationManager, so the level is loaded once.
		int lLoadsBefore = Application.loadedLevel;
		Run(1f);
		Assert.True(ApplicationManager.FoooFoooDone);
		Assert.Equal("Fire01", Application.loadedLevelName);
		Assert.Equal(lLoadsBefore + 1, Application.loadedLevel);
		Assert.Single(Array.FindAll(Engine.RootObjects(), aObject => aObject.GetComponent<ApplicationManager>() != null));
		PlayerController lHero = UnityEngine.Object.FindObjectOfType<PlayerController>();
		Assert.Equal("Tahu", lHero.name);
		Assert.Same(GameObject.Find("SpawnPoint"), lHero.m_SpawnPoint);
		Assert.Equal("Protector_Fire", lHero.m_Protector.name);

		// After changing the current hero, restarting another level spawns that hero instead.
		PlayerProfileManager.Instance.SetCurrentHero(GameEnums.HEROES.KOPAKA_ICE);
		Restart("Ice03");
		Run(1f);
		Assert.Equal("Kopaka", UnityEngine.Object.FindObjectOfType<PlayerController>().name);
	}

	[Fact]
	public void ManagersAreAllOnTheApplicationManagerBeforeTheLaunchEvent()
	{
		int lMissing = -1;
		// Runs when the launch event fires and counts every type marked AllalorManagerAttribute
		// that is not yet a component on the ApplicationManager object; it stays -1 if the event
		// never fires.
		ManagerLauncher.OnManagersLaunched += () =>
		{
			GameObject lHolder = GameObject.Find("ApplicationManager");
			lMissing = 0;
			foreach (Type lType in typeof(ApplicationManager).Assembly.GetTypes())
			{
				if (Attribute.IsDefined(lType, typeof(AllalorManagerAttribute)) && lHolder.GetComponent(lType) == null)
				{
					lMissing++;
				}
			}
		};
		Boot();
		Assert.Equal(0, lMissing);
		Assert.True(ManagerLauncher.Instance.IsInit);
		Assert.NotNull(GameObject.Find("ApplicationManager").GetComponent<PlayerProfileManager>());

		// Queuing the title screen and adding a new Starter afterwards shows it on the next frame.
		GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().m_SceneToLoad.Add(GameEnums.SCREEN.TITLE_SCREEN.ToRData());
		new GameObject("LateStarter").AddComponent<Starter>();
		Frame();
		Assert.Contains("TitleScreen", ShownScreens());
	}
}
