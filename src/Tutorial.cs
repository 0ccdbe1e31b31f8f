using BelmeZa;

/// <summary>
/// The tutorial screen TutorialManager opens with the time frozen: it shows the part that
/// m_TutorialToShow names, and its close button hides it and gives the time back.
/// </summary>
public class Tutorial : UIScreen
{
	public UILabel m_PartLabel;

	public override void InitInfos(object aInfos)
	{
		m_PartLabel.text = MonoSingleton<TutorialManager>.Instance.m_TutorialToShow.ToString();
	}

	public void OnCloseClicked()
	{
		MonoSingleton<LegoScreenManager>.Instance.HideScreen(GameEnums.SCREEN.TUTORIAL.ToRData());
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.TUTORIAL);
	}
}
