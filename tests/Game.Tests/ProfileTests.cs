/*
 * Checks PlayerProfileManager end to end: each setter persists to the profile file, Restart
 * reloads it, and the getters answer from the reloaded data. The tests cover a byte-for-byte save
 * round trip and loading a hand-built 1010 file. They also cover level and map progression, hero
 * choice, customization parts and random loot, boss and tutorial records, the daily endless mode
 * and audio volumes. Profile and ProfileFile give every test the live singleton and its file path.
 */
using System.Collections.Generic;
using System.IO;
using E = GameEnums.ELEMENTS;
using H = GameEnums.HEROES;
using P = GameEnums.CUSTOMIZATION_PART;

public class ProfileTests : GameTest
{
	/// <summary>
	/// 112 parts start locked. A new profile is expected to have 189 - 112 = 77 unlocked, and
	/// GetRandomLoot gives exactly 112 distinct drops before it returns null.
	/// </summary>
	private const int LOCKED_PARTS_IN_TABLE = 7 * 8 * 2;

	private PlayerProfileManager Profile
	{
		get { return PlayerProfileManager.Instance; }
	}

	private string ProfileFile
	{
		get { return ProfileManager.GetFilePath("PlayerProfile"); }
	}

	private static int Index(E aHeroElement, P aPart, E aPartElement)
	{
		return (int)aHeroElement + (int)aPart * 7 + (int)aPartElement * 63;
	}

	/// <summary>
	/// Puts each of the six zone elements at level 4 and tags a lord spider kill with each zone's
	/// hero. AllZoneAreDone, CanPlayEndless and the no-argument IsBossBeatenWithAllHeroes are all
	/// checked against this state.
	/// </summary>
	private void CompleteEveryZoneAndLordSpiderWithTheSixHeroes()
	{
		foreach (E lElement in new[] { E.FIRE, E.ICE, E.EARTH, E.WATER, E.STONE, E.JUNGLE })
		{
			Profile.UnlockLevel(lElement, 4);
		}
		foreach (H lHero in new[] { H.TAHU_FIRE, H.KOPAKA_ICE, H.ONUA_EARTH, H.GALI_WATER, H.POHATU_STONE, H.LEWA_JUNGLE })
		{
			Profile.TagLordSpiderKill(lHero);
		}
	}

	[Fact]
	public void EveryFieldComesBackAfterARestart()
	{
		Restart();
		// The first boot creates the profile without logging any line that starts with Warning.
		Assert.DoesNotContain(m_Logs, aLine => aLine.StartsWith("Warning"));
		Profile.SetMusicVolume(0.3f);
		Profile.SetSoundVolume(0.6f);
		foreach (E lElement in System.Enum.GetValues(typeof(E)))
		{
			// Gives each element a level from 1 to 4 by its enum value; for example, value 5
			// unlocks 1 + 5 % 4 = 2.
			Profile.UnlockLevel(lElement, 1 + (int)lElement % 4);
		}
		CompleteEveryZoneAndLordSpiderWithTheSixHeroes();
		Profile.SetHighScoreData(E.RUINED_CITY, 6, new SaveHighScoreData { mBestCombo = 12, mBestScore = 3400 });
		Profile.SetGaveLoot(E.ICE, 2);
		Profile.SetCurrentHero(H.GALI_WATER);
		Profile.EquipPart(P.LEFT_LEG, E.STONE);
		Profile.GetRandomLoot();
		Profile.FlagPartsSeenForHeroSlot(H.GALI_WATER, P.LEFT_LEG);
		Profile.SetTutorialPartDone(GameEnums.TUTORIAL.MASK);
		Profile.TagBossKilled(GameEnums.Boss.SkullGrinder, H.EKIMU_BLACKSMITH);
		Profile.TagLordSpiderTokenSeen(H.LEWA_JUNGLE);
		Profile.GetElementDailyEndless();
		Profile.SetIsEndlessDailyDone();
		// There is no SaveAll before this read because the setters above have already written the
		// file. These bytes are the reference for the save after the restart.
		byte[] lSaved = File.ReadAllBytes(ProfileFile);

		Restart();
		Assert.Equal(0.3f, Profile.GetMusicVolume());
		Assert.Equal(H.GALI_WATER, Profile.GetCurrentHero());
		Assert.Equal(3400, Profile.GetHighScoreData(E.RUINED_CITY, 6).mBestScore);
		// EquipPart is keyed by the current hero's element, so GALI_WATER's choice reads back
		// under E.WATER.
		Assert.Equal((int)E.STONE, Profile.GetEquippedPart(E.WATER, P.LEFT_LEG));
		// The 77 parts unlocked on a new profile, plus the one GetRandomLoot gave.
		Assert.Equal(77 + 1, Profile.GetAmountOfUnlockedPiece());
		Assert.True(Profile.IsBossBeaten(GameEnums.Boss.SkullGrinder, H.EKIMU_BLACKSMITH));
		Assert.False(Profile.IsEndlessDailyAvailable());
		Profile.SaveAll();
		// Saving the reloaded profile must produce identical bytes, so every field survives a load
		// and save unchanged.
		Assert.Equal(lSaved, File.ReadAllBytes(ProfileFile));
	}

	[Fact]
	public void A1010FileLoadsKeepsItsValuesAndIsSavedAs1011()
	{
		Directory.CreateDirectory(m_DataPath);
		// Writes a profile by hand in the 1010 layout: the header, version 1010, two floats of
		// which the first is the music volume, the current hero, then fixed-size blocks of ints
		// and bools. The assertions below pin what the loader reads from them.
		using (BinaryWriter lWriter = new BinaryWriter(File.Create(ProfileFile)))
		{
			lWriter.Write(ProfileManager.FILE_FORMAT_VERSION);
			lWriter.Write(1010);
			lWriter.Write(0.4f);
			lWriter.Write(0.5f);
			lWriter.Write((int)H.LEWA_JUNGLE);
			for (int i = 0; i < 7; i++) lWriter.Write(i == 0 ? 3 : 0);
			// 42 pairs of (i, i * 10). The last pair, 41 and 410, is what
			// GetHighScoreData(E.BLACKSMITH, 6) returns after loading.
			for (int i = 0; i < 7 * 6; i++) { lWriter.Write(i); lWriter.Write(i * 10); }
			for (int i = 0; i < 7 * 5; i++) lWriter.Write(true);
			for (int i = 0; i < 6 * 9; i++) lWriter.Write(i % 6);
			for (int i = 0; i < 6 * 9 * 6 * 3; i++) lWriter.Write(false);
			for (int i = 0; i < 6; i++) lWriter.Write(true);
			lWriter.Write(2);
			lWriter.Write(100);
			lWriter.Write(101);
			for (int i = 0; i < 6; i++) { lWriter.Write(true); lWriter.Write(false); }
			lWriter.Write(0);
			lWriter.Write(3);
			lWriter.Write(false);
		}

		Restart();
		Assert.Equal(0.4f, Profile.GetMusicVolume());
		Assert.Equal(H.LEWA_JUNGLE, Profile.GetCurrentHero());
		Assert.True(Profile.IsLevelUnlocked(E.FIRE, 2));
		Assert.Equal(410, Profile.GetHighScoreData(E.BLACKSMITH, 6).mBestScore);
		Assert.Equal(0, Profile.GetHighScoreData(E.RUINED_CITY, 1).mBestScore);
		Assert.True(Profile.IsTutorialPartDone(GameEnums.TUTORIAL.SIGNATURE_MOVE));
		Assert.False(Profile.IsTutorialPartDone(GameEnums.TUTORIAL.MASK));
		Assert.Equal(189 - 2, Profile.GetAmountOfUnlockedPiece());
		Assert.Equal((int)E.BLACKSMITH, Profile.GetEquippedPart(E.BLACKSMITH, P.LEFT_LEG));
		Assert.True(Profile.IsBossBeaten(GameEnums.Boss.SkullSpider, H.POHATU_STONE));
		Assert.False(Profile.IsBossBeaten(GameEnums.Boss.SkullSpider, H.EKIMU_BLACKSMITH));
		Assert.False(Profile.IsBossBeaten(GameEnums.Boss.SkullSlicer, H.POHATU_STONE));

		// Saving rewrites the file in the current layout, so the version field becomes 1011.
		Profile.SaveAll();
		using (BinaryReader lReader = new BinaryReader(File.OpenRead(ProfileFile)))
		{
			lReader.ReadInt32();
			Assert.Equal(1011, lReader.ReadInt32());
		}
	}

	[Fact]
	public void LevelProgressionAndTheMapsItLeadsTo()
	{
		Restart();
		Profile.UnlockLevel(E.WATER, 3);
		// UnlockLevel saves at once. Calling it again with the same level must leave the file
		// bytes unchanged.
		byte[] lOnce = File.ReadAllBytes(ProfileFile);
		Profile.UnlockLevel(E.WATER, 3);
		Assert.Equal(lOnce, File.ReadAllBytes(ProfileFile));
		Assert.True(Profile.IsLevelUnlocked(E.WATER, 3));
		Assert.False(Profile.IsLevelUnlocked(E.WATER, 2));
		Assert.False(Profile.IsLevelUnlocked(E.ICE, 3));
		Assert.False(Profile.IsLevelUnlocked(E.BLACKSMITH, 1));
		Assert.False(Profile.IsLastLevelUnlocked(E.WATER));

		// EKIMU_BLACKSMITH has its boss available and level 4 complete with no unlock, and its map
		// is MAP_FIRE. The special Onua edition has neither and uses MAP_EARTH.
		Profile.SetCurrentHero(H.EKIMU_BLACKSMITH);
		Assert.True(Profile.IsBossAvailableWithCurrentHero());
		Assert.True(Profile.IsMyLevel4Complete());
		Assert.Equal(GameEnums.SCREEN.MAP_FIRE, Profile.GetMapFromCurrentHero());
		Profile.SetCurrentHero(H.ONUA_EARTH_SPECIAL);
		Assert.False(Profile.IsBossAvailableWithCurrentHero());
		Assert.False(Profile.IsMyLevel4Complete());
		Assert.Equal(GameEnums.SCREEN.MAP_EARTH, Profile.GetMapFromCurrentHero());

		// LoadBackProperMap loads the hero selector scene and, while the current hero's level 4 is
		// incomplete, opens the map of m_CurrentMapElement, here MapStone. Run(0.2f) gives the
		// load time to finish.
		Profile.m_CurrentMapElement = E.STONE;
		Profile.LoadBackProperMap();
		Run(0.2f);
		Assert.Equal(Scenes.HERO_SELECTOR, Application.loadedLevelName);
		Assert.Contains("MapStone", ShownScreens());

		// Unlocking EARTH level 4 completes the special Onua's zone, because it shares
		// ONUA_EARTH's element. LoadBackProperMap then opens MapRegion instead.
		Profile.UnlockLevel(E.EARTH, 4);
		Assert.True(Profile.IsLastLevelUnlocked(H.ONUA_EARTH));
		Assert.True(Profile.IsBossAvailable(H.ONUA_EARTH));
		Assert.True(Profile.IsMyLevel4Complete());
		Profile.LoadBackProperMap();
		Run(0.2f);
		Assert.Contains("MapRegion", ShownScreens());

		Assert.False(Profile.AllZoneAreDone());
		CompleteEveryZoneAndLordSpiderWithTheSixHeroes();
		Assert.True(Profile.AllZoneAreDone());
		Assert.False(Profile.IsLevelUnlocked(E.RUINED_CITY, 5));
		Assert.Equal("MapRegion", Profile.GetMapScreenFromElement(E.RUINED_CITY).name);
		Assert.Equal("MapJungle", Profile.GetMapScreenFromElement(E.JUNGLE).name);
	}

	[Fact]
	public void HeroChoiceGivesItsPrefabsAndIsSaved()
	{
		Restart();
		Profile.SetCurrentHero(H.TAHU_FIRE_SPECIAL);
		// A special edition loads its prefab from Prefabs/Toas under an _Exclusive name, while the
		// protector depends only on the hero's element.
		Assert.Equal(new RData("Prefabs/Toas", "Tahu_Exclusive", typeof(GameObject)), Profile.GetCurrentHeroRData());
		Assert.Equal(new RData("Prefabs", "Protector_Fire", typeof(GameObject)), Profile.GetCurrentProtectorRData());
		Assert.True(Profile.IsCurrentHeroSpecialEdition());
		Profile.SetCurrentHero(H.KOPAKA_ICE);
		Assert.Equal("Protector_Ice", Profile.GetCurrentProtectorRData().name);
		Assert.False(Profile.IsCurrentHeroSpecialEdition());
		// Element lookups ignore the special edition: KOPAKA_ICE_SPECIAL maps to ICE and to the
		// folder name Ice.
		Assert.Equal(E.ICE, Profile.GetHeroElement(H.KOPAKA_ICE_SPECIAL));
		Assert.Equal("Ice", Profile.GetHeroElementFolderName(H.KOPAKA_ICE_SPECIAL));
		Assert.Equal("Stone", Profile.GetHeroElementFolderName(E.STONE));

		Restart();
		// The current hero is stored, so it survives the restart.
		Assert.Equal(H.KOPAKA_ICE, Profile.GetCurrentHero());
		Assert.False(Profile.IsEkimuUnlocked());
		// Four bosses beaten by one hero are not enough; the fifth, SkullGrinder, unlocks Ekimu.
		foreach (GameEnums.Boss lBoss in new[] { GameEnums.Boss.SkullSpider, GameEnums.Boss.SkullSlicer, GameEnums.Boss.SkullScorpio, GameEnums.Boss.SkullBasher })
		{
			Profile.TagBossKilled(lBoss, H.GALI_WATER);
		}
		Assert.False(Profile.IsEkimuUnlocked());
		Profile.TagBossKilled(GameEnums.Boss.SkullGrinder, H.GALI_WATER);
		Assert.True(Profile.IsEkimuUnlocked());
	}

	[Fact]
	public void CustomizationPartsUnlockEquipAndDropOnce()
	{
		Restart();
		Assert.Equal(189 - LOCKED_PARTS_IN_TABLE, Profile.GetAmountOfUnlockedPiece());
		Assert.False(Profile.HasUnseenPartsForHero(H.TAHU_FIRE));

		Profile.UnlockPart(E.FIRE, P.LEFT_LEG, E.STONE);
		Assert.False(Profile.GetPartAvailabilityInfo(H.TAHU_FIRE, P.LEFT_LEG)[(int)E.STONE].mIsUnlocked);
		Profile.UnlockPart(E.FIRE, P.LEFT_LEG, E.ICE);
		// The special Tahu reads the same FIRE table, so the ICE part unlocked under E.FIRE shows
		// as unlocked but not yet seen.
		List<PartAvailabilityInfo> lInfos = Profile.GetPartAvailabilityInfo(H.TAHU_FIRE_SPECIAL, P.LEFT_LEG);
		Assert.True(lInfos[(int)E.ICE].mIsUnlocked);
		Assert.False(lInfos[(int)E.ICE].mPartSeen);
		// Changing a returned info does not reach the profile: the next query still reports the
		// part as unlocked.
		lInfos[(int)E.ICE].mIsUnlocked = false;
		Assert.True(Profile.GetPartAvailabilityInfo(H.TAHU_FIRE, P.LEFT_LEG)[(int)E.ICE].mIsUnlocked);
		Assert.True(Profile.HasUnseenPartsForHero(H.TAHU_FIRE));
		Assert.True(Profile.HasUnseenPartsForHeroSlot(H.TAHU_FIRE, P.LEFT_LEG));
		Assert.False(Profile.HasUnseenPartsForHeroSlot(H.TAHU_FIRE, P.RIGHT_LEG));

		// With the file deleted, the check below shows that FlagPartsSeenForHeroSlot saves the
		// profile by itself.
		File.Delete(ProfileFile);
		Profile.FlagPartsSeenForHeroSlot(H.TAHU_FIRE, P.LEFT_LEG);
		Assert.False(Profile.HasUnseenPartsForHero(H.TAHU_FIRE));
		Assert.True(File.Exists(ProfileFile));

		Profile.SetCurrentHero(H.ONUA_EARTH);
		// Parts are stored per hero element, so ONUA_EARTH's choice reads back under E.EARTH. An
		// untouched slot returns the hero's own element, and the special edition's later choice
		// overwrites the same slot.
		Profile.EquipPart(P.RIGHT_THIGH, E.WATER);
		Assert.Equal((int)E.WATER, Profile.GetEquippedPart(E.EARTH, P.RIGHT_THIGH));
		Assert.Equal((int)E.EARTH, Profile.GetEquippedPart(E.EARTH, P.LEFT_THIGH));
		Profile.SetCurrentHero(H.ONUA_EARTH_SPECIAL);
		Profile.EquipPart(P.RIGHT_THIGH, E.ICE);
		Assert.Equal((int)E.ICE, Profile.GetEquippedPart(E.EARTH, P.RIGHT_THIGH));

		HashSet<string> lDropped = new HashSet<string>();
		// Draws exactly the 112 locked parts, and each must be new by its hero element/part/part
		// element key. A part of element 0 may drop only when the slot's element-0 entry is
		// unlockable. E.BLACKSMITH is mapped to EKIMU_BLACKSMITH; any other element value is cast
		// directly to a hero.
		for (int i = 0; i < LOCKED_PARTS_IN_TABLE; i++)
		{
			CustomizationPart lPart = Profile.GetRandomLoot();
			Assert.True(lDropped.Add(lPart.m_HeroElement + "/" + lPart.m_Part + "/" + lPart.m_PartElement));
			Assert.True(Profile.GetPartAvailabilityInfo(lPart.m_HeroElement == E.BLACKSMITH ? H.EKIMU_BLACKSMITH : (H)lPart.m_HeroElement, lPart.m_Part)[0].mIsUnlockable || lPart.m_PartElement != 0);
		}
		// With every part unlocked there is nothing left to drop, so GetRandomLoot returns null
		// and the count reaches 189.
		Assert.Null(Profile.GetRandomLoot());
		Assert.Equal(189, Profile.GetAmountOfUnlockedPiece());
	}

	[Fact]
	public void RecordsLootBossesTutorialsAndScores()
	{
		Restart();
		SaveHighScoreData lScore = new SaveHighScoreData { mBestCombo = 5, mBestScore = 900 };
		Profile.SetHighScoreData(E.ICE, 2, lScore);
		// Changing lScore after the call does not reach the stored score.
		lScore.mBestScore = 1;
		Assert.Equal(900, Profile.GetHighScoreData(E.ICE, 2).mBestScore);
		// The no-argument GetHighScoreData reads the entry at m_CurrentMapElement and
		// m_CurrentMapId, here ICE level 2.
		Profile.m_CurrentMapElement = E.ICE;
		Profile.m_CurrentMapId = 2;
		Assert.Equal(5, Profile.GetHighScoreData().mBestCombo);

		// After SetGaveLoot(E.ICE, 4), ShouldGiveLoot is false for both ICE 4 and ICE 5, while
		// RUINED_CITY 5 is unaffected.
		Assert.True(Profile.ShouldGiveLoot(E.ICE, 4));
		Profile.SetGaveLoot(E.ICE, 4);
		Assert.False(Profile.ShouldGiveLoot(E.ICE, 4));
		Assert.False(Profile.ShouldGiveLoot(E.ICE, 5));
		Assert.True(Profile.ShouldGiveLoot(E.RUINED_CITY, 5));

		// A kill by the special edition does not mark TAHU_FIRE's token as seen. The seen tag
		// followed by a kill by TAHU_FIRE itself does.
		Profile.TagLordSpiderTokenSeen(H.TAHU_FIRE);
		Profile.TagLordSpiderKill(H.TAHU_FIRE_SPECIAL);
		Assert.False(Profile.GetBossKillInfo(H.TAHU_FIRE).mHasSeenLordSpiderToken);
		Profile.TagLordSpiderTokenSeen(H.TAHU_FIRE);
		Profile.TagLordSpiderKill(H.TAHU_FIRE);
		Assert.True(Profile.GetBossKillInfo(H.TAHU_FIRE).mHasSeenLordSpiderToken);
		Assert.True(Profile.IsBossBeatenByAnyHero(GameEnums.Boss.SkullSpider));
		Assert.False(Profile.IsBossBeatenByAnyHero(GameEnums.Boss.SkullScorpio));
		Assert.False(Profile.IsBossBeatenWithAllHeroes(GameEnums.Boss.SkullSpider));
		Assert.False(Profile.IsAllBossTokenSeen(H.TAHU_FIRE));
		Profile.TagAllBossTokenSeen(H.TAHU_FIRE);
		Assert.True(Profile.IsAllBossTokenSeen(H.TAHU_FIRE));

		// Six zone heroes beating the lord spider satisfy the no-argument
		// IsBossBeatenWithAllHeroes, yet the SkullSpider check stays false. It passes only after
		// the loop below, where EKIMU_BLACKSMITH also kills every boss.
		CompleteEveryZoneAndLordSpiderWithTheSixHeroes();
		Assert.True(Profile.IsBossBeatenWithAllHeroes());
		Assert.False(Profile.IsBossBeatenWithAllHeroes(GameEnums.Boss.SkullSpider));
		// IsAllBossBeatenByAllHeroes is checked before each of the 35 kills (7 heroes times 5
		// bosses), so it must turn true only after the last one.
		foreach (H lHero in new[] { H.TAHU_FIRE, H.KOPAKA_ICE, H.ONUA_EARTH, H.GALI_WATER, H.POHATU_STONE, H.LEWA_JUNGLE, H.EKIMU_BLACKSMITH })
		{
			foreach (GameEnums.Boss lBoss in new[] { GameEnums.Boss.SkullSpider, GameEnums.Boss.SkullSlicer, GameEnums.Boss.SkullScorpio, GameEnums.Boss.SkullBasher, GameEnums.Boss.SkullGrinder })
			{
				Assert.False(Profile.IsAllBossBeatenByAllHeroes());
				Profile.TagBossKilled(lBoss, lHero);
			}
		}
		Assert.True(Profile.IsAllBossBeatenByAllHeroes());
		Assert.True(Profile.IsBossBeatenWithAllHeroes(GameEnums.Boss.SkullGrinder));

		Profile.m_CurrentMapElement = E.STONE;
		Profile.SetCurrentHero(H.POHATU_STONE);
		// The protector needs level 1 of the current zone, here STONE played with POHATU_STONE.
		Assert.False(Profile.IsProtectorUnlocked());
		Profile.UnlockLevel(E.STONE, 1);
		Assert.True(Profile.IsProtectorUnlocked());
		Assert.False(Profile.IsSM2Unlocked());
		Assert.False(Profile.IsGolenMaskUnlocked());
		// In RUINED_CITY, SM2 and the golden mask are unlocked, but the golden mask is not
		// unlocked for EKIMU_BLACKSMITH.
		Profile.m_CurrentMapElement = E.RUINED_CITY;
		Assert.True(Profile.IsSM2Unlocked());
		Assert.True(Profile.IsGolenMaskUnlocked());
		Profile.SetCurrentHero(H.EKIMU_BLACKSMITH);
		Assert.False(Profile.IsGolenMaskUnlocked());

		Profile.SetTutorialPartDone(GameEnums.TUTORIAL.ORBS);
		Assert.True(Profile.IsTutorialPartDone(GameEnums.TUTORIAL.ORBS));
		Assert.False(Profile.IsTutorialPartDone(GameEnums.TUTORIAL.BASIC_MOVE));

		// The profile listens to score and combo events and keeps the broadcast values in
		// m_HighScore and m_BestCombo.
		Messenger.Broadcast<int>(EventConstants.SCORE_CHANGED, 4200);
		Messenger.Broadcast<int>(EventConstants.BEST_COMBO_COUNT_CHANGED, 17);
		Assert.Equal(4200, Profile.m_HighScore);
		Assert.Equal(17, Profile.m_BestCombo);
	}

	[Fact]
	public void DailyEndlessRollsOnlyOnceEveryZoneAndLordSpiderAreDone()
	{
		Restart();
		Assert.False(Profile.CanPlayEndless());
		Assert.False(Profile.IsEndlessDailyAvailable());
		foreach (E lElement in new[] { E.FIRE, E.ICE, E.EARTH, E.WATER, E.STONE, E.JUNGLE })
		{
			Profile.UnlockLevel(lElement, 4);
		}
		// The six level-4 zones are not enough on their own; endless opens only once the lord
		// spider kills are added.
		Assert.False(Profile.CanPlayEndless());
		CompleteEveryZoneAndLordSpiderWithTheSixHeroes();
		Assert.True(Profile.CanPlayEndless());

		// The element of the day is one of the first six values. It stays the same on every call
		// and across a restart, as does the done flag set below.
		E lElementOfTheDay = Profile.GetElementDailyEndless();
		Assert.InRange((int)lElementOfTheDay, 0, 5);
		Assert.True(Profile.IsEndlessDailyAvailable());
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal(lElementOfTheDay, Profile.GetElementDailyEndless());
		}

		Profile.SetIsEndlessDailyDone();
		Assert.False(Profile.IsEndlessDailyAvailable());
		Restart();
		Assert.False(Profile.IsEndlessDailyAvailable());
		Assert.Equal(lElementOfTheDay, Profile.GetElementDailyEndless());
	}

	[Fact]
	public void VolumesGoToTheAudioCategoriesAndAreStored()
	{
		Restart();
		Profile.SetMusicVolume(0.2f);
		Profile.SetSoundVolume(0.4f);
		// Setting a volume pushes it to the AudioManager category at once: MUSIC for music and SON
		// for sound. ResetSoundVolume reapplies the profile's sound value after the category was
		// zeroed.
		Assert.Equal(0.2f, AudioManager.Instance.GetVolumeCategory("MUSIC"));
		Assert.Equal(0.4f, AudioManager.Instance.GetVolumeCategory("SON"));
		AudioManager.Instance.SetVolumeCategory("SON", 0f);
		Profile.ResetSoundVolume();
		Assert.Equal(0.4f, AudioManager.Instance.GetVolumeCategory("SON"));
		Profile.SaveAll();

		Restart();
		// Changes made on AudioManager alone are not stored, so the next restart applies the
		// profile's 0.2 and 0.4 again.
		AudioManager.Instance.SetVolumeCategory("MUSIC", 1f);
		AudioManager.Instance.SetVolumeCategory("SON", 1f);
		Restart();
		Assert.Equal(0.2f, AudioManager.Instance.GetVolumeCategory("MUSIC"));
		Assert.Equal(0.4f, AudioManager.Instance.GetVolumeCategory("SON"));
	}
}
