/*
 * Starts gameplay levels from the player profile's current element and map id by turning them into
 * a scene name for ScreenManager.ChangeLevel. Each public play method first stores its target in
 * PlayerProfileManager, then runs one shared load path: broadcast LEVEL_SELECTED, reset the time
 * scale, show the loading screen, change level, show the HUD and flag the application as in game.
 * Level-change events are also hooked so the SON audio category is set to zero when a change
 * begins, and ResetSoundVolume runs when OnLevelChanged fires.
 */
using UnityEngine;
using BelmeZa;
using System.Runtime.CompilerServices;

[AllalorManager]
public class LegoScreenManager : MonoSingleton<LegoScreenManager>
{
	protected override void Init()
	{
		// Subscribed in Init, and nothing here unsubscribes, so both handlers stay attached for
		// the singleton's lifetime.
		ScreenManager.OnLevelChange += new System.Action<string>(ScreenManager_OnLevelChange);
		ScreenManager.OnLevelChanged += new System.Action<string>(ScreenManager_OnLevelChanged);
		
		return;
	}
	

	
	private void ScreenManager_OnLevelChanged(string obj)
	{
		MonoSingleton<PlayerProfileManager>.Instance.ResetSoundVolume();
		
		return;
	}
	
	
	
	private void ScreenManager_OnLevelChange(string obj)
	{
		AudioManager.Instance.SetVolumeCategory(GameEnums.AUDIO.SON.ToString(), 0f);
	}
	
	public void PlayNextLevel()
	{
		// Outside RUINED_CITY, going past the element's highest map id loads that element's
		// Endless scene; in RUINED_CITY an unmatched id loads RuinBridge.
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId++;
		StartLevel();
	}
	
	public void ReplayLevel()
	{
		StartLevel();
	}
	
	private void StartLevel()
	{
		ManualDeloadDone();
	}
	
	private void ManualDeloadDone()
	{
		Messenger.Broadcast(EventConstants.LEVEL_SELECTED);
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1.0f, GameEnums.TIME_SCALE_SETTER.START_LEVEL);
		ScreenManager.Instance.LoadingScreen_SetLoading(GameEnums.SCREEN.LOADING_GENERIC.ToRData());
		
		// RUINED_CITY ignores GetLevelName and maps ids 2 to 5 to fixed scene names; id 1 or any
		// other id loads RuinBridge.
		if (MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement == GameEnums.ELEMENTS.RUINED_CITY)
		{
			if(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 3)
			{
				ScreenManager.Instance.ChangeLevel("Makers_Crypt");
			}
			else if(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 2)
			{
				ScreenManager.Instance.ChangeLevel("TheBattleArena");
			}
			else if(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 4)
			{
				ScreenManager.Instance.ChangeLevel("Great_Forge_Entrance");
			}
			else if(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 5)
			{
				ScreenManager.Instance.ChangeLevel("TheInnerForge");
			}
			else
			{
				ScreenManager.Instance.ChangeLevel("RuinBridge");
			}
		}
		else if (MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId > GameEnums.GetHighestMapLevel(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement))
		{
			ScreenManager.Instance.ChangeLevel(GameEnums.GetLevelName(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement) + "" + "Endless");
		}
		else
		{			
			// The padding is a literal "0", so id 3 gives name + "03", while id 12 gives name +
			// "012".
			ScreenManager.Instance.ChangeLevel(GameEnums.GetLevelName(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement) + "0" + MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId.ToString());
		}
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.HUD.ToRData());
		MonoSingleton<ApplicationManager>.Instance.m_IsInGame = true;
	}
	
	//be careful that the level is in the scenes
	public void PlayLevelByName_DEBUG_FUNCTION(string aLevelName)
	{
		ScreenManager.Instance.LoadingScreen_SetLoading(GameEnums.SCREEN.LOADING_GENERIC.ToRData());
		ScreenManager.Instance.ChangeLevel(aLevelName);
	}
	
	public void PlayLevel(GameEnums.ELEMENTS aRegionElementId, int aID)
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId = aID;
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = aRegionElementId;
		StartLevel();
	}
	
	public void PlayEndless(GameEnums.ELEMENTS aRegionElementId)
	{
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement = aRegionElementId;
		// One above the highest map id makes ManualDeloadDone pick the Endless scene, except for
		// RUINED_CITY.
		MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId = GameEnums.GetHighestMapLevel(aRegionElementId)+1;
		StartLevel();
	}
	

	
	public void HideScreen(RData aScreen)
	{
		if (ScreenManager.Instance.ContainsScreen(aScreen))
		{
			
			// Input is switched off on every camera of the screen before it is hidden; a screen
			// ScreenManager does not contain is left untouched.
			ScreenManager.Instance.GetScreen(aScreen).m_ScreenCameras.ForEach(delegate (UnityEngine.Camera a)
				{
					a.GetComponent<UICamera>().AllowInputs = false;
				});


			ScreenManager.Instance.HideScreen(aScreen);
		}
	}
	
	
}
