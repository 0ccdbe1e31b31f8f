using UnityEngine;
using System.Collections;
using BelmeZa;
using BelmeZa.Localization;

public class LabelNotificationScreen : UIScreen
{
#region Members
        /// <summary>
        /// label on which should be displayed the top message
        /// </summary>
		public UILabel m_TextLabel;
#endregion

#region Public Methods
		// Infos = near top message
		public override void InitInfos(object a_Infos)
		{
			m_TextLabel.text = (string)a_Infos;

			base.InitInfos(a_Infos);
		}
#endregion

#region Private Methods
		// Hides the screen after a short delay
		IEnumerator Start()
		{
			// The two seconds count from Unity's first Start call, not from InitInfos, in scaled
			// time, so a zero timeScale holds the notice open.
			yield return new WaitForSeconds(2.0f);
			ScreenManager.Instance.HideScreen(this);
		}
#endregion
}
