/*
 * Shows two logo objects one after the other for m_Delay seconds each, then hides the main menu
 * layer, records which screen the hero selector should open on, and loads that level.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class SplashScreen : UIScreen
{
    public float m_Delay;
    public GameObject m_LegoLogo;
    public GameObject m_AllalorLogo;

    // Use this for initialization
	void Start ()
	{
        StartCoroutine(DisplayLogo());
	}

    private IEnumerator DisplayLogo()
    {
        m_LegoLogo.SetActive(true);
        yield return new WaitForSeconds(m_Delay);
        m_LegoLogo.SetActive(false);
        m_AllalorLogo.SetActive(true);
        yield return new WaitForSeconds(m_Delay);

        ScreenManager.Instance.HideScreenLayer(ScreenManager.Instance.GetLayerByName("MainMenu"));
        ApplicationManager.Instance.m_UIToShowInHeroSelector = GameEnums.SCREEN.TITLE_SCREEN.ToRData();
        ScreenManager.Instance.ChangeLevel("HeroSelector");
    }
}
