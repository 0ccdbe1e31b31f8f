/*
 * Fills the object pool before a level with four kinds of entries. These are the shared spider
 * effects with a positive preload count, the effect list chosen for the current hero, the
 * configured object list, and one copy each of the current hero and protector. Each pool request
 * raises a total, each load callback raises a done count, and PreLoad yields frame by frame until
 * the two match. UnLoad runs the base unload first, then removes only the configured objects from
 * the pool.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class PreloadGeneric : PreloaderData
{
    public List<PreloadObject> m_ObjectToPool = null;
    public RData m_FXEnumToRDataMapRef;

    private FXEnumToRDataMapper mFXEnumToRDataMap;

    int nbObjLoaded = 0;
    int mTotalObjToLoad = 0;

    public override System.Collections.IEnumerator PreLoad()
    {
        // One shared callback counts every finished load; its string argument is ignored.
        System.Action<string> onLoadFinished = delegate(string a)
            {
                ++nbObjLoaded;
            };

        // The referenced asset must be an FXEnumToRDataMapper; if it isn't, the as-cast gives
        // null.
        mFXEnumToRDataMap = m_FXEnumToRDataMapRef.target as FXEnumToRDataMapper;

        foreach (SpiderFXData item in mFXEnumToRDataMap.m_SpiderFXData)
        {
            // Entries with a count of zero or less are neither pooled nor counted.
            if (item.m_PreloadCount > 0)
            {
                PoolManager.Instance.AddPrefabToPool(item.m_RData, onLoadFinished, item.m_PreloadCount);
                ++mTotalObjToLoad;
            }
        }

        List<HeroFXData> targetedList;

        GameEnums.HEROES currentHero = PlayerProfileManager.Instance.GetCurrentHero();

        // Each special hero shares its base element's effect list.
        switch (currentHero)
        {
            case GameEnums.HEROES.TAHU_FIRE:
                targetedList = mFXEnumToRDataMap.m_FireFXData;
                break;

            case GameEnums.HEROES.GALI_WATER:
                targetedList = mFXEnumToRDataMap.m_WaterFXData;
                break;

            case GameEnums.HEROES.KOPAKA_ICE:
                targetedList = mFXEnumToRDataMap.m_IceFXData;
                break;

            case GameEnums.HEROES.LEWA_JUNGLE:
                targetedList = mFXEnumToRDataMap.m_JungleFXData;
                break;

            case GameEnums.HEROES.POHATU_STONE:
                targetedList = mFXEnumToRDataMap.m_StoneFXData;
                break;

            case GameEnums.HEROES.ONUA_EARTH:
                targetedList = mFXEnumToRDataMap.m_EarthFXData;
                break;

            case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
                targetedList = mFXEnumToRDataMap.m_FireFXData;
                break;

            case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
                targetedList = mFXEnumToRDataMap.m_IceFXData;
                break;

            case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
                targetedList = mFXEnumToRDataMap.m_EarthFXData;
                break;

            case GameEnums.HEROES.EKIMU_BLACKSMITH:
                targetedList = mFXEnumToRDataMap.m_BlacksmithFXData;
                break;

            // Heroes not listed fall back to the earth list and log a warning.
            default:
                targetedList = mFXEnumToRDataMap.m_EarthFXData;
                Debug.LogWarning("HERO ELEMENT ENUM NOT HANDLED");
                break;
        }

        foreach (HeroFXData item in targetedList)
        {
            if (item.m_PreloadCount > 0)
            {
                PoolManager.Instance.AddPrefabToPool(item.m_RData, onLoadFinished, item.m_PreloadCount);
                ++mTotalObjToLoad;
            }
        }

        // Every configured object is counted as one request, whatever its amount.
        for (int i = 0; i < m_ObjectToPool.Count; ++i)
        {
            PoolManager.Instance.AddPrefabToPool(m_ObjectToPool[i].m_ObjToPreload, onLoadFinished, m_ObjectToPool[i].m_Amount);
            ++mTotalObjToLoad;
        }

        PoolManager.Instance.AddPrefabToPool(PlayerProfileManager.Instance.GetCurrentHeroRData(), onLoadFinished, 1);
        ++mTotalObjToLoad;
		PoolManager.Instance.AddPrefabToPool(PlayerProfileManager.Instance.GetCurrentProtectorRData(), onLoadFinished, 1);
	   ++mTotalObjToLoad;
		
        // Both counters are fields and are not reset here. Each request and each callback adds
        // one, so the totals still meet on a later run.
        while (mTotalObjToLoad != nbObjLoaded)
        {
            yield return null;
        }
    }

    public override System.Collections.IEnumerator UnLoad()
    {
		// The base unload completes before the configured objects are removed from the pool.
		yield return StartCoroutineAdvanced(base.UnLoad());

        for (int i = 0; i < m_ObjectToPool.Count; ++i)
        {
            PoolManager.Instance.RemovePrefabFromPool(m_ObjectToPool[i].m_ObjToPreload.name, true);
        }
    }
}
