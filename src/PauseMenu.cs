/*
 * Handles the in-game pause screen's buttons. Resume, replay, map and hero-selector reset the time
 * scale to 1 under the PAUSE_MENU setter. The last three also go through HideScreen, which hides
 * the pause and HUD screens and reports the abandoned level to analytics before the level is left.
 * How-to-play and settings record PAUSE as m_LastUIRData before switching screens. The camera
 * action turns off the first screen camera for a screenshot and turns it back on after 1.5 seconds
 * of real time.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

public class PauseMenu : UIScreen
{
	public UIButton m_CameraButton;

	public UIButton m_CustomizationButton;

	private void Start()
	{
		// The camera button starts hidden; TakePicture later only disables it.
		m_CameraButton.gameObject.SetActive(value: false);
		MonoSingleton<AnalycticManager>.Instance.LogPageView("Pause");
	}

	public void OnHowToPlayClicked()
	{
		MonoSingleton<ApplicationManager>.Instance.m_LastUIRData = GameEnums.SCREEN.PAUSE.ToRData();
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.PAUSE.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.HOW_TO_PLAY.ToRData());
	}

	public void OnCameraClicked()
	{
		// This camera stays off until TakePicture finishes its wait.
		m_ScreenCameras[0].enabled = false;
		MonoSingleton<AnalycticManager>.Instance.IncrementNbScreenShotTaken();
		StartCoroutine(TakePicture());
	}

	private IEnumerator TakePicture()
	{
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.WHITE_FADE.ToRData());
		MonoSingleton<ScreenShotManager>.Instance.TakeScreenShotAndSaveIt();
		StartCoroutine(DoFadeOutWhite());
		// realtimeSinceStartup ignores Time.timeScale, so the 1.5-second wait still ends with a
		// time scale of 0. Each yield waits one frame.
		float pauseEndTime = Time.realtimeSinceStartup + 1.5f;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return 0;
		}
		m_CameraButton.isEnabled = false;
		m_ScreenCameras[0].enabled = true;
	}

	private IEnumerator DoFadeOutWhite()
	{
		yield break;
	}

	public void OnSettingClicked()
	{
		MonoSingleton<ApplicationManager>.Instance.m_LastUIRData = GameEnums.SCREEN.PAUSE.ToRData();
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.PAUSE.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.SETTING.ToRData());
	}

	public void OnReplayLevelClicked()
	{
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		HideScreen();
		MonoSingleton<LegoScreenManager>.Instance.ReplayLevel();
	}

	/// <summary>
	/// Reads the current element and map id before any level change. A map id up to
	/// GetHighestMapLevel on a non-ruined-city element sends a level-complete event, and anything
	/// else sends an endless one. For example, with a highest level of 10, map 10 reports a level
	/// and map 11 an endless run.
	/// </summary>
	private void HideScreen()
	{
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.PAUSE.ToRData());
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.HUD.ToRData());
		MonoSingleton<AnalycticManager>.Instance.SetLevelEndCondition("Abandonned");
		MonoSingleton<AnalycticManager>.Instance.SetIsFirstTime(MonoSingleton<PlayerProfileManager>.Instance.ShouldGiveLoot(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement, MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId));
		int currentMapId = MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId;
		int highestMapLevel = GameEnums.GetHighestMapLevel(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement);
		if (currentMapId <= highestMapLevel && MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement != GameEnums.ELEMENTS.RUINED_CITY)
		{
			MonoSingleton<AnalycticManager>.Instance.SendLevelCompleteEvent(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId, MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero(), MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement);
		}
		else
		{
			MonoSingleton<AnalycticManager>.Instance.SendLevelEndlessCompleteEvent(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId, MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero(), MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement);
		}
	}

	/// <summary>
	/// Restores the time scale before hiding the screen and broadcasting GAME_RESUME.
	/// </summary>
	public void OnResumeClicked()
	{
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.PAUSE.ToRData());
		Messenger.Broadcast(EventConstants.GAME_RESUME);
	}

	public void OnMapClicked()
	{
		Messenger.Broadcast(EventConstants.MAKE_PLAYER_INVINCIBLE);
		// Clears the endless-daily and in-game flags and restores the time scale before HideScreen
		// reports analytics and LoadBackProperMap leaves the level.
		MonoSingleton<ApplicationManager>.Instance.m_StartedEndlessWithDailyLoot = false;
		MonoSingleton<ApplicationManager>.Instance.m_IsInGame = false;
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		HideScreen();
		MonoSingleton<PlayerProfileManager>.Instance.LoadBackProperMap();
	}

	public void OnHeroSelectorClicked()
	{
		Messenger.Broadcast(EventConstants.MAKE_PLAYER_INVINCIBLE);
		MonoSingleton<ApplicationManager>.Instance.m_StartedEndlessWithDailyLoot = false;
		MonoSingleton<ApplicationManager>.Instance.m_IsInGame = false;
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		HideScreen();
		// Overwrites the MAP_REGION value that MapRegion.ShowProperHero stores, before the
		// HeroSelector level is loaded.
		MonoSingleton<ApplicationManager>.Instance.m_UIToShowInHeroSelector = GameEnums.SCREEN.HERO_SELECTOR.ToRData();
		ScreenManager.Instance.ChangeLevel("HeroSelector");
	}
}
