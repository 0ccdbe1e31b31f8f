/*
 * Shows a yes/no popup. InitInfos stores an answer callback, and a click on either button invokes
 * it with true or false before the popup closes.
 */
using UnityEngine;
using BelmeZa;
using BelmeZa.Localization;

public class ConfirmationPopup : PopupScreen
{
#region Members
		System.Action<bool> m_Callback				= null;
#endregion

#region Public Methods
		// Constructor
		public ConfirmationPopup()
		{
		}
		
		// OVERRIDES UIScreen
		public override void InitInfos(object a_Infos)
		{
			object[] infos = ((object[])a_Infos);
			// The infos must be an object array: element 0 is the answer callback, and element 1
			// is passed on as the base screen's own infos.
			m_Callback = (System.Action<bool>)infos [0];
			
			base.InitInfos(infos [1]);
		}

		// OVERRIDES UIScreen
		protected override void OnDestroy()
		{
			m_Callback = null;

			base.OnDestroy();
		}

		// Confirmation callback
		void OnClickYes()
		{
			m_Callback(true);
			OnClickClose();
		}
		
		// Declination callback
		void OnClickNo()
		{
			m_Callback(false);
			OnClickClose();
		}
#endregion
}
