/*
 * Closes the terms of use screen when its close handler is called.
 */
using BelmeZa;
using UnityEngine;

public class TermsOfUse
	: UIScreen
{
	public void
	OnCloseCliqued()
	{
		LegoScreenManager.Instance.HideScreen(GameEnums.SCREEN.TERMS_OF_USE.ToRData());
	}
}
