/*
 * Drives the UI screens through ScreenManager and its layer managers in a loaded hero selector
 * scene. Covered are popups and their layer, queued notifications, the region map's buttons, the
 * pause menu, small screens, and localized labels and glyphs. Buttons are pressed by handler name
 * with Press, and screens are checked by name through ShownScreens or by component through
 * Shown<T>. Tracked reads a layer manager's private screen list by reflection, so tests can check
 * that hidden screens are also dropped from it.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using E = GameEnums.ELEMENTS;
using H = GameEnums.HEROES;

public class ScreenTests : GameTest
{
	/// <summary>
	/// Walks the shown screens in GetShownScreens order and returns the first one's T component, or
	/// null when none has one.
	/// </summary>
	private static T Shown<T>() where T : Component
	{
		foreach (GameObject lScreen in ScreenManager.Instance.GetShownScreens())
		{
			if (lScreen.GetComponent<T>() != null)
			{
				return lScreen.GetComponent<T>();
			}
		}
		return null;
	}

	/// <summary>
	/// Counts the entries of the private m_ScreensRData list on the given manager, found by
	/// reflection on ScreenManagerExtention&lt;T&gt;. The cast throws if that field is not a
	/// List&lt;UIScreen&gt;.
	/// </summary>
	private static int Tracked<T>(ScreenManagerExtention<T> aManager) where T : MonoSingleton<T>
	{
		return ((List<UIScreen>)typeof(ScreenManagerExtention<T>).GetField("m_ScreensRData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(aManager)).Count;
	}

	[Fact]
	public void PopupsShowTheirTextOnTheirLayerAndConfirmationAnswers()
	{
		StartInHeroSelector(H.TAHU_FIRE);
		PopupManager.Instance.ShowInfoPopup("Saved");
		Frame();
		Assert.Equal("Saved", Shown<PopupScreen>().m_TextLabel.text);
		Assert.Equal("Popup", Shown<PopupScreen>().transform.parent.name);
		// With one screen forced per layer, the error popup replaces the info popup, so the
		// manager tracks exactly one screen.
		PopupManager.Instance.ShowErrorPopup("No network");
		Frame();
		Assert.Contains("ErrorPopup", ShownScreens());
		Assert.DoesNotContain("InfoPopup", ShownScreens());
		Assert.Equal(1, Tracked(PopupManager.Instance));

		List<bool> lAnswers = new List<bool>();
		PopupManager.Instance.ShowConfirmationPopup("Quit?", aAnswer => lAnswers.Add(aAnswer));
		Frame();
		Assert.Equal("Quit?", Shown<ConfirmationPopup>().m_TextLabel.text);
		// Each answer reaches its callback once, yes as true and no as false. Answered popups
		// leave the tracked list empty.
		Press("OnClickYes");
		Assert.DoesNotContain("ConfirmationPopup", ShownScreens());
		PopupManager.Instance.ShowConfirmationPopup("Really?", aAnswer => lAnswers.Add(aAnswer));
		Frame();
		Press("OnClickNo");
		Assert.Equal(new[] { true, false }, lAnswers);
		Assert.Equal(0, Tracked(PopupManager.Instance));

		// With m_ForceOneScreenOnLayer off, popups stack. HideLatestScreen removes only the last
		// one shown, and HideLayer removes every screen under the Popup parent.
		PopupManager.Instance.m_ForceOneScreenOnLayer = false;
		PopupManager.Instance.ShowCustomPopup(GameEnums.SCREEN.TERMS_OF_USE.ToRData(), null);
		PopupManager.Instance.ShowLoadingPopup("Loading");
		Frame();
		Assert.Contains("TermsOfUse", ShownScreens());
		Assert.Contains("LoadingPopup", ShownScreens());
		PopupManager.Instance.HideLatestScreen();
		Assert.DoesNotContain("LoadingPopup", ShownScreens());
		Assert.Contains("TermsOfUse", ShownScreens());
		PopupManager.Instance.ShowInfoPopup("Again");
		Frame();
		PopupManager.Instance.HideLayer();
		Assert.Empty(ScreenManager.Instance.GetShownScreens().FindAll(aScreen => aScreen.transform.parent.name == "Popup"));
		Assert.Equal(0, Tracked(PopupManager.Instance));
	}

	[Fact]
	public void NotificationsQueueAndEachHidesAfterTwoSeconds()
	{
		StartInHeroSelector(H.TAHU_FIRE);
		// Three notifications are queued, the last one after a frame has already shown the first.
		// At most one label is visible at any time.
		NotificationManager.Instance.ShowLabelNotification("first");
		NotificationManager.Instance.ShowLabelNotification("second");
		Frame();
		NotificationManager.Instance.ShowLabelNotification("third");
		List<string> lSeen = new List<string>();
		// 80 steps of 0.1 s cover 8 s, more than three labels at two seconds each, so all three
		// must have shown and hidden. lSeen records a text only when it changes.
		for (int i = 0; i < 80; i++)
		{
			LabelNotificationScreen lLabel = Shown<LabelNotificationScreen>();
			string lText = lLabel == null ? null : lLabel.m_TextLabel.text;
			if (lText != null && (lSeen.Count == 0 || lSeen[lSeen.Count - 1] != lText))
			{
				lSeen.Add(lText);
			}
			Assert.True(ScreenManager.Instance.GetShownScreens().FindAll(aScreen => aScreen.name == "LabelNotificationScreen").Count <= 1);
			Run(0.1f);
		}
		Assert.Equal(new[] { "first", "second", "third" }, lSeen);
		Assert.Null(Shown<LabelNotificationScreen>());
	}

	[Fact]
	public void MapRegionButtonsFollowProgressAndOpenTheirScreens()
	{
		StartInHeroSelector(H.KOPAKA_ICE);
		// With KOPAKA_ICE and ICE level 2's loot given, the ice button is the only one of the
		// three checked that is enabled, and no Daily marker is on.
		PlayerProfileManager.Instance.SetGaveLoot(E.ICE, 2);
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		Frame();
		MapRegion lMap = Shown<MapRegion>();
		Assert.True(lMap.m_IceButton.isEnabled);
		Assert.False(lMap.m_FireButton.isEnabled);
		Assert.False(lMap.m_RuinedCityButton.isEnabled);
		Assert.True(lMap.m_CustomizationBtn.isEnabled);
		Assert.False(lMap.m_CustomizationBtn.transform.Find("Daily").gameObject.activeSelf);
		Assert.False(lMap.m_ElementButtonGroup[(int)E.ICE].transform.Find("Daily").gameObject.activeSelf);
		Assert.False(lMap.m_ElementButtonGroup[(int)E.FIRE].transform.Find("Daily").gameObject.activeSelf);
		// In the hero selector, the current hero's model is inactive while TAHU_FIRE's stays
		// active.
		Assert.False(GameObject.Find("Script").GetComponent<HeroSelectorLevel>().m_Heroes[(int)H.KOPAKA_ICE].activeSelf);
		Assert.True(GameObject.Find("Script").GetComponent<HeroSelectorLevel>().m_Heroes[(int)H.TAHU_FIRE].activeSelf);

		// OnIceClick stores ICE as the current map element and replaces the region with MapIce
		// alone.
		Press("OnIceClick");
		Assert.Equal(E.ICE, PlayerProfileManager.Instance.m_CurrentMapElement);
		Assert.Equal(new[] { "MapIce" }, ShownScreens());

		ScreenManager.Instance.HideScreen(GameEnums.SCREEN.MAP_ICE.ToRData());
		// As EKIMU_BLACKSMITH with STONE level 1, the stone and ruined city buttons turn on and
		// ice and customization turn off. STONE's button group shows its Daily marker.
		PlayerProfileManager.Instance.SetCurrentHero(H.EKIMU_BLACKSMITH);
		PlayerProfileManager.Instance.UnlockLevel(E.STONE, 1);
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		Frame();
		lMap = Shown<MapRegion>();
		Assert.True(lMap.m_StoneButton.isEnabled);
		Assert.False(lMap.m_IceButton.isEnabled);
		Assert.True(lMap.m_RuinedCityButton.isEnabled);
		Assert.False(lMap.m_CustomizationBtn.isEnabled);
		Assert.True(lMap.m_ElementButtonGroup[(int)E.STONE].transform.Find("Daily").gameObject.activeSelf);
		Assert.False(lMap.m_ElementButtonGroup[(int)E.WATER].transform.Find("Daily").gameObject.activeSelf);

		Press("OnHelpClick");
		Press("OnSettingClick");
		Assert.Contains("HowToPlay", ShownScreens());
		Assert.Contains("Settings", ShownScreens());
		// OnRuinedCityClick sets RUINED_CITY and swaps MapRegion for MapRuinedCity.
		Press("OnRuinedCityClick");
		Assert.Equal(E.RUINED_CITY, PlayerProfileManager.Instance.m_CurrentMapElement);
		Assert.Contains("MapRuinedCity", ShownScreens());
		Assert.DoesNotContain("MapRegion", ShownScreens());
	}

	[Fact]
	public void MapRegionCustomizationAndBackButtons()
	{
		StartInHeroSelector(H.GALI_WATER);
		// A newly unlocked, unseen part for GALI_WATER lights the Daily marker on the
		// customization button.
		PlayerProfileManager.Instance.UnlockPart(E.WATER, GameEnums.CUSTOMIZATION_PART.LEFT_LEG, E.STONE);
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		Frame();
		Assert.True(Shown<MapRegion>().m_CustomizationBtn.transform.Find("Daily").gameObject.activeSelf);
		Press("OnCustomizationClick");
		// Customization opens on the Hud layer.
		Assert.Equal("Hud", ScreenManager.Instance.GetShownScreens().Find(aScreen => aScreen.name == "Customization").transform.parent.name);
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		Frame();
		// Back from MapRegion shows HeroSelector again even after it was hidden.
		ScreenManager.Instance.HideScreen(GameEnums.SCREEN.HERO_SELECTOR.ToRData());
		Press("OnBackClick");
		Assert.DoesNotContain("MapRegion", ShownScreens());
		Assert.Contains("HeroSelector", ShownScreens());
	}

	/// <summary>
	/// Starts FIRE level 2 as TAHU_FIRE, waits for the load, then pauses, which sets time scale to
	/// 0. One more frame runs before the caller presses the menu's buttons.
	/// </summary>
	private void StartPausedLevel()
	{
		StartInHeroSelector(H.TAHU_FIRE);
		LegoScreenManager.Instance.PlayLevel(E.FIRE, 2);
		Run(0.2f);
		Press("OnPauseClicked");
		Assert.Contains("PauseMenu", ShownScreens());
		Assert.Equal(0f, Time.timeScale);
		Frame();
	}

	[Fact]
	public void PauseMenuResumesReplaysAndLeavesTheLevel()
	{
		StartPausedLevel();
		int lResumed = 0;
		// Resume restores time scale 1 and broadcasts GAME_RESUME once.
		Messenger.AddListener(EventConstants.GAME_RESUME, () => lResumed++);
		Press("OnResumeClicked");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, lResumed);
		Assert.DoesNotContain("PauseMenu", ShownScreens());

		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.PAUSE.ToRData());
		Frame();
		// Replay reloads the level: Application.loadedLevel rises by one and the scene is Fire02
		// again.
		int lLoads = Application.loadedLevel;
		Press("OnReplayLevelClicked");
		Run(0.2f);
		Assert.Equal(lLoads + 1, Application.loadedLevel);
		Assert.Equal("Fire02", Application.loadedLevelName);

		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.PAUSE.ToRData());
		Frame();
		// Going to the map leaves the game. The hero selector loads with MapFire, the HUD is
		// hidden, and the analytics end condition is set to Abandonned.
		Press("OnMapClicked");
		Run(0.2f);
		Assert.Equal(Scenes.HERO_SELECTOR, Application.loadedLevelName);
		Assert.False(ApplicationManager.Instance.m_IsInGame);
		Assert.Contains("MapFire", ShownScreens());
		Assert.DoesNotContain("HUD", ShownScreens());
		Assert.Equal("Abandonned", typeof(AnalycticManager).GetField("mLevelEndCondition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AnalycticManager.Instance));
	}

	[Fact]
	public void PauseMenuOpensSettingsHelpHeroSelectorAndTakesScreenshots()
	{
		StartPausedLevel();
		Press("OnSettingClicked");
		// OnSettingClicked stores PAUSE's RData in m_LastUIRData and replaces the pause menu with
		// Settings.
		Assert.Equal(GameEnums.SCREEN.PAUSE.ToRData(), ApplicationManager.Instance.m_LastUIRData);
		Assert.Contains("Settings", ShownScreens());
		Assert.DoesNotContain("PauseMenu", ShownScreens());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.PAUSE.ToRData());
		Frame();
		Press("OnHowToPlayClicked");
		Assert.Contains("HowToPlay", ShownScreens());

		// ShowScreen returns the shown component, so the pause menu is kept here to check its
		// camera controls.
		PauseMenu lPause = ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.PAUSE.ToRData()) as PauseMenu;
		Frame();
		Assert.False(lPause.m_CameraButton.gameObject.activeSelf);
		// The camera press disables the screen cameras, shows WhiteFade and writes
		// Screenshot_1.png into the data path. After 1.6 s the cameras are back on and the button
		// stays disabled.
		Press("OnCameraClicked");
		Assert.False(lPause.m_ScreenCameras[0].enabled);
		Assert.Contains("WhiteFade", ShownScreens());
		Assert.True(File.Exists(Path.Combine(m_DataPath, "Screenshot_1.png")));
		Run(1.6f);
		Assert.True(lPause.m_ScreenCameras[0].enabled);
		Assert.False(lPause.m_CameraButton.isEnabled);

		// Leaving for the hero selector also resets time scale to 1 after the pause.
		Press("OnHeroSelectorClicked");
		Run(0.2f);
		Assert.Equal(Scenes.HERO_SELECTOR, Application.loadedLevelName);
		Assert.Contains("HeroSelector", ShownScreens());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SmallScreensShowTheirTextsAndClose()
	{
		StartInHeroSelector(H.TAHU_FIRE);
		LocalizationManager.Instance.SetLanguage("fr");
		// The final popup takes its title and description from these text ids on
		// ApplicationManager. In French they show as Bravo and the French description, and the
		// title is repeated on its shadow label.
		ApplicationManager.Instance.m_FinalPopupTitle = "POPUP_TITLE";
		ApplicationManager.Instance.m_FinalPopupDescription = "POPUP_DESCRIPTION";
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.POP_UP.ToRData());
		Frame();
		PopUp lPopUp = Shown<PopUp>();
		Assert.Equal("Bravo", lPopUp.m_Title.text);
		Assert.Equal("Bravo", lPopUp.m_TitleShadow.text);
		Assert.Equal("Tous les boss sont vaincus.", lPopUp.m_Description.text);
		Press("OnOkOneButtonClicked");
		Assert.Null(Shown<PopUp>());

		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.TERMS_OF_USE.ToRData());
		Frame();
		Press("OnCloseCliqued");
		Assert.DoesNotContain("TermsOfUse", ShownScreens());

		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.RESULT_SCREEN.ToRData());
		// Each screen is parented to its layer right away, without a Frame: the result screen to
		// Hud, Transition1 to Transition and MapRuinedCity to MainMenu.
		ScreenManager.Instance.ShowScreen(new RData("Screens", "Transition1", typeof(GameObject)));
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_RUINED_CITY.ToRData());
		Assert.Equal("Hud", Shown<ResultScreenStandAlone>().transform.parent.name);
		Assert.Equal("Transition", Shown<Transition1>().transform.parent.name);
		Assert.Equal("MainMenu", Shown<MapRuinedCity>().transform.parent.name);
	}

	[Fact]
	public void LabelsAndGlyphsFollowLanguageBossAndHero()
	{
		StartInHeroSelector(H.ONUA_EARTH_SPECIAL);
		GameObject lLabel = new GameObject("Label", typeof(UILabel));
		// The object is inactive while LocalizedLabel is added and given its id, so the component
		// first runs with m_Text_ID already set. Without a language set here, the label reads Well
		// done.
		lLabel.SetActive(false);
		lLabel.AddComponent<LocalizedLabel>().m_Text_ID = "POPUP_TITLE";
		lLabel.SetActive(true);
		Frame();
		Assert.Equal("Well done", lLabel.GetComponent<UILabel>().text);

		GameObject lGlyphs = new GameObject("Glyphs", typeof(UISprite));
		lGlyphs.SetActive(false);
		GlyphsLocaliserByBoss lByBoss = lGlyphs.AddComponent<GlyphsLocaliserByBoss>();
		lByBoss.m_ShortSpriteName = "Boss";
		lGlyphs.SetActive(true);
		UISprite lSprite = lGlyphs.GetComponent<UISprite>();
		// Sprite names are built from the short name, a value and _UI. With no boss started, the
		// value is None.
		Assert.Equal("Boss_None_UI", lSprite.spriteName);
		EnemyManager.CurrentBoss = GameEnums.Boss.SkullScorpio;
		Messenger.Broadcast(EventConstants.BOSS_START);
		Assert.Equal("Boss_SkullScorpio_UI", lSprite.spriteName);
		// A disabled localiser ignores BOSS_START, so the sprite keeps the SkullScorpio name.
		lByBoss.enabled = false;
		EnemyManager.CurrentBoss = GameEnums.Boss.SkullBasher;
		Messenger.Broadcast(EventConstants.BOSS_START);
		Assert.Equal("Boss_SkullScorpio_UI", lSprite.spriteName);
		UnityEngine.Object.DestroyImmediate(lByBoss);

		GlyphsLocaliserByElement lByElement = lGlyphs.AddComponent<GlyphsLocaliserByElement>();
		lByElement.m_ShortSpriteName = "Btn";
		Messenger.Broadcast(EventConstants.LOCALIZED_CHANGED);
		// The element localiser uses the current hero's element, Earth for the special Onua, when
		// LOCALIZED_CHANGED is broadcast.
		Assert.Equal("Btn_Earth_UI", lSprite.spriteName);
		UnityEngine.Object.DestroyImmediate(lByElement);

		GlyphsLocaliserByHero lByHero = lGlyphs.AddComponent<GlyphsLocaliserByHero>();
		lByHero.m_ShortSpriteName = "Face";
		LocalizationManager.Instance.SetLanguage("fr");
		Assert.Equal("Face_Onua_UI", lSprite.spriteName);
		// m_UseSpecialIFavailable adds _Exclusive for a special edition hero, and a language
		// change refreshes the sprite.
		lByHero.m_UseSpecialIFavailable = true;
		LocalizationManager.Instance.SetLanguage("en");
		Assert.Equal("Face_Onua_Exclusive_UI", lSprite.spriteName);
	}
}
