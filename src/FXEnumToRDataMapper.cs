using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The effect of one hero: its prefab and how many copies to create ahead of use.
/// </summary>
[System.Serializable]
public class HeroFXData
{
	public RData m_RData;
	public FXManager.EHeroFX m_HeroFX;
	public int m_PreloadCount;
}

/// <summary>
/// Maps each spider effect and each hero effect to its prefab. Special editions use the lists of their
/// base hero.
/// </summary>
public class FXEnumToRDataMapper : ScriptableObject
{
	public List<SpiderFXData> m_SpiderFXData;
	public List<HeroFXData> m_FireFXData;
	public List<HeroFXData> m_IceFXData;
	public List<HeroFXData> m_EarthFXData;
	public List<HeroFXData> m_WaterFXData;
	public List<HeroFXData> m_StoneFXData;
	public List<HeroFXData> m_JungleFXData;
	public List<HeroFXData> m_BlacksmithFXData;

	public RData GetSpiderFXRData(FXManager.ESpiderFX aSpiderFX)
	{
		SpiderFXData lData = m_SpiderFXData.Find(a => a.m_SpiderFX == aSpiderFX);
		return lData == null ? null : lData.m_RData;
	}

	public RData GetHeroFXRData(FXManager.EHeroFX aHeroFX, GameEnums.HEROES aHero)
	{
		HeroFXData lData = GetHeroFXList(aHero).Find(a => a.m_HeroFX == aHeroFX);
		return lData == null ? null : lData.m_RData;
	}

	private List<HeroFXData> GetHeroFXList(GameEnums.HEROES aHero)
	{
		switch (aHero)
		{
			case GameEnums.HEROES.KOPAKA_ICE:
			case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
				return m_IceFXData;
			case GameEnums.HEROES.ONUA_EARTH:
			case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
				return m_EarthFXData;
			case GameEnums.HEROES.GALI_WATER:
				return m_WaterFXData;
			case GameEnums.HEROES.POHATU_STONE:
				return m_StoneFXData;
			case GameEnums.HEROES.LEWA_JUNGLE:
				return m_JungleFXData;
			case GameEnums.HEROES.EKIMU_BLACKSMITH:
				return m_BlacksmithFXData;
			default:
				return m_FireFXData;
		}
	}
}
