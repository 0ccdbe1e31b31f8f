using BelmeZa;
using UnityEngine;

/// <summary>
/// Takes screenshots and keeps them in Application.persistentDataPath.
/// </summary>
public class ScreenShotManager : MonoSingleton<ScreenShotManager>
{
	private int mShotCount;

	/// <summary>
	/// Saves what the screen shows as the next Screenshot_N.png and gives back its file name.
	/// </summary>
	public string TakeScreenShotAndSaveIt()
	{
		mShotCount++;
		string lFileName = "Screenshot_" + mShotCount + ".png";
		Application.CaptureScreenshot(lFileName);
		return lFileName;
	}
}
