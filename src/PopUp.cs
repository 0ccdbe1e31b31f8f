/*
 * Fills the popup's title, its shadow label and its description with localized strings keyed by
 * the application manager's final-popup fields, and the OK handler hides the POP_UP screen.
 */
using BelmeZa;
using UnityEngine;

public class PopUp : UIScreen {
	public UILabel m_Description;
	public UILabel m_Title;
	public UILabel m_TitleShadow;
	
	void Start() {
		m_Title.text = MonoSingleton<LocalizationManager>.Instance.GetString(MonoSingleton<ApplicationManager>.Instance.m_FinalPopupTitle);
		// The shadow label gets the same string as the title so both layers show matching text.
		m_TitleShadow.text = MonoSingleton<LocalizationManager>.Instance.GetString(MonoSingleton<ApplicationManager>.Instance.m_FinalPopupTitle);
		m_Description.text = MonoSingleton<LocalizationManager>.Instance.GetString(MonoSingleton<ApplicationManager>.Instance.m_FinalPopupDescription);
	}

	public void OnOkOneButtonClicked() {
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.POP_UP.ToRData());
	}
}
