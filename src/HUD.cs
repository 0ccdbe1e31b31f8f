using BelmeZa;

/// <summary>
/// The in-level HUD that LegoScreenManager shows with every level: its pause button freezes the game
/// and opens the pause menu, and its protector button has the hero call in its protector.
/// </summary>
public class HUD : UIScreen
{
	/// <summary>
	/// Time is frozen under the PAUSE_MENU setter, which every pause menu button gives back.
	/// </summary>
	public void OnPauseClicked()
	{
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0f, GameEnums.TIME_SCALE_SETTER.PAUSE_MENU);
		ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.PAUSE.ToRData());
	}

	/// <summary>
	/// Once unlocked, the protector attacks at the hero's position; its animation then hits and stuns
	/// the enemies around and hides it.
	/// </summary>
	public void OnProtectorClicked()
	{
		if (MonoSingleton<PlayerProfileManager>.Instance.IsProtectorUnlocked())
		{
			PlayerController lHero = EnemyManager.GetCurrentPlayer();
			lHero.m_Protector.GetComponent<ProtectorController>().PerformAOEAttack(lHero.transform.position);
			MonoSingleton<AnalycticManager>.Instance.IncrementNbProtectorUsed();
		}
	}
}
