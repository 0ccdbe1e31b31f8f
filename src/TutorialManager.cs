/*
 * Shows one-time tutorial popups in response to gameplay events sent through BelmeZa.Messenger.
 * Each handler checks the player profile's done flag for its tutorial part. If the part is not
 * done, the handler marks it done, records it in m_TutorialToShow, opens the tutorial screen and
 * sets the time scale to 0. Enemy kills are also counted: the fifth kill raises the combo-streak
 * tutorial and the twentieth raises the orbs tutorial. The count resets when an arena level
 * completes.
 */
using UnityEngine;
using System.Collections.Generic;

[AllalorManager]
public class TutorialManager : BelmeZa.MonoSingleton<TutorialManager> {

	/// <summary>
	/// Holds the last tutorial part shown; each handler sets it just before opening the tutorial
	/// screen.
	/// </summary>
	public GameEnums.TUTORIAL m_TutorialToShow;
	/// <summary>
	/// Kills counted since the last ARENA_LEVEL_COMPLETE. The count keeps rising past 20, and
	/// because the checks use equality, each threshold fires once per reset.
	/// </summary>
	private int m_EnnemyKilled;
	private static List<BaseAttackableObject> mEnemyList;
	public static Transform mTemporaryPlayerRef;
	private static PlayerController mPlayer;

    protected override void Init()
    {

    }

	void Start()
	{
		// Subscriptions are tied to Start and OnDestroy rather than to enable and disable, so they
		// stay registered for the lifetime of this object.
		BelmeZa.Messenger.AddListener(EventConstants.ARENA_LEVEL_COMPLETE, OnArenaLevelComplete);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_BASIC_ATTACK, OnTutoBasicAttack);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_BASIC_MOVE, OnTutoBasicMove);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_COMBO_STREAK, OnTutoComboStreak);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_ENNEMY_KILLED, OnTutoEnnemyKilled);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_MASK, OnTutoMask);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_PROTECTOR, OnTutoProtector);
		BelmeZa.Messenger.AddListener(EventConstants.TUTO_SIGNATURE_MOVE, OnTutoSignatureMove);
	}

	void OnArenaLevelComplete()
	{
		m_EnnemyKilled = 0;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		BelmeZa.Messenger.RemoveListener(EventConstants.ARENA_LEVEL_COMPLETE, OnArenaLevelComplete);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_BASIC_ATTACK, OnTutoBasicAttack);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_BASIC_MOVE, OnTutoBasicMove);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_COMBO_STREAK, OnTutoComboStreak);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_ENNEMY_KILLED, OnTutoEnnemyKilled);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_MASK, OnTutoMask);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_PROTECTOR, OnTutoProtector);
		BelmeZa.Messenger.RemoveListener(EventConstants.TUTO_SIGNATURE_MOVE, OnTutoSignatureMove);
	}
	
	void OnTutoOrbs()
	{
		// Not subscribed to any event; OnTutoEnnemyKilled calls it on the twentieth kill since the
		// last reset.
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.ORBS) == false)
		{
			// The part is marked done before the screen opens. A repeat of the event, even while
			// the screen is still up, then fails the check above and does nothing. Every handler
			// uses this order.
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.ORBS);
			m_TutorialToShow = GameEnums.TUTORIAL.ORBS;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			// A time scale of 0 stops scaled time, pausing time-driven gameplay while the tutorial
			// screen is open.
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}

	private void OnTutoSignatureMove()
	{
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.SIGNATURE_MOVE) == false)
		{
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.SIGNATURE_MOVE);
			m_TutorialToShow = GameEnums.TUTORIAL.SIGNATURE_MOVE;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}

	private void OnTutoProtector()
	{
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.PROTECTOR) == false)
		{
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.PROTECTOR);
			m_TutorialToShow = GameEnums.TUTORIAL.PROTECTOR;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}

	private void OnTutoMask()
	{
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.MASK) == false)
		{
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.MASK);
			m_TutorialToShow = GameEnums.TUTORIAL.MASK;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}

	private void OnTutoEnnemyKilled()
	{
		m_EnnemyKilled++;
		// The fifth kill shows COMBO_STREAK unless it is already done. The sixth to nineteenth
		// kills do nothing, and the twentieth hands off to OnTutoOrbs.
		if (m_EnnemyKilled == 5)
		{
			// Shares the COMBO_STREAK done flag with OnTutoComboStreak. Whichever comes first, the
			// fifth kill or the TUTO_COMBO_STREAK event, shows the tutorial, and the other then
			// does nothing.
			if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.COMBO_STREAK) == false)
			{
				BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.COMBO_STREAK);
				m_TutorialToShow = GameEnums.TUTORIAL.COMBO_STREAK;
				BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
				BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
			}
		}
		else if (m_EnnemyKilled == 20)
		{
			// OnTutoOrbs makes its own done check, so reaching 20 again after a reset does not
			// show the orbs tutorial twice.
			OnTutoOrbs();
		}
	}

	private void OnTutoComboStreak()
	{
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.COMBO_STREAK) == false)
		{
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.COMBO_STREAK);
			m_TutorialToShow = GameEnums.TUTORIAL.COMBO_STREAK;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}

	private void OnTutoBasicMove()
	{
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.BASIC_MOVE) == false)
		{
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.BASIC_MOVE);
			m_TutorialToShow = GameEnums.TUTORIAL.BASIC_MOVE;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}

	private void OnTutoBasicAttack()
	{
		// Reached through the TUTO_BASIC_ATTACK event. Like every handler, it shows its part at
		// most once while the profile's flag stays set.
		if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.IsTutorialPartDone(GameEnums.TUTORIAL.BASIC_ATTACK) == false)
		{
			BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.SetTutorialPartDone(GameEnums.TUTORIAL.BASIC_ATTACK);
			m_TutorialToShow = GameEnums.TUTORIAL.BASIC_ATTACK;
			BelmeZa.ScreenManager.Instance.ShowScreen(BelmeZa.ERDataUtil.ToRData(GameEnums.SCREEN.TUTORIAL));
			BelmeZa.MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
		}
	}
}
