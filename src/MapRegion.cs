/*
 * Runs the element map-selection screen. On Start it deactivates the hero shown by the
 * hero-selector scene, then enables each element world button according to the current hero. It
 * also gates the customization button and its "Daily" marker, enables the ruined-city button by
 * boss availability, and lights a "Daily" marker per element group. Each click handler writes the
 * chosen element into PlayerProfileManager.m_CurrentMapElement, hides this screen through
 * LegoScreenManager and opens the matching map through ScreenManager.
 */
using BelmeZa;
using System.Collections.Generic;
using UnityEngine;

public class MapRegion : UIScreen
{
	public List<GameObject> m_CharacterImages;

	/// <summary>
	/// Indexed by element values 0 through 5 in HandleUnlockPieceIcon, so it needs at least six
	/// entries in that order, each with a child named "Daily".
	/// </summary>
	public List<GameObject> m_ElementButtonGroup;

	public UIButton m_IceButton;

	public UIButton m_FireButton;

	public UIButton m_EarthButton;

	public UIButton m_WaterButton;

	public UIButton m_StoneButton;

	public UIButton m_JungleButton;

	public UIButton m_RuinedCityButton;

	public UIButton m_CustomizationBtn;

	private void Start()
	{
		// Needs an object named "Script" carrying HeroSelectorLevel in the scene.
		ShowProperHero();
		m_IceButton.isEnabled = IsWorldAccessible(GameEnums.ELEMENTS.ICE);
		m_FireButton.isEnabled = IsWorldAccessible(GameEnums.ELEMENTS.FIRE);
		m_EarthButton.isEnabled = IsWorldAccessible(GameEnums.ELEMENTS.EARTH);
		m_WaterButton.isEnabled = IsWorldAccessible(GameEnums.ELEMENTS.WATER);
		m_StoneButton.isEnabled = IsWorldAccessible(GameEnums.ELEMENTS.STONE);
		m_JungleButton.isEnabled = IsWorldAccessible(GameEnums.ELEMENTS.JUNGLE);
		// Customization is off for a special-edition hero and for EKIMU_BLACKSMITH; while off, its
		// "Daily" marker is left as it was.
		m_CustomizationBtn.isEnabled = (!MonoSingleton<PlayerProfileManager>.Instance.IsCurrentHeroSpecialEdition() && MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero() != GameEnums.HEROES.EKIMU_BLACKSMITH);
		if (m_CustomizationBtn.isEnabled)
		{
			// transform.Find returns null when no child is named "Daily", and the .gameObject
			// access would then throw.
			if (MonoSingleton<PlayerProfileManager>.Instance.HasUnseenPartsForHero(MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero()))
			{
				m_CustomizationBtn.transform.Find("Daily").gameObject.SetActive(value: true);
			}
			else
			{
				m_CustomizationBtn.transform.Find("Daily").gameObject.SetActive(value: false);
			}
		}
		m_RuinedCityButton.isEnabled = MonoSingleton<PlayerProfileManager>.Instance.IsBossAvailableWithCurrentHero();
		MonoSingleton<AnalycticManager>.Instance.LogPageView("MapRegion");
		HandleUnlockPieceIcon();
	}

	/// <summary>
	/// A marker stays lit only if the world is accessible and ShouldGiveLoot is true for every
	/// level from 1 to GetHighestMapLevel. For example, with a highest level of 3 and level 3
	/// false, it goes off. The daily endless element is also lit whenever IsEndlessDailyAvailable
	/// is true, even if locked. A highest level of 0 leaves accessibility alone to decide.
	/// </summary>
	private void HandleUnlockPieceIcon()
	{
		GameEnums.ELEMENTS elementDailyEndless = MonoSingleton<PlayerProfileManager>.Instance.GetElementDailyEndless();
		for (int i = 0; i < 6; i++)
		{
			bool flag = IsWorldAccessible((GameEnums.ELEMENTS)i);
			for (int j = 0; j < GameEnums.GetHighestMapLevel((GameEnums.ELEMENTS)i); j++)
			{
				if (!MonoSingleton<PlayerProfileManager>.Instance.ShouldGiveLoot((GameEnums.ELEMENTS)i, j + 1))
				{
					flag = false;
					break;
				}
			}
			if (elementDailyEndless == (GameEnums.ELEMENTS)i)
			{
				flag = (flag || MonoSingleton<PlayerProfileManager>.Instance.IsEndlessDailyAvailable());
			}
			m_ElementButtonGroup[i].transform.Find("Daily").gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// EKIMU_BLACKSMITH opens a world once its level 1 is unlocked. Any other hero opens only its
	/// own element until AllZoneAreDone returns true, which opens all.
	/// </summary>
	private bool IsWorldAccessible(GameEnums.ELEMENTS aElementId)
	{
		GameEnums.HEROES currentHero = MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero();
		if (currentHero == GameEnums.HEROES.EKIMU_BLACKSMITH)
		{
			return MonoSingleton<PlayerProfileManager>.Instance.IsLevelUnlocked(aElementId, 1);
		}
		return MonoSingleton<PlayerProfileManager>.Instance.GetHeroElement(currentHero) == aElementId || MonoSingleton<PlayerProfileManager>.Instance.AllZoneAreDone();
	}

	public void OnBackClick()
	{
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.HERO_SELECTOR.ToRData());
	}

	public void OnHelpClick()
	{
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.HOW_TO_PLAY.ToRData());
	}

	public void OnSettingClick()
	{
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.SETTING.ToRData(), OnSettingPageLoaded, 1, false);
	}

	public void OnCustomizationClick()
	{
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.CUSTOMIZATION.ToRData(), ScreenManager.Instance.GetLayerByName("Hud"));
	}

	private void OnSettingPageLoaded(UIScreen obj)
	{
	}

	/// <summary>
	/// The element is stored before the screens are swapped, so the profile holds it when the map
	/// screen is shown.
	/// </summary>
	public void OnIceClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.ICE;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_ICE.ToRData());
	}

	public void OnWaterClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.WATER;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_WATER.ToRData());
	}

	public void OnJungleClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.JUNGLE;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_JUNGLE.ToRData());
	}

	public void OnFireClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.FIRE;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_FIRE.ToRData());
	}

	public void OnEarthClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.EARTH;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_EARTH.ToRData());
	}

	public void OnStoneClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.STONE;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_STONE.ToRData());
	}

	public void OnRuinedCityClick()
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.RUINED_CITY;
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.MAP_REGION.ToRData());
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.MAP_RUINED_CITY.ToRData());
	}

	/// <summary>
	/// Records MAP_REGION for the hero selector and deactivates the object returned by
	/// HeroSelectorLevel.GetCurrentHero. GameObject.Find returns null with no active "Script"
	/// object, so the next line would throw.
	/// </summary>
	public void ShowProperHero()
	{
		MonoSingleton<ApplicationManager>.Instance.m_UIToShowInHeroSelector = GameEnums.SCREEN.MAP_REGION.ToRData();
		GameObject gameObject = GameObject.Find("Script");
		HeroSelectorLevel component = gameObject.GetComponent<HeroSelectorLevel>();
		GameObject currentHero = component.GetCurrentHero();
		currentHero.SetActive(value: false);
	}
}
