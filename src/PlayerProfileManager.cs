/*
 * Holds the player's saved profile: audio volumes, the chosen hero, level progress per element as
 * bitmasks, high scores, loot flags, equipped and unlocked customization parts, tutorial flags,
 * boss kills and the daily endless state. It also answers the game's questions about that profile.
 * Start waits for the manager launcher, allocates every array, registers OnLoad, OnSave and
 * OnReset with the ProfileManager under one save name, and then loads the file. It resets the
 * profile when no file existed or when the version read is not SAVE_VERSION. OnLoad reads the
 * version first and passes the reader to the nested loader class for that layout, while OnSave
 * always writes the newest layout, so the loader's read order and the writer's write order must
 * stay identical. Unlock state for customization lives in one flat array addressed through
 * GetUnlockedCustoIndex, and a locked-parts list built from a CSV feeds the random loot.
 */
using UnityEngine;
using System;
using BelmeZa;
using OptimizedSerialization;
using System.IO;
using System.Collections.Generic;

[AllalorManager()]
public class PlayerProfileManager : MonoSingleton<PlayerProfileManager> 
{
    /// <summary>
    /// Written first by OnSave. OnLoad understands this layout and 1010; loading a 1010 file runs
    /// ResetAll first, which sets the id to this value, so the next save writes the file in this
    /// layout.
    /// </summary>
    const int	SAVE_VERSION						= 1011;
    /// <summary>
    /// Key under which the callbacks are registered and the file is loaded, reset and saved through
    /// the ProfileManager.
    /// </summary>
    const string s_ProfileSaveName = "PlayerProfile";

    /// <summary>
    /// Total that GetAmountOfUnlockedPiece subtracts the size of the locked list from.
    /// </summary>
    const int   TOTAL_NB_PIECE                      = 189; 
    /// <summary>
    /// Version read from the file or about to be written; Start compares it with SAVE_VERSION once
    /// loading is done.
    /// </summary>
    private int m_SaveVersionId;
    /// <summary>
    /// Volumes are kept here and pushed to the AudioManager categories MUSIC and SON when set,
    /// loaded or reset.
    /// </summary>
    private float m_MusicVolume;
	private float m_SoundVolume;

    protected override void Init()
    {
        int toto = 34;
        toto++;
    }

    /// <summary>
    /// Selected hero; its element picks the row for equipping and drives the prefab descriptors and
    /// several unlock checks. Saved as an int.
    /// </summary>
    private GameEnums.HEROES m_CurrentHero;

    /// <summary>
    /// Element and 1-based id of the map being played; the parameterless high-score accessors and
    /// the protector, SM2 and mask checks read them. Not saved.
    /// </summary>
    public GameEnums.ELEMENTS m_CurrentMapElement { get; set; }
    public int m_CurrentMapId { get; set; }
	
    /// <summary>
    /// One bitmask per element: bit n-1 set means level n of that element is unlocked. UnlockLevel
    /// sets bits and IsLevelUnlocked reads them.
    /// </summary>
    private int m_WaterProgression;
	private int m_FireProgression;
	private int m_EarthProgression;
	private int m_IceProgression;
	private int m_JungleProgression;
    private int m_StoneProgression;
    private int m_RuinedCityProgression;

    /// <summary>
    /// Overwritten by the combo and score events; OnSave writes neither of them.
    /// </summary>
    public int m_BestCombo = 0;
    public int m_HighScore = 0;
	
	/// <summary>
	/// Newline-separated, semicolon-delimited table that GenerateLockedPartsList parses on every
	/// reset.
	/// </summary>
	public string m_UnlockablePartsCSV;
	
	/// <summary>
	/// Resource descriptors rebuilt by SetCurrentHeroRData whenever m_CurrentHero changes.
	/// </summary>
	private RData mCurrentHeroRData;
	private RData mCurrentProtectorRData;

    /// <summary>
    /// Flags indexed [element, level-1], with ELEMENT_COUNT+1 rows of 5 levels; true means the
    /// level still awards loot.
    /// </summary>
    private bool[,] m_ShouldGiveLootOnThisLevel;

    /// <summary>
    /// Size of most per-element arrays and the stride of the flat customization index.
    /// </summary>
    private int ELEMENT_COUNT = 7;

    /// <summary>
    /// Flat indices (see GetUnlockedCustoIndex) of parts the CSV marked unlockable that have not
    /// been awarded yet; GetRandomLoot draws entries from it and removes them.
    /// </summary>
    private List<int>                                   m_CustomizationPartsLocked;
    /// <summary>
    /// Only a serialization mirror: WriteLockedCustomization refreshes it from the list before
    /// writing, and the loaders read it to know how many indices follow.
    /// </summary>
    private int                                         m_LockedCustomizationPartsCount;
    /// <summary>
    /// Indexed [(int)element, levelId-1]. Start and ResetAll fill every slot with a new instance so
    /// the loaders can read into its fields.
    /// </summary>
    private SaveHighScoreData[,]                        m_HighScoreData = new SaveHighScoreData[8, 6];   // Keep track of highscore for each levels
    /// <summary>
    /// Flat array of ELEMENT_COUNT*9*ELEMENT_COUNT entries for each (hero element, part slot, part
    /// element), each holding unlocked, unlockable and seen flags.
    /// </summary>
    private PartAvailabilityInfo[]                      m_CustomizationPartsUnlocked;
    /// <summary>
    /// One entry per hero element, indexed by (int)GetHeroElement.
    /// </summary>
    private BossKillHeroInfo[]                          m_BossKillHeroInfo;
    
    /// <summary>
    /// Indexed [hero element, part slot]; each value is the element, as an int, of the piece
    /// equipped in that slot.
    /// </summary>
    private int[,]                                      m_CustomizationParts;
    /// <summary>
    /// Indexed by (int)GameEnums.TUTORIAL; seven entries once allocated.
    /// </summary>
    private bool[]                                      m_TutorialSeen;
    /// <summary>
    /// Day key of the last pick of the daily endless element; see CheckAndSetDailyEndless.
    /// </summary>
    private int                                         m_DateLastEndlessCustomization;
    /// <summary>
    /// Element, as an int, chosen for today's endless run, in the range 0 to 5.
    /// </summary>
    private int                                         m_CurrentEndlessElement;
    /// <summary>
    /// Cleared when a new day's element is picked and set by SetIsEndlessDailyDone.
    /// </summary>
    private bool                                        m_IsEndlessDailyDone;

    public int GetTotalAmountOfPieceToUnlock()
    {
        return TOTAL_NB_PIECE;
    }

    /// <summary>
    /// Every piece not left in the locked list counts as unlocked. For example, 40 locked indices
    /// give 189 - 40 = 149.
    /// </summary>
    public int GetAmountOfUnlockedPiece()
    {
        return TOTAL_NB_PIECE - m_CustomizationPartsLocked.Count;
    }

    /// <summary>
    /// Level ids are 1-based: level 3 becomes 1 &lt;&lt; 2 = 4, which is ORed into the element's
    /// mask. Unlocking a level twice changes nothing, and no other level is ever cleared.
    /// </summary>
    public void UnlockLevel(GameEnums.ELEMENTS aElement, int aLevel)
    {
        aLevel--;
        aLevel = 1 << aLevel;

        switch (aElement)
        {
            case GameEnums.ELEMENTS.EARTH:
                m_EarthProgression |= aLevel;
                break;

            case GameEnums.ELEMENTS.FIRE:
                m_FireProgression |= aLevel;
                break;

            case GameEnums.ELEMENTS.ICE:
                m_IceProgression |= aLevel;
                break;

            case GameEnums.ELEMENTS.JUNGLE:
                m_JungleProgression |= aLevel;
                break;

            case GameEnums.ELEMENTS.RUINED_CITY:
                m_RuinedCityProgression |= aLevel;
                break;

            case GameEnums.ELEMENTS.STONE:
                m_StoneProgression |= aLevel;
                break;

            case GameEnums.ELEMENTS.WATER:
                m_WaterProgression |= aLevel;
                break;
        }

        // Saves on every call, including when the bit was already set or the element matched no
        // case.
        SaveAll();
    }

    /// <summary>
    /// Uses the same 1-based mapping as UnlockLevel: pos 1 tests bit 0, and pos 4 tests bit 3
    /// (value 8).
    /// </summary>
    private bool IsBitSet(int aSaveData, int pos)
    {
        pos--;
        pos = 1 << pos;

        return ((aSaveData & pos) != 0);
    }

    /// <summary>
    /// True when the highest level of the current hero's element is unlocked; always true for
    /// EKIMU_BLACKSMITH.
    /// </summary>
    public bool IsBossAvailableWithCurrentHero()
    {
        return ( IsLevelUnlocked(PlayerProfileManager.Instance.GetHeroElement(m_CurrentHero), GameEnums.GetHighestMapLevel(PlayerProfileManager.Instance.GetHeroElement(m_CurrentHero))) || m_CurrentHero == GameEnums.HEROES.EKIMU_BLACKSMITH);
    }

    /// <summary>
    /// Same test for any hero, without the blacksmith exception.
    /// </summary>
    public bool IsBossAvailable(GameEnums.HEROES aHero)
    {
        return IsLevelUnlocked(PlayerProfileManager.Instance.GetHeroElement(aHero), GameEnums.GetHighestMapLevel(PlayerProfileManager.Instance.GetHeroElement(aHero)));
    }

    /// <summary>
    /// Any element that has no progression mask reports locked.
    /// </summary>
    public bool IsLevelUnlocked(GameEnums.ELEMENTS aElement, int aLevel)
    {
        switch (aElement)
        {
            case GameEnums.ELEMENTS.EARTH:
                return IsBitSet(m_EarthProgression, aLevel);

            case GameEnums.ELEMENTS.FIRE:
                return IsBitSet(m_FireProgression, aLevel);

            case GameEnums.ELEMENTS.ICE:
                return IsBitSet(m_IceProgression, aLevel);

            case GameEnums.ELEMENTS.JUNGLE:
                return IsBitSet(m_JungleProgression, aLevel);

            case GameEnums.ELEMENTS.RUINED_CITY:
                return IsBitSet(m_RuinedCityProgression, aLevel);

            case GameEnums.ELEMENTS.STONE:
                return IsBitSet(m_StoneProgression, aLevel);

            case GameEnums.ELEMENTS.WATER:
                return IsBitSet(m_WaterProgression, aLevel);

            default:
                return false;
        }
    }

    /// <summary>
    /// Special editions share their base hero's map, and the blacksmith uses the fire map; any
    /// other hero value gives the tutorial screen.
    /// </summary>
    public GameEnums.SCREEN GetMapFromCurrentHero()
    {
        switch (m_CurrentHero)
        {
            case GameEnums.HEROES.GALI_WATER:
                return GameEnums.SCREEN.MAP_WATER;

            case GameEnums.HEROES.KOPAKA_ICE:
                return GameEnums.SCREEN.MAP_ICE;

            case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
                return GameEnums.SCREEN.MAP_ICE;

            case GameEnums.HEROES.LEWA_JUNGLE:
                return GameEnums.SCREEN.MAP_JUNGLE;

            case GameEnums.HEROES.ONUA_EARTH:
                return GameEnums.SCREEN.MAP_EARTH;

            case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
                return GameEnums.SCREEN.MAP_EARTH;

            case GameEnums.HEROES.POHATU_STONE:
                return GameEnums.SCREEN.MAP_STONE;

            case GameEnums.HEROES.TAHU_FIRE:
                return GameEnums.SCREEN.MAP_FIRE;

            case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
                return GameEnums.SCREEN.MAP_FIRE;

            case GameEnums.HEROES.EKIMU_BLACKSMITH:
                return GameEnums.SCREEN.MAP_FIRE;

            default:
                return GameEnums.SCREEN.TUTORIAL;
        }
    }

    /// <summary>
    /// The blacksmith always passes; any other hero needs the highest level of its element
    /// unlocked, the same test as IsBossAvailableWithCurrentHero.
    /// </summary>
    public bool IsMyLevel4Complete()
    {
        if (m_CurrentHero == GameEnums.HEROES.EKIMU_BLACKSMITH)
            return true;

        GameEnums.HEROES lHero = PlayerProfileManager.Instance.GetCurrentHero();
        GameEnums.ELEMENTS lElement = PlayerProfileManager.Instance.GetHeroElement(lHero);

        return (PlayerProfileManager.Instance.IsLevelUnlocked(lElement, GameEnums.GetHighestMapLevel(lElement)));
    }

    /// <summary>
    /// Applies the volume to the audio category at once but does not save; the value reaches disk
    /// with the next SaveAll.
    /// </summary>
    public void SetMusicVolume(float aVolume)
    {
        BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.MUSIC.ToString(), aVolume);
        m_MusicVolume = aVolume;
    }

	public void SetSoundVolume(float aVolume)
    {
        BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.SON.ToString(), aVolume);
        m_SoundVolume = aVolume;
    }
	
	/// <summary>
	/// Pushes the stored sound volume back to the audio category without changing m_SoundVolume,
	/// overriding any level set directly on the AudioManager.
	/// </summary>
	public void ResetSoundVolume()
    {
        BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.SON.ToString(), m_SoundVolume);
    }

    public bool IsLastLevelUnlocked(GameEnums.ELEMENTS aElement)
    {
        return IsLevelUnlocked(aElement, GameEnums.GetHighestMapLevel(aElement));
    }

    /// <summary>
    /// Same test as IsBossAvailable.
    /// </summary>
    public bool IsLastLevelUnlocked(GameEnums.HEROES aHero)
    {
        return IsLevelUnlocked(PlayerProfileManager.Instance.GetHeroElement(aHero), GameEnums.GetHighestMapLevel(PlayerProfileManager.Instance.GetHeroElement(aHero)));
    }

    public float GetMusicVolume()
    {
        return m_MusicVolume;
    }
	
	public float GetSoundVolume()
    {
        return m_SoundVolume;
    }

    /// <summary>
    /// Runs setup once the launcher reports that all managers are ready, either now or later
    /// through its event.
    /// </summary>
    private void Start()
    {
        if (ManagerLauncher.Instance.IsInit)
        {
            ManagerLauncher_OnManagersLaunched();
        }
        else
        {
            ManagerLauncher.OnManagersLaunched += ManagerLauncher_OnManagersLaunched;
        }
    }
    
    private void ManagerLauncher_OnManagersLaunched()
    {
        // Unsubscribes first so the setup below runs only once when it was reached through the
        // event.
        ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;

        Messenger.AddListener<int>(EventConstants.BEST_COMBO_COUNT_CHANGED, OnBestComboCountChanged);
        Messenger.AddListener<int>(EventConstants.SCORE_CHANGED, OnScoreChanged);

        // The arrays are allocated before registering with the ProfileManager because OnLoad's
        // loaders write into existing elements; only the locked list is created by a loader.
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                m_HighScoreData[i, j] = new SaveHighScoreData();
            }
        }

        // ELEMENT_COUNT+1 rows of 5 level columns, matching the loops in WriteShouldGiveLoot and
        // in the v1011 reader.
        m_ShouldGiveLootOnThisLevel = new bool[ELEMENT_COUNT + 1, 5];

        m_CustomizationParts = new int[ELEMENT_COUNT, 9];

        // 7 * 9 * 7 = 441 entries. The largest index GetUnlockedCustoIndex can give is 6 + 8*7 +
        // 6*63 = 440.
        int lCount = ELEMENT_COUNT * 9 * ELEMENT_COUNT;
        m_CustomizationPartsUnlocked = new PartAvailabilityInfo[lCount];

        for (int i = 0; i < lCount; i++)
        {
            m_CustomizationPartsUnlocked[i] = new PartAvailabilityInfo();
        }

        // Seven flags, which is also how many WriteSeenTutorial writes and the v1011 reader reads.
        m_TutorialSeen = new bool[7];

        m_BossKillHeroInfo = new BossKillHeroInfo[ELEMENT_COUNT];
        for (int i = 0; i < ELEMENT_COUNT; i ++)
            m_BossKillHeroInfo[i] = new BossKillHeroInfo();

        // Hands the load, save and reset callbacks to the ProfileManager under s_ProfileSaveName.
        ProfileManager.InstanceQuick.Register(s_ProfileSaveName, OnLoad, OnSave, OnReset);

        // The return value tells whether a profile file was found.
        bool lProfileExisted = ProfileManager.InstanceQuick.LoadDataFromFile(s_ProfileSaveName);

        // If no profile file existed, create a fresh one.
        if (!lProfileExisted)
        {
            ProfileManager.InstanceQuick.ResetDataFile(s_ProfileSaveName);
        }

        // If after all this we still have a wrong version Id, reset it.
        if (m_SaveVersionId != SAVE_VERSION)
        {
            // A file with an unknown version makes OnLoad return before reading anything, which
            // leaves the id unequal to SAVE_VERSION, so the profile is reset and saved here.
            OnReset();
        }
    }

    /// <summary>
    /// Removes the two listeners added once the managers were launched.
    /// </summary>
    public void Destroy()
    {
        Messenger.RemoveListener<int>(EventConstants.BEST_COMBO_COUNT_CHANGED, OnBestComboCountChanged);
        Messenger.RemoveListener<int>(EventConstants.SCORE_CHANGED, OnScoreChanged);
    }

    /// <summary>
    /// Stores the latest reported score, whether or not it is higher than the previous value.
    /// </summary>
    private void OnScoreChanged(int aScore)
    {
        m_HighScore = aScore;
    }

    private void OnBestComboCountChanged(int aBestCombo)
    {
        m_BestCombo = aBestCombo;
    }

    private void OnComboCountChanged(int aCombo)
    {

    }

    #region Profile

    /// <summary>
    /// Reads the 1010 layout, which has one element fewer in most per-element tables and only the
    /// LordSpider flags in each boss entry. OnLoad runs ResetAll(false) first, so every slot this
    /// reader does not reach keeps its reset default.
    /// </summary>
    public class ProfileLoader_v1010 : IProfileLoader
    {
        private PlayerProfileManager Profile;

        public ProfileLoader_v1010(PlayerProfileManager aInstance)
        {
            Profile = aInstance;
        }

        /// <summary>
        /// Reads in the order the 1010 data was written: volumes, hero, seven progression masks,
        /// the tables, then the endless state.
        /// </summary>
        public void Load(BinaryReader aReader)
        {
            OptzSerializer<float>.Read(aReader, ref Profile.m_MusicVolume);
            OptzSerializer<float>.Read(aReader, ref Profile.m_SoundVolume);

            // The hero is read as an int and cast, because the field is an enum.
            int aTemp = 0;
            OptzSerializer<int>.Read(aReader, ref aTemp);
            Profile.m_CurrentHero = (GameEnums.HEROES)aTemp;
            // The masks come in the order fire, water, ice, jungle, stone, earth, ruined city,
            // which is also the order OnSave uses.
            OptzSerializer<int>.Read(aReader, ref Profile.m_FireProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_WaterProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_IceProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_JungleProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_StoneProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_EarthProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_RuinedCityProgression);

            ReadHighScore(aReader);
            ReadShouldGiveLoot(aReader);
            ReadCustomization(aReader);
            ReadUnlockedCustomization(aReader);
            ReadSeenTutorial(aReader);
            ReadLockedCustomization(aReader);
            ReadBossKillInfo(aReader);

            OptzSerializer<int>.Read(aReader, ref Profile.m_DateLastEndlessCustomization);
            OptzSerializer<int>.Read(aReader, ref Profile.m_CurrentEndlessElement);

            OptzSerializer<bool>.Read(aReader, ref Profile.m_IsEndlessDailyDone);
        }

        /// <summary>
        /// Seven element rows of six levels, combo then score for each slot.
        /// </summary>
        private void ReadHighScore(BinaryReader aReader)
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    OptzSerializer<int>.Read(aReader, ref Profile.m_HighScoreData[i, j].mBestCombo);
                    OptzSerializer<int>.Read(aReader, ref Profile.m_HighScoreData[i, j].mBestScore);
                }
            }
        }

        /// <summary>
        /// Six hero-element rows of nine part slots.
        /// </summary>
        private void ReadCustomization(BinaryReader aReader)
        {
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    OptzSerializer<int>.Read(aReader, ref Profile.m_CustomizationParts[i, j]);
                }
            }
        }

        /// <summary>
        /// Seven rows of five flags.
        /// </summary>
        private void ReadShouldGiveLoot(BinaryReader aReader)
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    OptzSerializer<bool>.Read(aReader, ref Profile.m_ShouldGiveLootOnThisLevel[i, j]);
                }
            }
        }

        /// <summary>
        /// Reads 6 x 9 x 6 entries of three flags each. The indices use the current stride of
        /// ELEMENT_COUNT, so each old (i, j, k) lands on the same triple in the 441-entry array.
        /// </summary>
        private void ReadUnlockedCustomization(BinaryReader aReader)
        {
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    for (int k = 0; k < 6; k++)
                    {
                        OptzSerializer<bool>.Read(aReader, ref Profile.m_CustomizationPartsUnlocked[Profile.GetUnlockedCustoIndex(i, j, k)].mIsUnlocked);
                        OptzSerializer<bool>.Read(aReader, ref Profile.m_CustomizationPartsUnlocked[Profile.GetUnlockedCustoIndex(i, j, k)].mIsUnlockable);
                        OptzSerializer<bool>.Read(aReader, ref Profile.m_CustomizationPartsUnlocked[Profile.GetUnlockedCustoIndex(i, j, k)].mPartSeen);
                    }
                }
            }
        }

        /// <summary>
        /// Six tutorial flags; the seventh keeps the false that ResetAll set.
        /// </summary>
        private void ReadSeenTutorial(BinaryReader aReader)
        {
            for (int i = 0; i < 6; i++)
                OptzSerializer<bool>.Read(aReader, ref Profile.m_TutorialSeen[i]);
        }

        /// <summary>
        /// The count comes before the indices; a negative count makes the List constructor throw.
        /// </summary>
        private void ReadLockedCustomization(BinaryReader aReader)
        {
            OptzSerializer<int>.Read(aReader, ref Profile.m_LockedCustomizationPartsCount);

            // Replaces the list that ResetAll built from the CSV with the saved indices, so only
            // parts still locked at save time remain awardable.
            Profile.m_CustomizationPartsLocked = new List<int>(Profile.m_LockedCustomizationPartsCount);

            int aIndex = 0;
            for (int i = 0; i < Profile.m_LockedCustomizationPartsCount; i++)
            {
                OptzSerializer<int>.Read(aReader, ref aIndex);
                Profile.m_CustomizationPartsLocked.Add(aIndex);
            }
        }

        /// <summary>
        /// Six hero entries with two flags each, the LordSpider kill and its token; the other boss
        /// flags keep their reset values.
        /// </summary>
        private void ReadBossKillInfo(BinaryReader aReader)
        {
            for (int i = 0; i < 6; i++)
            {
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasKilledLordSpider);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasSeenLordSpiderToken);
            }
        }

    }

    /// <summary>
    /// Reads the current layout. Values are read strictly in sequence, so its field order and every
    /// loop bound must stay identical to OnSave and the Write helpers.
    /// </summary>
    public class ProfileLoader_v1011 : IProfileLoader
    {
        private PlayerProfileManager Profile;

        public ProfileLoader_v1011(PlayerProfileManager aInstance)
        {
            Profile = aInstance;
        }

        /// <summary>
        /// Same top-level order as OnSave after the version id, which OnLoad has already consumed.
        /// </summary>
        public void Load(BinaryReader aReader)
        {
            OptzSerializer<float>.Read(aReader, ref Profile.m_MusicVolume);
            OptzSerializer<float>.Read(aReader, ref Profile.m_SoundVolume);

            int aTemp = 0;

            OptzSerializer<int>.Read(aReader, ref aTemp);
            Profile.m_CurrentHero = (GameEnums.HEROES)aTemp;
            OptzSerializer<int>.Read(aReader, ref Profile.m_FireProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_WaterProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_IceProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_JungleProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_StoneProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_EarthProgression);
            OptzSerializer<int>.Read(aReader, ref Profile.m_RuinedCityProgression);

            ReadHighScore(aReader);
            ReadShouldGiveLoot(aReader);
            ReadCustomization(aReader);
            ReadUnlockedCustomization(aReader);
            ReadSeenTutorial(aReader);
            ReadLockedCustomization(aReader);
            ReadBossKillInfo(aReader);

            OptzSerializer<int>.Read(aReader, ref Profile.m_DateLastEndlessCustomization);
            OptzSerializer<int>.Read(aReader, ref Profile.m_CurrentEndlessElement);

            OptzSerializer<bool>.Read(aReader, ref Profile.m_IsEndlessDailyDone);
        }

        /// <summary>
        /// Eight element rows, matching WriteHighScore.
        /// </summary>
        private void ReadHighScore(BinaryReader aReader)
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    OptzSerializer<int>.Read(aReader, ref Profile.m_HighScoreData[i, j].mBestCombo);
                    OptzSerializer<int>.Read(aReader, ref Profile.m_HighScoreData[i, j].mBestScore);
                }
            }
        }

        /// <summary>
        /// ELEMENT_COUNT rows of nine slots, matching WriteCustomization.
        /// </summary>
        private void ReadCustomization(BinaryReader aReader)
        {
            for (int i = 0; i < Profile.ELEMENT_COUNT; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    OptzSerializer<int>.Read(aReader, ref Profile.m_CustomizationParts[i, j]);
                }
            }
        }

        /// <summary>
        /// ELEMENT_COUNT + 1 rows, matching WriteShouldGiveLoot.
        /// </summary>
        private void ReadShouldGiveLoot(BinaryReader aReader)
        {
            for (int i = 0; i < Profile.ELEMENT_COUNT + 1; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    OptzSerializer<bool>.Read(aReader, ref Profile.m_ShouldGiveLootOnThisLevel[i, j]);
                }
            }
        }

        /// <summary>
        /// Full 7 x 9 x 7 loop with the same i, j, k nesting as WriteUnlockedCustomization.
        /// </summary>
        private void ReadUnlockedCustomization(BinaryReader aReader)
        {
            for (int i = 0; i < Profile.ELEMENT_COUNT; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    for (int k = 0; k < Profile.ELEMENT_COUNT; k++)
                    {
                        OptzSerializer<bool>.Read(aReader, ref Profile.m_CustomizationPartsUnlocked[Profile.GetUnlockedCustoIndex(i, j, k)].mIsUnlocked);
                        OptzSerializer<bool>.Read(aReader, ref Profile.m_CustomizationPartsUnlocked[Profile.GetUnlockedCustoIndex(i, j, k)].mIsUnlockable);
                        OptzSerializer<bool>.Read(aReader, ref Profile.m_CustomizationPartsUnlocked[Profile.GetUnlockedCustoIndex(i, j, k)].mPartSeen);
                    }
                }
            }
        }

        /// <summary>
        /// Seven flags, because WriteSeenTutorial writes the whole seven-entry array.
        /// </summary>
        private void ReadSeenTutorial(BinaryReader aReader)
        {
            for (int i = 0; i < 7; i++)
                OptzSerializer<bool>.Read(aReader, ref Profile.m_TutorialSeen[i]);
        }

        /// <summary>
        /// The count comes first, then that many flat indices; the list is rebuilt rather than
        /// appended to.
        /// </summary>
        private void ReadLockedCustomization(BinaryReader aReader)
        {
            OptzSerializer<int>.Read(aReader, ref Profile.m_LockedCustomizationPartsCount);

            Profile.m_CustomizationPartsLocked = new List<int>(Profile.m_LockedCustomizationPartsCount);

            int aIndex = 0;
            for (int i = 0; i < Profile.m_LockedCustomizationPartsCount; i++)
            {
                OptzSerializer<int>.Read(aReader, ref aIndex);
                Profile.m_CustomizationPartsLocked.Add(aIndex);
            }
        }

        /// <summary>
        /// Ten flags per hero entry, as kill/token pairs for five bosses, in the same order as
        /// WriteBossKillInfo.
        /// </summary>
        private void ReadBossKillInfo(BinaryReader aReader)
        {
            for (int i = 0; i < Profile.ELEMENT_COUNT; i++)
            {
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasKilledLordSpider);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasSeenLordSpiderToken);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasKilledSkullSlicer);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasSeenSkullSlicerToken);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasKilledScorpio);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasSeenScorpioToken);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasKilledSkullBasher);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasSeenSkullBasherToken);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasKilledSkullGrinder);
                OptzSerializer<bool>.Read(aReader, ref Profile.m_BossKillHeroInfo[i].mHasSeenSkullGrinderToken);
            }
        }
    }

    /// <summary>
    /// Reads the version id before anything else and picks the reader for that layout. Any other id
    /// returns with the profile untouched, and Start then turns that into a reset.
    /// </summary>
    private void OnLoad(BinaryReader aReader, int aVersion)
    {
        OptzSerializer<int>.Read(aReader, ref m_SaveVersionId);

        IProfileLoader lLoader = null;
        if (m_SaveVersionId == 1010)
        {
            // Fills in defaults without saving, and sets the id to SAVE_VERSION, so fields missing
            // from the 1010 layout have values before the older reader overwrites the rest.
            ResetAll(false);
            lLoader = new ProfileLoader_v1010(this);
        }
        else if (m_SaveVersionId == SAVE_VERSION)
        {
            // The current layout covers every saved field, so no reset is needed first.
            lLoader = new ProfileLoader_v1011(this);
        }
        else
        {
            return;
        }

        lLoader.Load(aReader);
        // Rebuilds the prefab descriptors from the loaded hero and may roll a new daily endless
        // element before the volumes are pushed to the audio categories.
        SetCurrentHeroRData();
        CheckAndSetDailyEndless();

        BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.MUSIC.ToString(), m_MusicVolume);
        BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.SON.ToString(), m_SoundVolume);
    }

    /// <summary>
    /// Splits a flat index back into (hero element, part slot, part element); for example, 156
    /// gives 2, 4, 2.
    /// </summary>
    private CustomizationPart GetCustomizationPart(int aIdx)
    {
        int i = 0;
        int j = 0;
        int k = 0;
        GetIJKFromCustoIndex(aIdx, out i, out j, out k);
        return new CustomizationPart((GameEnums.ELEMENTS)i, (GameEnums.CUSTOMIZATION_PART)j, (GameEnums.ELEMENTS)k);
    }

    /// <summary>
    /// Writes the version id first, then the newest layout in the exact order ProfileLoader_v1011
    /// reads it.
    /// </summary>
    private void OnSave(BinaryWriter aWriter)
    {
        OptzSerializer<int>.Write(aWriter, m_SaveVersionId);
        OptzSerializer<float>.Write(aWriter, m_MusicVolume);
        OptzSerializer<float>.Write(aWriter, m_SoundVolume);

        OptzSerializer<int>.Write(aWriter, (int)m_CurrentHero);
        OptzSerializer<int>.Write(aWriter, m_FireProgression);
        OptzSerializer<int>.Write(aWriter, m_WaterProgression);
        OptzSerializer<int>.Write(aWriter, m_IceProgression);
        OptzSerializer<int>.Write(aWriter, m_JungleProgression);
        OptzSerializer<int>.Write(aWriter, m_StoneProgression);
        OptzSerializer<int>.Write(aWriter, m_EarthProgression);
        OptzSerializer<int>.Write(aWriter, m_RuinedCityProgression);

        WriteHighScore(aWriter);
        WriteShouldGiveLoot(aWriter);
        WriteCustomization(aWriter);
        WriteUnlockedCustomization(aWriter);
        WriteSeenTutorial(aWriter);
        WriteLockedCustomization(aWriter);
        WriteBossKillInfo(aWriter);

        OptzSerializer<int>.Write(aWriter, m_DateLastEndlessCustomization);
        OptzSerializer<int>.Write(aWriter, m_CurrentEndlessElement);
        OptzSerializer<bool>.Write(aWriter, m_IsEndlessDailyDone);
    }

    /// <summary>
    /// Eight rows of six slots, combo then score, mirroring ReadHighScore in the v1011 loader.
    /// </summary>
    private void WriteHighScore(BinaryWriter aWriter)
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                OptzSerializer<int>.Write(aWriter, m_HighScoreData[i, j].mBestCombo);
                OptzSerializer<int>.Write(aWriter, m_HighScoreData[i, j].mBestScore);
            }
        }
    }

    private void WriteCustomization(BinaryWriter aWriter)
    {
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            for (int j = 0; j < 9; j ++)
            {
                OptzSerializer<int>.Write(aWriter, m_CustomizationParts[i,j]);
            }
        }
    }

    /// <summary>
    /// ELEMENT_COUNT + 1 rows of five flags, the full array allocated in Start.
    /// </summary>
    private void WriteShouldGiveLoot(BinaryWriter aWriter)
    {
        for (int i = 0; i < ELEMENT_COUNT + 1; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                OptzSerializer<bool>.Write(aWriter, m_ShouldGiveLootOnThisLevel[i, j]);
            }
        }
    }

    /// <summary>
    /// The i, j, k nesting here sets the order in the stream, so a reader must loop the same way.
    /// </summary>
    private void WriteUnlockedCustomization(BinaryWriter aWriter)
    {
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                for (int k = 0; k < ELEMENT_COUNT; k++)
                {
                    OptzSerializer<bool>.Write(aWriter, m_CustomizationPartsUnlocked[GetUnlockedCustoIndex(i, j, k)].mIsUnlocked);
                    OptzSerializer<bool>.Write(aWriter, m_CustomizationPartsUnlocked[GetUnlockedCustoIndex(i, j, k)].mIsUnlockable);
                    OptzSerializer<bool>.Write(aWriter, m_CustomizationPartsUnlocked[GetUnlockedCustoIndex(i, j, k)].mPartSeen);
                }
            }
        }
    }

    /// <summary>
    /// Writes every entry of m_TutorialSeen, so the count on disk follows the array length, which
    /// is seven.
    /// </summary>
    private void WriteSeenTutorial(BinaryWriter aWriter)
    {
        foreach (var aBool in m_TutorialSeen)
        {
            OptzSerializer<bool>.Write(aWriter, aBool);
        }
    }

    /// <summary>
    /// The count is recomputed from the list just before writing so that writer and reader agree on
    /// how many indices follow.
    /// </summary>
    private void WriteLockedCustomization(BinaryWriter aWriter)
    {
        m_LockedCustomizationPartsCount = m_CustomizationPartsLocked.Count;
        OptzSerializer<int>.Write(aWriter, m_LockedCustomizationPartsCount);

        foreach (int aInt in m_CustomizationPartsLocked)
            OptzSerializer<int>.Write(aWriter, aInt);
    }

    /// <summary>
    /// Ten flags per hero entry, as kill/token pairs for five bosses.
    /// </summary>
    private void WriteBossKillInfo(BinaryWriter aWriter)
    {
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasKilledLordSpider);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasSeenLordSpiderToken);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasKilledSkullSlicer);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasSeenSkullSlicerToken);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasKilledScorpio);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasSeenScorpioToken);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasKilledSkullBasher);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasSeenSkullBasherToken);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasKilledSkullGrinder);
            OptzSerializer<bool>.Write(aWriter, m_BossKillHeroInfo[i].mHasSeenSkullGrinderToken);
        }
    }

    /// <summary>
    /// Available only when the daily mode is possible and today's run has not been marked done.
    /// </summary>
    public bool IsEndlessDailyAvailable()
    {
        bool isEndlessDailyPossible = IsEndlessDailyPossible();
        return isEndlessDailyPossible && !m_IsEndlessDailyDone;
    }

    /// <summary>
    /// Needs the final level of every element, LordSpider beaten by the six elemental heroes, and
    /// at least one part left in the locked list.
    /// </summary>
    private bool IsEndlessDailyPossible()
    {
        return AllZoneAreDone() && IsBossBeatenWithAllHeroes() && LootStillAvailable();
    }

    private bool LootStillAvailable()
    {
        return m_CustomizationPartsLocked.Count != 0;
    }

    /// <summary>
    /// Cleared again only when SetTodayEndlessCustomization picks a new day.
    /// </summary>
    public void SetIsEndlessDailyDone()
    {
        m_IsEndlessDailyDone = true;
        SaveAll();
    }

    /// <summary>
    /// Refreshes the day first, so the first call on a new day rolls a new element before returning
    /// it.
    /// </summary>
    public GameEnums.ELEMENTS GetElementDailyEndless()
    {
        CheckAndSetDailyEndless();
        return (GameEnums.ELEMENTS)m_CurrentEndlessElement;
    }

    /// <summary>
    /// The day key is the year, month and day digits, month and day padded to two, parsed as an int.
    /// It is only compared for equality with the stored key.
    /// </summary>
    private void CheckAndSetDailyEndless()
    {
        string currentDate = DateTime.Now.ToString("yyyyMMdd");
        // When the stored key differs, a new pick is attempted; if the player does not meet the
        // endless conditions, nothing changes and the next call tries again.
        if (m_DateLastEndlessCustomization != Int32.Parse(currentDate))
        {
            SetTodayEndlessCustomization();
        }
    }

    private void SetTodayEndlessCustomization()
    {
        // Only a player who can play endless gets a new day, and the key, the done flag and the
        // element are then updated together.
        if (AllZoneAreDone() && IsBossBeatenWithAllHeroes())
        {
            string currentDate = DateTime.Now.ToString("yyyyMMdd");
            m_DateLastEndlessCustomization = Int32.Parse(currentDate);
            m_IsEndlessDailyDone = false;
            // The integer form of Random.Range excludes its maximum, so the element index is 0 to
            // 5.
            m_CurrentEndlessElement = UnityEngine.Random.Range(0, 6);
        }
    }

    /// <summary>
    /// Restores every field to its starting value and rebuilds the locked-parts list from the CSV.
    /// It saves only when aShouldSave is true, which OnLoad's 1010 path leaves false.
    /// </summary>
    private void ResetAll(bool aShouldSave)
    {
        m_SaveVersionId     = SAVE_VERSION;
        m_MusicVolume       = 1.0f;
        m_SoundVolume       = 1.0f;

        // The hero is set before SetCurrentHeroRData so that the descriptors match it.
        m_CurrentHero = GameEnums.HEROES.TAHU_FIRE;
        SetCurrentHeroRData();
        m_FireProgression = 0;
        m_WaterProgression = 0;
        m_IceProgression = 0;
        m_JungleProgression = 0;
        m_StoneProgression = 0;
        m_EarthProgression = 0;
        m_RuinedCityProgression = 0;

        SetTodayEndlessCustomization();

        //Reset to default
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                m_HighScoreData[i, j] = new SaveHighScoreData();
            }
        }
        
        // Default equipment: each hero element wears its own element in every slot except slot 4,
        // which uses element 0, or element 2 for hero element 2.
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (j == 4)
                {
                    if (i == 2)
                    {
                        m_CustomizationParts[i, j] = 2;
                    }
                    else
                    {
                        m_CustomizationParts[i, j] = 0;
                    }
                }
                else
                {
                    m_CustomizationParts[i, j] = i;
                }
            }
        }
        
        for (int i = 0; i < ELEMENT_COUNT + 1; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                m_ShouldGiveLootOnThisLevel[i, j] = true;
            }
        }

        int lCount = ELEMENT_COUNT * 9 * ELEMENT_COUNT;
        // A new array replaces the old one, so no flag survives from before the reset.
        m_CustomizationPartsUnlocked    = new PartAvailabilityInfo[lCount];

        for (int i = 0; i < lCount; i++)
        {
            m_CustomizationPartsUnlocked[i] = new PartAvailabilityInfo();
        }
        
        // Mirrors the equipment defaults: slot 4 unlocks only element 0 (element 2 for hero
        // element 2), and every other slot unlocks only the hero's own element; all of these are
        // marked seen.
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (j == 4)
                {
                    int aIdx = -1;
                    if(i == 2)
                    {
                        aIdx = GetUnlockedCustoIndex(i, j, 2);
                        m_CustomizationPartsUnlocked[aIdx].mIsUnlocked = true;
                        m_CustomizationPartsUnlocked[aIdx].mIsUnlockable = true;
                        m_CustomizationPartsUnlocked[aIdx].mPartSeen = true;
                    }
                    else
                    {
                        aIdx = GetUnlockedCustoIndex(i, j, 0);
                        m_CustomizationPartsUnlocked[aIdx].mIsUnlocked = true;
                        m_CustomizationPartsUnlocked[aIdx].mIsUnlockable = true;
                        m_CustomizationPartsUnlocked[aIdx].mPartSeen = true;
                    }
                }
                else
                {
                    for (int k = 0; k < ELEMENT_COUNT; k++)
                    {
                        bool aIsSameElement             = (i == k);
                        int  aSlotIdx                   = GetUnlockedCustoIndex(i,j,k);

                        m_CustomizationPartsUnlocked[aSlotIdx].mIsUnlocked   = aIsSameElement;
                        m_CustomizationPartsUnlocked[aSlotIdx].mIsUnlockable = aIsSameElement;
                        m_CustomizationPartsUnlocked[aSlotIdx].mPartSeen     = aIsSameElement;
                    }
                }
            }
        }

        // Runs after the flags above because it sets mIsUnlockable on the extra pieces the CSV
        // lists.
        GenerateLockedPartsList();

        for (int i = 0; i < 7; i++)
            m_TutorialSeen[i] = false;

        // Pushes the reset volumes to the audio categories.
        BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.MUSIC.ToString(), m_MusicVolume);
		BelmeZa.AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.SON.ToString(), m_SoundVolume);

        // Boss records are replaced with fresh instances, clearing every kill and token flag.
        m_BossKillHeroInfo = new BossKillHeroInfo[ELEMENT_COUNT];
        for (int i = 0; i < ELEMENT_COUNT; i++)
            m_BossKillHeroInfo[i] = new BossKillHeroInfo();

        if (aShouldSave)
        {
            SaveAll();
        }
    }

    /// <summary>
    /// Callback registered with the ProfileManager; resets the profile and saves.
    /// </summary>
    private void OnReset()
    {
        ResetAll(true);
    }

    /// <summary>
    /// Lines are taken in blocks of ten by their raw position. Position 0 names the hero in its
    /// first semicolon field, position 9 is skipped, and positions 1 to 8 each give a part type
    /// followed by piece fields. Every piece whose element differs from the hero's becomes
    /// unlockable, and its flat index is added to the locked list.
    /// </summary>
    private void GenerateLockedPartsList()
    {
        m_CustomizationPartsLocked = new List<int>();
        //Sneaky strings parsing incoming!
        string[] lStringInCsv = m_UnlockablePartsCSV.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None);
        
        // Used until the first hero line is read.
        GameEnums.HEROES lCurrentHero = GameEnums.HEROES.TAHU_FIRE;

        for (int i = 0; i < lStringInCsv.Length; i ++)
        {
            string aLine = lStringInCsv[i];
            
            if (aLine == string.Empty)
                continue;

            // i % 10 counts positions in the split array, empty lines included, so adding or
            // removing a line shifts every later block.
            if (i % 10 == 0)
            {
                string[] aParts = aLine.Split(new string[] { ";" }, System.StringSplitOptions.None);
                //New character!
                lCurrentHero = GetCurrentHeroFromCSV(aParts[0]);
            }
            else if (i % 10 == 9)
            {
                //Skip! It's the SKULL_SPIDER unlock lock and currently unused
            }
            else
            {
                GameEnums.ELEMENTS aElement;
                string[] aParts = aLine.Split(new string[] { ";" }, System.StringSplitOptions.None);

                GameEnums.CUSTOMIZATION_PART aPieceType = GetUnlockablePartTypeFromCSV(aParts[0]);
                for (int j = 1; j < aParts.Length; j++)
                {
					// Fields that are empty or only a carriage return are skipped.
					if ( (aParts[j] != string.Empty)  && (aParts[j] != "\r"))
               		{	
                    	aElement = GetUnlockablePartElementFromCSV(aParts[j]);
    
                    	// Pieces of the hero's own element were already unlocked by ResetAll and
                    	// are not added.
                    	if (GetHeroElement(lCurrentHero) != aElement)
                    	{
                        	int aKPA = (int)GetHeroElement(lCurrentHero);
                        	// For example, hero element 2, part slot 1 and piece element 5 give 2
                        	// + 7 + 315 = 324.
                        	int aAA = GetUnlockedCustoIndex((int)GetHeroElement(lCurrentHero), (int)aPieceType, (int)aElement);
                        	m_CustomizationPartsUnlocked[aAA].mIsUnlockable = true;
                        	m_CustomizationPartsLocked.Add(aAA);
                    	}
               		}
                }
            }
        }
    }

    /// <summary>
    /// Maps the uppercase hero names used on header lines; an unknown name logs a warning and falls
    /// back to TAHU_FIRE.
    /// </summary>
    private GameEnums.HEROES GetCurrentHeroFromCSV(string aString)
    {
        switch (aString)
        {
            case "TAHU":
                return GameEnums.HEROES.TAHU_FIRE;
            case "KOPAKA":
                return GameEnums.HEROES.KOPAKA_ICE;
            case "ONUA":
                return GameEnums.HEROES.ONUA_EARTH;
            case "GALI":
                return GameEnums.HEROES.GALI_WATER;
            case "LEWA":
                return GameEnums.HEROES.LEWA_JUNGLE;
            case "POHATU":
                return GameEnums.HEROES.POHATU_STONE;
            case "EKIMU":
                return GameEnums.HEROES.EKIMU_BLACKSMITH;
            default:
                Debug.LogWarning("Error in loot generation, hero " + aString + " not handled.");
                return GameEnums.HEROES.TAHU_FIRE;
        }
    }

    /// <summary>
    /// Only the eight limb names are recognized; anything else logs a warning and gives FOOT.
    /// </summary>
    private GameEnums.CUSTOMIZATION_PART GetUnlockablePartTypeFromCSV(string aString)
    {
        switch (aString)
        {
            case "UpperArm Left":
                return GameEnums.CUSTOMIZATION_PART.LEFT_UPPER_ARM;
            case "UpperArm Right":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_UPPER_ARM;
            case "ForeArm Left":
                return GameEnums.CUSTOMIZATION_PART.LEFT_FOREARM;
            case "ForeArm Right":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_FOREARM;
            case "Thigh Left":
                return GameEnums.CUSTOMIZATION_PART.LEFT_THIGH;
            case "Thigh Right":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_THIGH;
            case "Leg Left":
                return GameEnums.CUSTOMIZATION_PART.LEFT_LEG;
            case "Leg Right":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_LEG;
            default:
                Debug.LogWarning("Could not determine part type for string " + aString);
                return GameEnums.CUSTOMIZATION_PART.FOOT;
        }
    }

    /// <summary>
    /// Only the text before the first underscore matters, so a field starting with "gali_" gives
    /// the element of GALI_WATER. Unknown prefixes log a warning and fall back to the earth hero's
    /// element.
    /// </summary>
    private GameEnums.ELEMENTS GetUnlockablePartElementFromCSV(string aString)
    {
        string[] aParts = aString.Split(new string[] { "_" }, System.StringSplitOptions.None);

        switch (aParts[0])
        {
            case "tahu":
                return GetHeroElement(GameEnums.HEROES.TAHU_FIRE);
            case "gali":
                return GetHeroElement(GameEnums.HEROES.GALI_WATER);
            case "kopaka":
                return GetHeroElement(GameEnums.HEROES.KOPAKA_ICE);
            case "lewa":
                return GetHeroElement(GameEnums.HEROES.LEWA_JUNGLE);
            case "pohatu":
                return GetHeroElement(GameEnums.HEROES.POHATU_STONE);
            case "onua":
                return GetHeroElement(GameEnums.HEROES.ONUA_EARTH);
            case "ekimu":
                return GetHeroElement(GameEnums.HEROES.EKIMU_BLACKSMITH);
            default:
                Debug.LogWarning("Could not find hero type for string " + aParts[0]);
                return GetHeroElement(GameEnums.HEROES.ONUA_EARTH);
        }
    }
    
    /// <summary>
    /// Returns new copies of the entries for part elements 0 to 5 in the hero's element and slot,
    /// so changes to the list do not change the profile.
    /// </summary>
    public List<PartAvailabilityInfo> GetPartAvailabilityInfo(GameEnums.HEROES aHero, GameEnums.CUSTOMIZATION_PART aPart)
    {
        List<PartAvailabilityInfo> aReturn = new List<PartAvailabilityInfo>();
        
        for (int j = 0; j < 6; j ++)
        {
            PartAvailabilityInfo lNewInfo = new PartAvailabilityInfo();
            int aUnlockedCustomizationIndex = GetUnlockedCustoIndex((int)GetHeroElement(aHero), (int)aPart, j);

            lNewInfo.mIsUnlocked    = m_CustomizationPartsUnlocked[aUnlockedCustomizationIndex].mIsUnlocked;
            lNewInfo.mIsUnlockable  = m_CustomizationPartsUnlocked[aUnlockedCustomizationIndex].mIsUnlockable;
            lNewInfo.mPartSeen      = m_CustomizationPartsUnlocked[aUnlockedCustomizationIndex].mPartSeen;

            aReturn.Add(lNewInfo);
        }

        return aReturn;
    }

  #endregion

    public void SaveAll()
    {
        // Saving is all handle by the ProfileManager.
        ProfileManager.InstanceQuick.SaveDataToFile(s_ProfileSaveName, false);
    }

    /// <summary>
    /// Grants everything: 127 sets bits 0 to 6 in each mask, so levels 1 to 7 all test as unlocked.
    /// </summary>
    private void UnlockAll()
    {
        m_WaterProgression = 127;
        m_FireProgression = 127;
        m_EarthProgression = 127;
        m_IceProgression = 127;
        m_JungleProgression = 127;
        m_StoneProgression = 127;
        m_RuinedCityProgression = 127;

        // Only entries already marked unlockable become unlocked; the locked list is left as it
        // is.
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                for (int k = 0; k < ELEMENT_COUNT; k++)
                {
                    if (m_CustomizationPartsUnlocked[GetUnlockedCustoIndex(i, j, k)].mIsUnlockable)
                    {
                        m_CustomizationPartsUnlocked[GetUnlockedCustoIndex(i, j, k)].mIsUnlocked = true;
                    }
                }
            }
        }
        
        // Clears every loot flag, so no level awards loot afterwards.
        for (int i = 0; i < ELEMENT_COUNT + 1; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                m_ShouldGiveLootOnThisLevel[i, j] = false;
            }
        }

        for (int i = 0; i < 7; i++)
            m_TutorialSeen[i] = true;

        // TagBossKilled does not save, so the single SaveAll below stores all of these kills.
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.GALI_WATER);
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.KOPAKA_ICE);
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.LEWA_JUNGLE);
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.ONUA_EARTH);
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.POHATU_STONE);
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.TAHU_FIRE);
        TagBossKilled(GameEnums.Boss.SkullSpider, GameEnums.HEROES.EKIMU_BLACKSMITH);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.GALI_WATER);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.KOPAKA_ICE);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.LEWA_JUNGLE);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.ONUA_EARTH);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.POHATU_STONE);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.TAHU_FIRE);
        TagBossKilled(GameEnums.Boss.SkullSlicer, GameEnums.HEROES.EKIMU_BLACKSMITH);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.GALI_WATER);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.KOPAKA_ICE);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.LEWA_JUNGLE);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.ONUA_EARTH);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.POHATU_STONE);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.TAHU_FIRE);
        TagBossKilled(GameEnums.Boss.SkullScorpio, GameEnums.HEROES.EKIMU_BLACKSMITH);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.GALI_WATER);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.KOPAKA_ICE);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.LEWA_JUNGLE);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.ONUA_EARTH);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.POHATU_STONE);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.TAHU_FIRE);
        TagBossKilled(GameEnums.Boss.SkullBasher, GameEnums.HEROES.EKIMU_BLACKSMITH);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.GALI_WATER);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.KOPAKA_ICE);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.LEWA_JUNGLE);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.ONUA_EARTH);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.POHATU_STONE);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.TAHU_FIRE);
        TagBossKilled(GameEnums.Boss.SkullGrinder, GameEnums.HEROES.EKIMU_BLACKSMITH);

        SaveAll();
    }

    /// <summary>
    /// Special editions map to their base element; any unlisted hero falls back to FIRE.
    /// </summary>
    public GameEnums.ELEMENTS GetHeroElement(GameEnums.HEROES aHero)
	{
        switch (aHero)
        {
			case GameEnums.HEROES.TAHU_FIRE:
			case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
				return GameEnums.ELEMENTS.FIRE;
			
			case GameEnums.HEROES.GALI_WATER:
				return GameEnums.ELEMENTS.WATER;
				
			case GameEnums.HEROES.ONUA_EARTH:
			case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
				return GameEnums.ELEMENTS.EARTH;

			case GameEnums.HEROES.LEWA_JUNGLE:
				return GameEnums.ELEMENTS.JUNGLE;

			case GameEnums.HEROES.KOPAKA_ICE:
			case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
				return GameEnums.ELEMENTS.ICE;

			case GameEnums.HEROES.POHATU_STONE:
				return GameEnums.ELEMENTS.STONE;

            case GameEnums.HEROES.EKIMU_BLACKSMITH:
                return GameEnums.ELEMENTS.BLACKSMITH;
				
			default:
				return GameEnums.ELEMENTS.FIRE;
		}
	}
	
	/// <summary>
	/// The blacksmith and any unlisted hero fall to "Fire".
	/// </summary>
	public string GetHeroElementFolderName(GameEnums.HEROES aHero)
	{
        switch (aHero)
        {
			case GameEnums.HEROES.TAHU_FIRE:
			case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
				return "Fire";
			
			case GameEnums.HEROES.GALI_WATER:
				return "Water";
				
			case GameEnums.HEROES.ONUA_EARTH:
			case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
				return "Earth";

			case GameEnums.HEROES.LEWA_JUNGLE:
				return "Jungle";

			case GameEnums.HEROES.KOPAKA_ICE:
			case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
				return "Ice";

			case GameEnums.HEROES.POHATU_STONE:
				return "Stone";
				
			default:
				return "Fire";
		}
	}
	
	/// <summary>
	/// RUINED_CITY, BLACKSMITH and any other unlisted element fall to "Fire".
	/// </summary>
	public string GetHeroElementFolderName(GameEnums.ELEMENTS aElement)
	{
		switch (aElement)
        {
			case GameEnums.ELEMENTS.FIRE:
				return "Fire";
			
			case GameEnums.ELEMENTS.WATER:
				return "Water";
				
			case GameEnums.ELEMENTS.EARTH:
				return "Earth";

			case GameEnums.ELEMENTS.JUNGLE:
				return "Jungle";

			case GameEnums.ELEMENTS.ICE:
				return "Ice";

			case GameEnums.ELEMENTS.STONE:
				return "Stone";
				
			default:
				return "Fire";
		}
	}
	
	/// <summary>
	/// The descriptors are rebuilt and the profile is saved at once.
	/// </summary>
	public void SetCurrentHero(GameEnums.HEROES aHero)
    {
        m_CurrentHero = aHero;
        SetCurrentHeroRData();
        SaveAll();
    }

	/// <summary>
	/// Sets the hero's and the protector's descriptors from m_CurrentHero.
	/// </summary>
	private void SetCurrentHeroRData()
	{
		string lHeroName;
		string lProtectorName = "Protector_";
		
		switch (m_CurrentHero)
        {
			case GameEnums.HEROES.TAHU_FIRE:
				lHeroName = "Tahu";
				lProtectorName += "Fire";
				break;

            case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
                lHeroName = "Tahu_Exclusive";
				lProtectorName += "Fire";
				break;

			case GameEnums.HEROES.GALI_WATER:
				lHeroName = "Gali";
				lProtectorName += "Water";
				break;

			case GameEnums.HEROES.ONUA_EARTH:
				lHeroName = "Onua";
				lProtectorName += "Earth";
				break;

            case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
                lHeroName = "Onua_Exclusive";
				lProtectorName += "Earth";
				break;

			case GameEnums.HEROES.LEWA_JUNGLE:
				lHeroName = "Lewa";
				lProtectorName += "Jungle";
				break;

			case GameEnums.HEROES.KOPAKA_ICE:
				lHeroName = "Kopaka";
				lProtectorName += "Ice";
				break;

            case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
                lHeroName = "Kopaka_Exclusive";
				lProtectorName += "Ice";
				break;

			case GameEnums.HEROES.POHATU_STONE:
				lHeroName = "Pohatu";
				lProtectorName += "Stone";
				break;

            case GameEnums.HEROES.EKIMU_BLACKSMITH:
                lHeroName = "Ekimu";
                // The blacksmith uses the fire protector.
                lProtectorName += "Fire";
                break;
				
			default:
				lHeroName = "Tahu";
				lProtectorName += "Fire";
				break;
		}
		
		// Set on the hero's choice, and when a profile loads or is reset.
		mCurrentHeroRData = new RData("Prefabs/Toas", lHeroName, typeof(GameObject));
		mCurrentProtectorRData = new RData("Prefabs", lProtectorName, typeof(GameObject));
	}
	
	public GameEnums.HEROES GetCurrentHero()
    {
        return m_CurrentHero;
    }
	
	public RData GetCurrentHeroRData()
	{
		return mCurrentHeroRData;
	}
	
	public RData GetCurrentProtectorRData()
	{
		return mCurrentProtectorRData;
	}

    /// <summary>
    /// Map ids are 1-based, so map 1 reads column 0; the row is the current map element cast to
    /// int.
    /// </summary>
    public SaveHighScoreData GetHighScoreData()
    {
        return m_HighScoreData[(int)m_CurrentMapElement, m_CurrentMapId - 1];
    }

    public SaveHighScoreData GetHighScoreData(GameEnums.ELEMENTS aElement, int aLevelId)
    {
        return m_HighScoreData[(int)aElement, aLevelId - 1];
    }

    /// <summary>
    /// Copies the two fields into the stored slot instead of keeping aData itself, then saves.
    /// </summary>
    public void SetHighScoreData(GameEnums.ELEMENTS aElement, int aLevelId, SaveHighScoreData aData)
    {
        m_HighScoreData[(int)aElement, aLevelId - 1].mBestCombo = aData.mBestCombo;
        m_HighScoreData[(int)aElement, aLevelId - 1].mBestScore = aData.mBestScore;
        SaveAll();
    }
    
    public void SetHighScoreData(SaveHighScoreData aData)
    {
        m_HighScoreData[(int)m_CurrentMapElement, m_CurrentMapId -1].mBestCombo = aData.mBestCombo;
        m_HighScoreData[(int)m_CurrentMapElement, m_CurrentMapId -1].mBestScore = aData.mBestScore;
        SaveAll();
    }
	
	/// <summary>
	/// Level 1 of the current map element gates this; a RUINED_CITY map and the blacksmith always
	/// pass.
	/// </summary>
	public bool IsProtectorUnlocked()
    {
        return IsLevelUnlocked(m_CurrentMapElement, 1) || m_CurrentMapElement == GameEnums.ELEMENTS.RUINED_CITY ||
            m_CurrentHero == GameEnums.HEROES.EKIMU_BLACKSMITH;
    }
	
	/// <summary>
	/// Same pattern, using level 2.
	/// </summary>
	public bool IsSM2Unlocked()
    {
        return IsLevelUnlocked(m_CurrentMapElement, 2) || m_CurrentMapElement == GameEnums.ELEMENTS.RUINED_CITY || 
            m_CurrentHero == GameEnums.HEROES.EKIMU_BLACKSMITH;
    }
	
	/// <summary>
	/// The blacksmith never gets it; otherwise it needs level 3 of the current map element, or a
	/// RUINED_CITY map.
	/// </summary>
	public bool IsGolenMaskUnlocked()
    {
        if (m_CurrentHero == GameEnums.HEROES.EKIMU_BLACKSMITH)
            return false;
        return IsLevelUnlocked(m_CurrentMapElement, 3) || m_CurrentMapElement == GameEnums.ELEMENTS.RUINED_CITY;
    }
	
	/// <summary>
	/// Writes into the current hero's element row; equipping a piece of element 3 in slot 1 stores
	/// 3 at [heroElement, 1]. Saves at once.
	/// </summary>
	public void EquipPart(GameEnums.CUSTOMIZATION_PART aPart, GameEnums.ELEMENTS aElement)
	{
		m_CustomizationParts[(int)GetHeroElement(m_CurrentHero), (int)aPart] = (int)aElement;
        SaveAll();
	}
	
	/// <summary>
	/// Returns the element index stored by EquipPart or ResetAll.
	/// </summary>
	public int GetEquippedPart(GameEnums.ELEMENTS aHeroElement, GameEnums.CUSTOMIZATION_PART aPart)
	{
        return m_CustomizationParts[(int)aHeroElement, (int)aPart];
	}
	
	/// <summary>
	/// Converts the triple into a flat index and defers to UnlockPart(int).
	/// </summary>
	public void UnlockPart(GameEnums.ELEMENTS aHeroElement, GameEnums.CUSTOMIZATION_PART aPart, GameEnums.ELEMENTS aPartElement)
	{   
        UnlockPart(GetUnlockedCustoIndex((int)aHeroElement, (int)aPart, (int)aPartElement));
	}

    /// <summary>
    /// Returns true as soon as any unlocked but unseen piece exists in the hero's slots.
    /// </summary>
    public bool HasUnseenPartsForHero(GameEnums.HEROES aHero)
    {   
        int       aHeroElem = (int)GetHeroElement(aHero);
        
        for (int j = 0; j < 9; j ++)
        {
            if( j == 4 )
                continue; // Ignore the WEAPON_HAND

            for (int k = 0; k < ELEMENT_COUNT; k ++)
            {
                int aAA   = GetUnlockedCustoIndex( aHeroElem, j, k ) ;

                if (m_CustomizationPartsUnlocked[aAA].mIsUnlocked && !m_CustomizationPartsUnlocked[aAA].mPartSeen)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same check, limited to one slot.
    /// </summary>
    public bool HasUnseenPartsForHeroSlot(GameEnums.HEROES aHero, GameEnums.CUSTOMIZATION_PART aPart)
    {
        int aHeroElem = (int)GetHeroElement(aHero);
        int aPartId = (int)aPart;

        for (int k = 0; k < ELEMENT_COUNT; k++)
        {
            int aAA = GetUnlockedCustoIndex(aHeroElem, aPartId, k);

            if (m_CustomizationPartsUnlocked[aAA].mIsUnlocked && !m_CustomizationPartsUnlocked[aAA].mPartSeen)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks every unlocked piece in the slot as seen. It saves whenever at least one unlocked
    /// piece exists, even if all were already seen.
    /// </summary>
    public void FlagPartsSeenForHeroSlot(GameEnums.HEROES aHero, GameEnums.CUSTOMIZATION_PART aPart)
    {
        bool    aHasChanged = false;
        int     aHeroElem   = (int)GetHeroElement(aHero);
        int     aPartId     = (int)aPart;

        for (int k = 0; k < ELEMENT_COUNT; k++)
        {
            int aAA = GetUnlockedCustoIndex(aHeroElem, aPartId, k);

            if (m_CustomizationPartsUnlocked[aAA].mIsUnlocked)
            {
                m_CustomizationPartsUnlocked[aAA].mPartSeen = true;
                aHasChanged = true;
            }
        }
        if (aHasChanged)
            SaveAll();
    }
	
    /// <summary>
    /// Only an unlockable entry becomes unlocked, and it is flagged unseen so the unseen-part
    /// checks report it; the profile is saved in both cases.
    /// </summary>
    public void UnlockPart(int aIdx)
    {
        if(m_CustomizationPartsUnlocked[aIdx].mIsUnlockable)
		{      
			m_CustomizationPartsUnlocked[aIdx].mIsUnlocked = true;
			m_CustomizationPartsUnlocked[aIdx].mPartSeen   = false;   
		}

        SaveAll();
    }
	
    /// <summary>
    /// i is the hero element, j the part slot and k the part element, so index = i + 7j + 63k; for
    /// example, (2, 4, 2) gives 2 + 28 + 126 = 156.
    /// </summary>
    private int GetUnlockedCustoIndex(int i, int j, int k)
    {
        int aIdx = (i)+ ((j)*ELEMENT_COUNT) + ((k) * ELEMENT_COUNT * 9);
        return aIdx;
    }

    /// <summary>
    /// Inverse of GetUnlockedCustoIndex: 156 / 63 gives k = 2, the remainder 30 / 7 gives j = 4,
    /// and 30 - 28 leaves i = 2.
    /// </summary>
    private void GetIJKFromCustoIndex(int aIdx, out int i, out int j, out int k)
    {
        k = aIdx / (ELEMENT_COUNT * 9);
        j = ( aIdx - (k * ELEMENT_COUNT * 9) ) / ELEMENT_COUNT;
        i = aIdx - (k * ELEMENT_COUNT * 9) - (j * ELEMENT_COUNT);
    }


    /// <summary>
    /// Saves at once.
    /// </summary>
    public void SetTutorialPartDone(GameEnums.TUTORIAL aTutorialPart)
    {
        m_TutorialSeen[(int)aTutorialPart] = true;
        SaveAll();
    }

    public bool IsTutorialPartDone(GameEnums.TUTORIAL aTutorialPart)
    {
        return m_TutorialSeen[(int)aTutorialPart];
    }

    /// <summary>
    /// Same as IsEndlessDailyPossible, but without the requirement that loot remains.
    /// </summary>
    public bool CanPlayEndless()
    {
        return AllZoneAreDone() && IsBossBeatenWithAllHeroes();
    }

    public bool IsAllBossTokenSeen(GameEnums.HEROES aHero)
    {
        return GetBossKillInfo(aHero).HasSeenEveryoneToken();
    }

    public bool IsBossBeaten(GameEnums.Boss aBoss, GameEnums.HEROES aHero)
    {
        return GetBossKillInfo(aHero).HasKill(aBoss);
    }

    /// <summary>
    /// Scans all ELEMENT_COUNT hero entries.
    /// </summary>
    public bool IsBossBeatenByAnyHero(GameEnums.Boss aBoss)
    {
        for (int i = 0; i < ELEMENT_COUNT; i ++)
        {
            if (m_BossKillHeroInfo[i].HasKill(aBoss))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks every entry, the blacksmith's included, with no early exit.
    /// </summary>
    public bool IsBossBeatenWithAllHeroes(GameEnums.Boss aBoss)
    {
        bool lAllTrue = true;
        for (int i = 0; i < ELEMENT_COUNT; i++)
        {
            lAllTrue &= m_BossKillHeroInfo[i].HasKill(aBoss);
        }

        return lAllTrue;
    }

    /// <summary>
    /// Only the LordSpider kill of the six elemental heroes counts; other bosses and the blacksmith
    /// are ignored.
    /// </summary>
    public bool IsBossBeatenWithAllHeroes()
    {
        BossKillHeroInfo lHeroInfo1 = PlayerProfileManager.Instance.GetBossKillInfo(GameEnums.HEROES.GALI_WATER);
        BossKillHeroInfo lHeroInfo3 = PlayerProfileManager.Instance.GetBossKillInfo(GameEnums.HEROES.KOPAKA_ICE);
        BossKillHeroInfo lHeroInfo4 = PlayerProfileManager.Instance.GetBossKillInfo(GameEnums.HEROES.LEWA_JUNGLE);
        BossKillHeroInfo lHeroInfo0 = PlayerProfileManager.Instance.GetBossKillInfo(GameEnums.HEROES.ONUA_EARTH);
        BossKillHeroInfo lHeroInfo5 = PlayerProfileManager.Instance.GetBossKillInfo(GameEnums.HEROES.POHATU_STONE);
        BossKillHeroInfo lHeroInfo2 = PlayerProfileManager.Instance.GetBossKillInfo(GameEnums.HEROES.TAHU_FIRE);

        return  (lHeroInfo1.mHasKilledLordSpider &&
                lHeroInfo3.mHasKilledLordSpider &&
                lHeroInfo4.mHasKilledLordSpider &&
                lHeroInfo0.mHasKilledLordSpider &&
                lHeroInfo5.mHasKilledLordSpider &&
                lHeroInfo2.mHasKilledLordSpider);
    }

    /// <summary>
    /// True only when every hero entry reports HasKillEveryone.
    /// </summary>
    public bool IsAllBossBeatenByAllHeroes()
    {
        bool lAllTrue = true;
        foreach (BossKillHeroInfo lHeroInfo in m_BossKillHeroInfo)
        {
            lAllTrue &= lHeroInfo.HasKillEveryone();
        }

        return lAllTrue;
    }

    public bool AllZoneAreDone()
    {
        // Each flag is true when that element's highest level is unlocked; RUINED_CITY is not
        // required.
        bool bEarthLevel4Locked     = this.IsLevelUnlocked(GameEnums.ELEMENTS.EARTH, GameEnums.GetHighestMapLevel(GameEnums.ELEMENTS.EARTH));
        bool bFireLevel4Locked      = this.IsLevelUnlocked(GameEnums.ELEMENTS.FIRE, GameEnums.GetHighestMapLevel(GameEnums.ELEMENTS.FIRE));
        bool bIceLevel4Locked       = this.IsLevelUnlocked(GameEnums.ELEMENTS.ICE, GameEnums.GetHighestMapLevel(GameEnums.ELEMENTS.ICE));
        bool bJungleLevel4Locked    = this.IsLevelUnlocked(GameEnums.ELEMENTS.JUNGLE, GameEnums.GetHighestMapLevel(GameEnums.ELEMENTS.JUNGLE));
        bool bStoneLevel4Locked     = this.IsLevelUnlocked(GameEnums.ELEMENTS.STONE, GameEnums.GetHighestMapLevel(GameEnums.ELEMENTS.STONE));
        bool bWaterLevel4Locked     = this.IsLevelUnlocked(GameEnums.ELEMENTS.WATER, GameEnums.GetHighestMapLevel(GameEnums.ELEMENTS.WATER));
       
        return bEarthLevel4Locked && bFireLevel4Locked && bIceLevel4Locked && bJungleLevel4Locked && bStoneLevel4Locked && bWaterLevel4Locked;
    }

    /// <summary>
    /// Level ids are 1-based; an id past the element's highest level returns false instead of
    /// indexing the array.
    /// </summary>
    public bool ShouldGiveLoot(GameEnums.ELEMENTS aElement, int aLevelId)
    {
        bool shouldGiveLoot = false;
        if (aLevelId - 1 < GameEnums.GetHighestMapLevel(aElement))
        {
            shouldGiveLoot = m_ShouldGiveLootOnThisLevel[(int)aElement, aLevelId - 1];
        }
        return shouldGiveLoot;
    }

    /// <summary>
    /// Clears the flag and saves only for ids within range; other ids do nothing.
    /// </summary>
    public void SetGaveLoot(GameEnums.ELEMENTS aElement, int aLevelId)
    {
        if (aLevelId - 1 < GameEnums.GetHighestMapLevel(aElement))
        {
            m_ShouldGiveLootOnThisLevel[(int)aElement, aLevelId - 1] = false;
            SaveAll();
        }
    }

    /// <summary>
    /// Draws a uniform random position in the locked list and removes that entry so it cannot be
    /// drawn again. It then unlocks the part, which saves, and returns the matching part; once the
    /// list is empty it returns null.
    /// </summary>
    public CustomizationPart GetRandomLoot()
    {
        if (m_CustomizationPartsLocked.Count > 0)
        {
            int aRandomIndex                = UnityEngine.Random.Range(0, m_CustomizationPartsLocked.Count);
            int aNewlyUnlockedIndex         = m_CustomizationPartsLocked[aRandomIndex];

            m_CustomizationPartsLocked.RemoveAt(aRandomIndex);

            UnlockPart(aNewlyUnlockedIndex);

            return GetCustomizationPart(aNewlyUnlockedIndex);
        }
        return null;
    }

    /// <summary>
    /// RUINED_CITY and any unlisted element lead to the region map.
    /// </summary>
    public RData GetMapScreenFromElement(GameEnums.ELEMENTS aElement)
    {
        switch (aElement)
        {
            case GameEnums.ELEMENTS.EARTH:
                return GameEnums.SCREEN.MAP_EARTH.ToRData();

            case GameEnums.ELEMENTS.FIRE:
                return GameEnums.SCREEN.MAP_FIRE.ToRData();

            case GameEnums.ELEMENTS.ICE:
                return GameEnums.SCREEN.MAP_ICE.ToRData();

            case GameEnums.ELEMENTS.JUNGLE:
                return GameEnums.SCREEN.MAP_JUNGLE.ToRData();

            case GameEnums.ELEMENTS.RUINED_CITY:
                return GameEnums.SCREEN.MAP_REGION.ToRData();

            case GameEnums.ELEMENTS.STONE:
                return GameEnums.SCREEN.MAP_STONE.ToRData();

            case GameEnums.ELEMENTS.WATER:
                return GameEnums.SCREEN.MAP_WATER.ToRData();

            default:
                return GameEnums.SCREEN.MAP_REGION.ToRData();
        }
    }

    /// <summary>
    /// Updates memory only; the caller has to save.
    /// </summary>
    public void TagBossKilled(GameEnums.Boss aBoss, GameEnums.HEROES aHero)
    {
        int aHeroindex = (int)GetHeroElement(aHero);
        m_BossKillHeroInfo[aHeroindex].SetKill(aBoss);
    }

    /// <summary>
    /// The first kill also marks the token unseen and saves; repeat kills change nothing and do not
    /// save.
    /// </summary>
    public void TagLordSpiderKill(GameEnums.HEROES aHero)
    {
        int     aHeroIndex = (int)GetHeroElement(aHero);
        if (!m_BossKillHeroInfo[aHeroIndex].mHasKilledLordSpider)
        {
            m_BossKillHeroInfo[aHeroIndex].mHasKilledLordSpider = true;
            m_BossKillHeroInfo[aHeroIndex].mHasSeenLordSpiderToken = false;
            SaveAll();
        }
    }
    
    public BossKillHeroInfo GetBossKillInfo(GameEnums.HEROES aHero)
    {
        int aHeroIndex = (int)GetHeroElement(aHero);
        return m_BossKillHeroInfo[aHeroIndex];
    }

    /// <summary>
    /// Saves only when the flag was not set yet.
    /// </summary>
    public void TagLordSpiderTokenSeen(GameEnums.HEROES aHero)
    {
        int     aHeroIndex  = (int)GetHeroElement(aHero);
        if (!m_BossKillHeroInfo[aHeroIndex].mHasSeenLordSpiderToken)
        {
            m_BossKillHeroInfo[aHeroIndex].mHasSeenLordSpiderToken = true;
            SaveAll();
        }
    }

    /// <summary>
    /// Same pattern, applied to every boss token at once.
    /// </summary>
    public void TagAllBossTokenSeen(GameEnums.HEROES aHero)
    {
        int aHeroIndex = (int)GetHeroElement(aHero);
        if (!m_BossKillHeroInfo[aHeroIndex].HasSeenEveryoneToken())
        {
            m_BossKillHeroInfo[aHeroIndex].SetEveryoneTokenAsSeen();
            SaveAll();
        }
    }

    /// <summary>
    /// A hero whose final level is done goes back to the region map, otherwise to the current
    /// element's map; both paths load the "HeroSelector" level with that screen requested.
    /// </summary>
    public void LoadBackProperMap()
    {
        if (IsMyLevel4Complete())
        {
            ApplicationManager.Instance.m_UIToShowInHeroSelector = GameEnums.SCREEN.MAP_REGION.ToRData();
            BelmeZa.ScreenManager.Instance.ChangeLevel("HeroSelector");
        }
        else
        {
            ApplicationManager.Instance.m_UIToShowInHeroSelector = PlayerProfileManager.Instance.GetMapScreenFromElement(PlayerProfileManager.Instance.m_CurrentMapElement);
            BelmeZa.ScreenManager.Instance.ChangeLevel("HeroSelector");
        }
    }

    public bool IsCurrentHeroSpecialEdition()
    {
        return (m_CurrentHero == GameEnums.HEROES.KOPAKA_ICE_SPECIAL || m_CurrentHero == GameEnums.HEROES.ONUA_EARTH_SPECIAL || m_CurrentHero == GameEnums.HEROES.TAHU_FIRE_SPECIAL);
    }

    /// <summary>
    /// True as soon as any one hero entry has beaten every boss.
    /// </summary>
    public bool IsEkimuUnlocked()
    {
        foreach (BossKillHeroInfo lHeroInfo in m_BossKillHeroInfo)
        {
            if (lHeroInfo.HasKillEveryone())
                return true;
        }
        return false;
    }
}
