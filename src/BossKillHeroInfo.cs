/// <summary>
/// Holds flags for five bosses: for each one, whether it was killed and whether its token was seen.
/// HasSeenEveryoneToken and HasKillEveryone AND all five flags together, so they return false as
/// soon as any one flag is false. HasKill and SetKill map a GameEnums.Boss value to its kill flag.
/// </summary>
public class BossKillHeroInfo
{
    public bool mHasKilledLordSpider;
    public bool mHasSeenLordSpiderToken;
    public bool mHasKilledSkullSlicer;
    public bool mHasSeenSkullSlicerToken;
    public bool mHasKilledScorpio;
    public bool mHasSeenScorpioToken;
    public bool mHasKilledSkullBasher;
    public bool mHasSeenSkullBasherToken;
    public bool mHasKilledSkullGrinder;
    public bool mHasSeenSkullGrinderToken;

    public bool HasSeenEveryoneToken()
    {
        bool lRes = true;
        lRes &= mHasSeenLordSpiderToken;
        lRes &= mHasSeenSkullSlicerToken;
        lRes &= mHasSeenScorpioToken;
        lRes &= mHasSeenSkullBasherToken;
        lRes &= mHasSeenSkullGrinderToken;
        return lRes;
    }

    /// <summary>
    /// Marks all five tokens seen at once, so HasSeenEveryoneToken returns true right after.
    /// </summary>
    public void SetEveryoneTokenAsSeen()
    {
        mHasSeenLordSpiderToken = true;
        mHasSeenSkullSlicerToken = true;
        mHasSeenScorpioToken = true;
        mHasSeenSkullBasherToken = true;
        mHasSeenSkullGrinderToken = true;
    }

    public bool HasKillEveryone()
    {
        bool lRes = true;
        lRes &= mHasKilledLordSpider;
        lRes &= mHasKilledSkullSlicer;
        lRes &= mHasKilledScorpio;
        lRes &= mHasKilledSkullBasher;
        lRes &= mHasKilledSkullGrinder;
        return lRes;
    }

    /// <summary>
    /// Returns false for any Boss value without a case here. The SkullSpider and SkullScorpio
    /// values read the LordSpider and Scorpio fields.
    /// </summary>
    public bool HasKill(GameEnums.Boss aBoss)
    {
        switch (aBoss)
        {
            case GameEnums.Boss.SkullSpider:
                return mHasKilledLordSpider;
            case GameEnums.Boss.SkullSlicer:
                return mHasKilledSkullSlicer;
            case GameEnums.Boss.SkullScorpio:
                return mHasKilledScorpio;
            case GameEnums.Boss.SkullBasher:
                return mHasKilledSkullBasher;
            case GameEnums.Boss.SkullGrinder:
                return mHasKilledSkullGrinder;
        }
        return false;
    }

    /// <summary>
    /// Boss values without a case are ignored and leave every flag unchanged. Setting a flag that
    /// is already true has no further effect.
    /// </summary>
    public void SetKill(GameEnums.Boss aBoss)
    {
        switch (aBoss)
        {
            case GameEnums.Boss.SkullSpider:
                mHasKilledLordSpider = true;
                break;
            case GameEnums.Boss.SkullSlicer:
                mHasKilledSkullSlicer = true;
                break;
            case GameEnums.Boss.SkullScorpio:
                mHasKilledScorpio = true;
                break;
            case GameEnums.Boss.SkullBasher:
                mHasKilledSkullBasher = true;
                break;
            case GameEnums.Boss.SkullGrinder:
                mHasKilledSkullGrinder = true;
                break;
        }
    }
}
