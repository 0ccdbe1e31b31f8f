/*
 * Exercises the game's singleton managers through the GameTest harness. The profile file is
 * written on boot, read back after Restart, and rewritten with defaults when its stored version is
 * not recognised. Music follows the in-game flag and the map element, sound is muted across a
 * level change, and time scale is arbitrated between setters. Each test advances with Frame or
 * Restart and checks state through the managers' getters and the m_Logs list.
 */
using System.IO;

public class ManagerTests : GameTest
{
	/// <summary>
	/// Skips the first Int32 of the profile file, where the tests write
	/// ProfileManager.FILE_FORMAT_VERSION, and returns the second, the saved data version.
	/// </summary>
	private static int ReadSavedVersion(string aPath)
	{
		using (BinaryReader lReader = new BinaryReader(File.OpenRead(aPath)))
		{
			lReader.ReadInt32();
			return lReader.ReadInt32();
		}
	}

	[Fact]
	public void ProfileIsCreatedOnFirstStartLoadedOnTheNextAndReplacedWhenItsVersionIsUnknown()
	{
		string lFile = ProfileManager.GetFilePath("PlayerProfile");
		Boot();
		Frame();
		Assert.True(File.Exists(lFile));
		Assert.Equal(1011, ReadSavedVersion(lFile));
		PlayerProfileManager.Instance.SetMusicVolume(0.25f);
		PlayerProfileManager.Instance.SaveAll();

		Restart();
		Assert.Equal(0.25f, PlayerProfileManager.Instance.GetMusicVolume());
		Assert.Equal(0.25f, AudioManager.Instance.GetVolumeCategory("MUSIC"));

		// Overwrites the profile with only the header and version 999. The restart below falls
		// back to the default music volume of 1 and saves a fresh file with version 1011.
		using (BinaryWriter lWriter = new BinaryWriter(File.Create(lFile)))
		{
			lWriter.Write(ProfileManager.FILE_FORMAT_VERSION);
			lWriter.Write(999);
		}
		Restart();
		Assert.Equal(1f, PlayerProfileManager.Instance.GetMusicVolume());
		Assert.Equal(1011, ReadSavedVersion(lFile));
	}

	[Fact]
	public void InGameChangeAsksForTheTrackOfTheGameStateOnceTheBankIsLoaded()
	{
		Scenes.Start(Scenes.HERO_SELECTOR);
		UnityEngine.Object.Instantiate(Scenes.APPLICATION_MANAGER.target);
		ApplicationManager.Instance.m_IsInGame = true;
		// Before the first Frame, GetCurrentMusic stays null, so the menu track requested here is
		// not playing yet.
		CustomAudioManager.Instance.PlayMusic("menu_music");
		Assert.True(AudioController.GetCurrentMusic() == null);

		Frame();
		ApplicationManager.Instance.m_IsInGame = false;
		Assert.Equal("menu_music", AudioController.GetCurrentMusic().audioID);
		// Each assignment to m_IsInGame switches the track. Assigning true twice in a row must
		// still log only one play of level_music.
		ApplicationManager.Instance.m_IsInGame = true;
		Assert.Equal("level_music", AudioController.GetCurrentMusic().audioID);
		ApplicationManager.Instance.m_IsInGame = true;
		Assert.Single(m_Logs.FindAll(aLine => aLine == "[Audio] play level_music"));

		ApplicationManager.Instance.m_IsInGame = false;
		// With the map element set to RUINED_CITY, entering the game picks level_boss instead of
		// level_music.
		PlayerProfileManager.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.RUINED_CITY;
		ApplicationManager.Instance.m_IsInGame = true;
		Assert.Equal("level_boss", AudioController.GetCurrentMusic().audioID);
	}

	[Fact]
	public void LevelChangeMutesSoundsUntilTheLevelIsLoaded()
	{
		Boot();
		Frame();
		PlayerProfileManager.Instance.SetSoundVolume(0.7f);
		ScreenManager.Instance.ChangeLevel(Scenes.HERO_SELECTOR);
		// ChangeLevel zeroes the SON category at once. Two frames later the level is loaded and
		// the profile's 0.7 is applied again.
		Assert.Equal(0f, AudioManager.Instance.GetVolumeCategory("SON"));
		Frame();
		Frame();
		Assert.Equal(Scenes.HERO_SELECTOR, Application.loadedLevelName);
		Assert.Equal(0.7f, AudioManager.Instance.GetVolumeCategory("SON"));
	}

	[Fact]
	public void TimeScaleFollowsPriorityAndNormalSpeedReleasesIt()
	{
		TimeScaleManager lManager = TimeScaleManager.Instance;
		// PAUSE_MENU outranks GAMEPLAY, so its 0 wins over the later 0.1, while its own update to
		// 0.5 still applies.
		lManager.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		lManager.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
		Assert.Equal(0f, Time.timeScale);
		lManager.SetTimeScale(0.5f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		Assert.Equal(0.5f, Time.timeScale);
		// Setting PAUSE_MENU back to 1 releases it, so GAMEPLAY's 0.1 then takes effect.
		lManager.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		lManager.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
		Assert.Equal(0.1f, Time.timeScale);
	}
}
