using BelmeZa;
using UnityEngine;

/// <summary>
/// The HeroSelector scene's script: shows the screen that ApplicationManager.m_UIToShowInHeroSelector
/// names when the level starts, and holds one hero object per GameEnums.HEROES value.
/// </summary>
public class HeroSelectorLevel : MonoBehaviour
{
	public GameObject[] m_Heroes;

	private void Start()
	{
		RData lScreen = MonoSingleton<ApplicationManager>.Instance.m_UIToShowInHeroSelector;
		if (!RData.IsNullOrEmpty(lScreen))
		{
			ScreenManager.Instance.ShowScreen(lScreen);
		}
	}

	/// <summary>
	/// The object of the profile's current hero.
	/// </summary>
	public GameObject GetCurrentHero()
	{
		return m_Heroes[(int)MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero()];
	}
}
