/*
 * Starts the menu music. On the first mouse press or tap it plays a click, hides the title screen
 * and shows the hero selector.
 */
using UnityEngine;
using BelmeZa;

public class TitleScreen : UIScreen {
	
	private bool mTapped = false;
	
	// Use this for initialization
	void Start ()
	{
		CustomAudioManager.Instance.PlayMusic("menu_music");
	}
	
	// Update is called once per frame
	void Update () {
		if(!mTapped)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// Nothing here resets the flag, so later presses do nothing.
				mTapped = true;
				CustomAudioManager.Instance.PlaySFX("menu_click_major");
				LegoScreenManager.Instance.HideScreen(GameEnums.SCREEN.TITLE_SCREEN.ToRData());
				ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.HERO_SELECTOR.ToRData());
			}
		}
	}
}
