using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// While active, keeps every error and exception the game logs as an alert for the console overlay.
	/// </summary>
	public static class ConsolePlusAlert
	{
		private static bool s_IsActive;
		private static readonly List<string> s_Alerts = new List<string>();

		public static List<string> Alerts
		{
			get { return s_Alerts; }
		}

		public static void ActivateAlertError(bool aActivate)
		{
			Application.logMessageReceived -= OnLog;
			s_IsActive = aActivate;
			if (s_IsActive)
			{
				Application.logMessageReceived += OnLog;
			}
		}

		private static void OnLog(string aMessage, string aStackTrace, LogType aType)
		{
			if (aType == LogType.Error || aType == LogType.Exception)
			{
				s_Alerts.Add(aMessage);
			}
		}
	}
}
