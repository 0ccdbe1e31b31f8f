/*
 * Plays particle effects by taking objects from PoolManager and placing them in the world. An
 * FXEnumToRDataMapper, read from m_FXEnumToRDataMapRef in Start, turns a spider effect, or a hero
 * effect plus a hero type, into an RData whose name is the pool key. PlayFXByRData then positions
 * the pooled object through its PlayingFX component. After the given duration, that component
 * hands the object back to the pool.
 */
using UnityEngine;
using BelmeZa;

[AllalorManager]
public class FXManager : MonoSingleton<FXManager>
{
    public RData m_FXEnumToRDataMapRef;

    private FXEnumToRDataMapper mFXEnumToRDataMap;
    private PoolManager mPoolManagerInstance;
    
    public enum ESpiderFX
    {
        DEATH,
        STUN,
        ATTACK_CHARGE,
        ATTACK_HIT,
        TARGETED_BEAM,
        BOSS_TELEGRAPH,
        BOSS_AOE_KNOCKBACK,
        SHIELD_IN,
        SHIELD_BREAK,
        SHIELD_OUT,
        BOSS_DIVEBOMB_IMPACT,
        PROTECTOR_FX,
        PROTECTOR_TOA_FX,
        BOMB_CHARGEUP,
        BOSS_BASHER_SMASH,
        BOSS_BASHER_SUMMON,
        BOSS_GRINDER_LEAP,
        BOSS_GRINDER_SUMMON,
        BOSS_SCORPIO_SNAP,
        BOSS_SCORPIO_SUMMON,
        BOSS_SLICER_SUMMON,
        SKULLWARRIOR_BOW_CHARGE,
        SKULLWARRIOR_BOW_FIRE,
        SKULLWARRIOR_PROJECTILE_EXPLOSION
    };

    public enum EHeroFX
    {
        AOE_KNOCKBACK,
        STUN,
        NORMAL_WEAPON_TRAIL,
        CHARGE1_WEAPON_TRAIL,
        CHARGE2_WEAPON_TRAIL,
        NORMAL_MOVE_TRAIL,
        CHARGE1_MOVE_TRAIL,
        CHARGE2_MOVE_TRAIL,
        NORMAL_HIT,
        CHARGE1_HIT,
        CHARGE2_HIT,
        SPECIAL_AOE,
        SPECIAL_TRAIL,
        INTRO,
        OUTRO,
        SPECIAL_EXTRA
    };
    
    private void Start()
    {
        // The as cast yields null if the referenced asset is not a mapper. The Play methods and
        // GetHeroFXData need this step to have run first.
        mFXEnumToRDataMap = m_FXEnumToRDataMapRef.target as FXEnumToRDataMapper;
    }

    protected override void Init()
    {
        // Do nothing because of DoNotDestroyOnLoad
    }

    public void Initialize()
    {
    }

    public void AddToPool(GameObject aGO)
    {
        PoolManager.Instance.PoolObject(aGO);
    }

    public GameObject GetFromPool(RData aRData, bool a_Activate)
    {
        if (aRData == null)
        {
            return null;
        }

        // Both overloads key the pool by the RData name; this overload also forwards the activate
        // flag.
        var _res = PoolManager.Instance.GetObjectForType(aRData.name, a_Activate, false);

        return _res;
    }

    /// <summary>
    /// Get Fx from pool.
    /// </summary>
    public GameObject GetFromPool(RData aRData)
    {
        if (aRData == null)
        {
            return null;
        }

        var _res = PoolManager.Instance.GetObjectForType(aRData.name, false);

        return _res;
    }

    public PlayingFX PlaySpiderFX(ESpiderFX aSpiderFX, Vector3 aPos, Vector3 aOrientation, float aDuration = 1f, bool aIsMandatory = false)
    {
        RData rdata = mFXEnumToRDataMap.GetSpiderFXRData(aSpiderFX);
        return PlayFXByRData(rdata, aPos, aOrientation, aDuration, aIsMandatory);
    }

    public RData GetHeroFXData(EHeroFX aHeroFX, GameEnums.HEROES aHeroType)
    {
        return mFXEnumToRDataMap.GetHeroFXRData(aHeroFX, aHeroType);
    }

    public PlayingFX PlayHeroFX(EHeroFX aHeroFX, GameEnums.HEROES aHeroType, Vector3 aPos, Vector3 aOrientation, float aDuration = 1f, bool aIsMandatory = false)
    {
        RData rdata = mFXEnumToRDataMap.GetHeroFXRData(aHeroFX, aHeroType);
        return PlayFXByRData(rdata, aPos, aOrientation, aDuration, aIsMandatory);
    }

    /// <summary>
    /// aIsMandatory is not used. A reused pooled object keeps its one PlayingFX.
    /// </summary>
    public PlayingFX PlayFXByRData(RData aRData, Vector3 aPos, Vector3 aOrientation, float aDuration, bool aIsMandatory)
    {
        GameObject fx = GetFromPool(aRData);

        if (fx != null)
        {
            PlayingFX playingFx = fx.GetComponent<PlayingFX>();
            if (playingFx == null)
            {
                playingFx = fx.AddComponent<PlayingFX>();
            }
            playingFx.Play(aPos, aOrientation, aDuration);

            return playingFx;
        }

        return null;
    }
}

public class PlayingFX : MonoBehaviour
{
    /// <summary>
    /// Places the effect at aPos facing along aOrientation with world up, then activates it. A
    /// duration of zero or less starts no timer, so the object stays out of the pool until some
    /// other code pools it.
    /// </summary>
    public void Play(Vector3 aPos, Vector3 aOrientation, float aDuration)
    {
        transform.position = aPos;
        transform.LookAt(aPos + aOrientation, Vector3.up);

        gameObject.SetActive(true);

        if (aDuration > 0.0f)
        {
            // Started by name so that KillCoroutine can stop it with the string overload of
            // StopCoroutine, which only finds coroutines started this way.
            StartCoroutine("AutoKillAfterTime", aDuration);
        }
    }

    public void KillCoroutine()
    {
        StopCoroutine("AutoKillAfterTime");
    }

    System.Collections.IEnumerator AutoKillAfterTime(float aDuration)
    {
        yield return new WaitForSeconds(aDuration);

        // Pooling goes through FXManager; once KillCoroutine has stopped the timer, this class
        // does not pool the object.
        MonoSingleton<FXManager>.Instance.AddToPool(gameObject);
    }
}
