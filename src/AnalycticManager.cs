/*
 * Keeps per-level play statistics in one persistent singleton. Gameplay code raises counters
 * through the Increment methods and stores values through the Set methods. ResetLevelCompleteData
 * zeroes everything for the next level. Level duration is the gap between two Time.time stamps
 * taken by SetLevelTimeStart and SetLevelTimeEnd. GatherStats pulls the final combo, score and
 * piece figures from PlayerProfileManager and the current player from EnemyManager. The private
 * formatters turn raw values into coarse strings: score buckets, region and hero labels, and a
 * minutes:seconds time rounded to ten-second steps.
 */
using BelmeZa;
using UnityEngine;

[AllalorManager]
public class AnalycticManager : MonoSingleton<AnalycticManager>
{
    private int mMaxCombo;
    private int mNbSignatureMoveLevel1Used;
    private int mNbSignatureMoveLevel2Used;
    private int mNbProtectorActivated;
    private int mNbGoldenMaskActivated;
    private int mNbTimeKO;
    /// <summary>
    /// Both stamps are Time.time values in seconds, and GetFormattedTimeTaken formats their
    /// difference.
    /// </summary>
    private float mTimeTakenStart;
    private float mTimeTakenEnd;
    private int mNbScreenshotTaken;
    private int mNbTotalPieceOwned;
    private int mNbEnemyDestroyed;
    private string mLevelEndCondition;
    private int mAverageCombo;
    private int mHighScore;
    private bool mIsFirstTime;

	protected override void Init()
	{
		// Do nothing because of DoNotDestroyOnLoad
    }

    public void SendLevelCompleteEvent(int aLevelId, GameEnums.HEROES aHeroSelected, GameEnums.ELEMENTS aRegionSelected)
    {
    }

    /// <summary>
    /// Collects end-of-level figures: the best combo from the profile, plus an average of the
    /// current player's combo list that uses integer division, so fractions are dropped (combos 3,
    /// 4 and 4 give 11 / 3 = 3). It also stamps the end time. EnemyManager.GetCurrentPlayer must
    /// return a player at this point, because its list is read directly.
    /// </summary>
    private void GatherStats()
    {
        mMaxCombo = MonoSingleton<PlayerProfileManager>.Instance.m_BestCombo;

        int averageCombo = 0;
        PlayerController currPlayer = EnemyManager.GetCurrentPlayer();

        if (currPlayer.GetAverageComboList().Count > 0)
        {
            currPlayer.GetAverageComboList().ForEach(x => { averageCombo += x; });
            averageCombo = averageCombo / currPlayer.GetAverageComboList().Count;
        }
        else
        {
            // With no recorded combos, the best combo stands in as the average.
            averageCombo = mMaxCombo;
        }

        MonoSingleton<AnalycticManager>.Instance.SetLevelTimeEnd();
        MonoSingleton<AnalycticManager>.Instance.SetAverageCombo(averageCombo);
        MonoSingleton<AnalycticManager>.Instance.SetHighScore(MonoSingleton<PlayerProfileManager>.Instance.m_HighScore);
        MonoSingleton<AnalycticManager>.Instance.SetNbCustomizationPieceOwned(MonoSingleton<PlayerProfileManager>.Instance.GetAmountOfUnlockedPiece());
    }

    /// <summary>
    /// Buckets the high score in steps of 50000. Negatives give Undefined, 0 to 49999 give
    /// &lt;50000, and higher scores round down: 123456 / 50000 = 2, times 50000 = 100000.
    /// </summary>
    private string GetScoreFormatted()
    {
        if (mHighScore < 0)
        {
            return "Undefined";
        }

        if (mHighScore >= 0 && mHighScore < 50000)
        {
            return "<50000";
        }
        else
        {
            return (((mHighScore / 50000) * 50000).ToString());
        }

    }


    public void SendLevelEndlessCompleteEvent(int aLevelId, GameEnums.HEROES aHeroSelected, GameEnums.ELEMENTS aRegionSelected)
    {
    }

    public void SendCustomizationEvent(int aNbNotOriginalPiece)
    {
    }

    /// <summary>
    /// Maps a region to its display label; any value not listed returns Undefined.
    /// </summary>
    private string GetRegionName(GameEnums.ELEMENTS aElementSelected)
    {
        switch (aElementSelected)
        {
            case GameEnums.ELEMENTS.EARTH:
                return "Earth";
            case GameEnums.ELEMENTS.FIRE:
                return "Fire";
            case GameEnums.ELEMENTS.ICE:
                return "Ice";
            case GameEnums.ELEMENTS.JUNGLE:
                return "Jungle";
            case GameEnums.ELEMENTS.RUINED_CITY:
                return "Ruined City";
            case GameEnums.ELEMENTS.STONE:
                return "Stone";
            case GameEnums.ELEMENTS.WATER:
                return "Water";
        }

        return "Undefined";
    }

    /// <summary>
    /// Same pattern for heroes: the special variants get an Exclusive suffix and unlisted heroes
    /// give Undefined.
    /// </summary>
    private string GetHeroName(GameEnums.HEROES aHeroSelected)
    {
        switch (aHeroSelected)
        {
            case GameEnums.HEROES.GALI_WATER:
                return "Gali";
            case GameEnums.HEROES.KOPAKA_ICE:
                return "Kopaka";
            case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
                return "Kopaka Exclusive";
            case GameEnums.HEROES.LEWA_JUNGLE:
                return "Lewa";
            case GameEnums.HEROES.ONUA_EARTH:
                return "Onua";
            case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
                return "Onua Exclusive";
            case GameEnums.HEROES.POHATU_STONE:
                return "Pohatu";
            case GameEnums.HEROES.TAHU_FIRE:
                return "Tahu";
            case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
                return "Tahu Exclusive";
            case GameEnums.HEROES.EKIMU_BLACKSMITH:
                return "Ekimu";
        }

        return "Undefined";
    }
    
    /// <summary>
    /// Formats the level duration as mm:ss, with seconds first rounded to the nearest second and
    /// then truncated to a multiple of ten. For 157.4 s: minutes = 2, 37.4 rounds to 37, and 37 /
    /// 10 * 10 = 30, giving 02:30. An end stamp earlier than the start stamp gives Undefined.
    /// </summary>
    private string GetFormattedTimeTaken()
    {
        float timeTaken = (mTimeTakenEnd - mTimeTakenStart);
        if (timeTaken < 0)
        {
            return "Undefined";
        }

        int minutes = (int)Mathf.Floor(timeTaken / 60);
        int seconds = ((Mathf.RoundToInt(timeTaken % 60)) / 10) * 10;
        string minectString = (minutes).ToString();
        string secondsString = (Mathf.RoundToInt(seconds)).ToString();

        if (minutes < 10)
        {
            minectString = "0" + (minutes).ToString();
        }

        // Seconds is always a multiple of ten here, so this padding only applies to 0 and yields
        // 00.
        if (seconds < 10)
        {
            secondsString = "0" + (Mathf.RoundToInt(seconds)).ToString();
        }

        return minectString + ":" + secondsString;
    }

    /// <summary>
    /// Must run between levels, because the Increment methods only ever add to the counters. The
    /// end condition becomes an empty string, not null.
    /// </summary>
    public void ResetLevelCompleteData()
    {
        mMaxCombo = 0;
        mNbSignatureMoveLevel1Used = 0;
        mNbSignatureMoveLevel2Used = 0;
        mNbProtectorActivated = 0;
        mNbGoldenMaskActivated = 0;
        mNbTimeKO = 0;
        mTimeTakenStart = 0.0f;
        mTimeTakenEnd = 0.0f;
        mNbScreenshotTaken = 0;
        mNbTotalPieceOwned = 0;
        mNbEnemyDestroyed = 0;
        mLevelEndCondition = string.Empty;
        mAverageCombo = 0;
        mHighScore = 0;
        mIsFirstTime = false;
    }

    public void IncrementNbEnemyDestroyed()
    {
        ++mNbEnemyDestroyed;
    }

    public void IncrementNbProtectorUsed()
    {
        ++mNbProtectorActivated;
    }

    public void IncrementNbSignatureMoveLevel1Used()
    {
        ++mNbSignatureMoveLevel1Used;
    }

    public void IncrementNbSignatureMoveLevel2Used()
    {
        ++mNbSignatureMoveLevel2Used;
    }

    public void IncrementNbGoldenMaskUsed()
    {
        ++mNbGoldenMaskActivated;
    }

    public void IncrementNbTimeKO()
    {
        ++mNbTimeKO;
    }

    public void IncrementNbScreenShotTaken()
    {
        ++mNbScreenshotTaken;
    }

    public void SetNbCustomizationPieceOwned(int aNbPieceOwned)
    {
        mNbTotalPieceOwned = aNbPieceOwned;
    }

    /// <summary>
    /// Time.time is scaled game time, so stretches with timeScale at zero do not add to the
    /// measured duration.
    /// </summary>
    public void SetLevelTimeStart()
    {
        mTimeTakenStart = Time.time;
    }

    public void SetLevelTimeEnd()
    {
        mTimeTakenEnd = Time.time;
    }

    public void LogPageView(string aPageName)
    {
    }

    public void SetLevelEndCondition(string aLevelEndCondition)
    {
        mLevelEndCondition = aLevelEndCondition;
    }

    public void SetAverageCombo(int aAverageCombo)
    {
        mAverageCombo = aAverageCombo;
    }

    public void SetHighScore(int aHighScore)
    {
        mHighScore = aHighScore;
    }

    public void SetIsFirstTime(bool aIsFirstTime)
    {
        mIsFirstTime = aIsFirstTime;
    }
}
