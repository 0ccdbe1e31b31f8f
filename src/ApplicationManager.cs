/*
 * Holds app-wide state in a singleton that persists across scenes: the mouse cursor, scenes to
 * load, UI data passed between screens, popup text and the in-game flag. Its Init override sets
 * the cursor, keeps the object alive across scene loads and sets console alerts from
 * m_UseConsolePlusAlert.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BelmeZa;

[AllalorManager(true)]
public class ApplicationManager : MonoSingleton<ApplicationManager> {
	
	/// <summary>
	/// IPHONE4_LIKE is 3 and so also carries the GENERIC_LOWEND bit, so a test for GENERIC_LOWEND
	/// is true for both; OTHERS is 0 and matches no flag test.
	/// </summary>
	[System.Flags]
	public enum DEVICE_TYPE{
		GENERIC_LOWEND = 1,
		IPHONE4_LIKE = 2|GENERIC_LOWEND,
		OTHERS = 0
	}	

	public Texture2D m_MouseCursor;
	public Vector2 m_MouseCursorHotSpot;

	// Scenes to load/enable when the basic initialization is completed
	public List<RData> m_SceneToLoad;

	[HideInInspector]
	public bool m_StartedEndlessWithDailyLoot = false;
	[HideInInspector]
	public RData m_UIToShowInHeroSelector = null;

	[HideInInspector]
	public RData m_LastUIRData = null;

	[HideInInspector]
	public string m_FinalPopupTitle = null;
	[HideInInspector]
	public string m_FinalPopupDescription = null;

	bool IsInGame = false;
	[HideInInspector]
	public bool m_IsInGame 
	{
		get
		{
			return IsInGame;
		}
		
		set
		{
			// Only a real change of value calls PlayMusic; assigning the current value again does
			// nothing.
			if(value != IsInGame)
			{
				IsInGame = value;
				MonoSingleton<CustomAudioManager>.Instance.PlayMusic();
			}
		}
	}

	public static bool FoooFoooDone{ get; set; }

	[HideInInspector]
	bool mIsFromHeroSelector = true;

	public bool IsFromHeroSelector 
	{
		get { return mIsFromHeroSelector; }
		set { mIsFromHeroSelector = value; }
	}
	
	public bool m_UseConsolePlusAlert = true; // default value for the Prefab, 
	                                           // Call BelmeZa.ConsolePlusAlert.ActivateAlertError(true) asap if you want to have ConsoleAlert
	protected override void Init() {
        Cursor.SetCursor(m_MouseCursor, m_MouseCursorHotSpot, CursorMode.Auto) ;
		// Keeping this object through scene loads keeps every field above as well.
		DontDestroyOnLoad(gameObject);
		ConsolePlusAlert.ActivateAlertError(m_UseConsolePlusAlert);
    }

	/// <summary>
	/// Returns OTHERS on every call, so any test of its result for GENERIC_LOWEND is false.
	/// </summary>
	public static DEVICE_TYPE GetDeviceType(){
		DEVICE_TYPE deviceType = DEVICE_TYPE.OTHERS;

		return deviceType;
	}
}
