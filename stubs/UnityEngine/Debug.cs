// Stand-in for UnityEngine.Debug: prints to the console and tells Application's log listeners.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object aMessage) { Write(aMessage, LogType.Log); }
		public static void Log(object aMessage, Object aContext) { Write(aMessage, LogType.Log); }
		public static void LogWarning(object aMessage) { Write(aMessage, LogType.Warning); }
		public static void LogWarning(object aMessage, Object aContext) { Write(aMessage, LogType.Warning); }
		public static void LogError(object aMessage) { Write(aMessage, LogType.Error); }
		public static void LogError(object aMessage, Object aContext) { Write(aMessage, LogType.Error); }
		public static void LogException(Exception aException) { Write(aException, LogType.Exception); }
		/// <summary>
		/// The Draw methods do nothing here; Unity draws these lines only in the Editor's Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 aStart, Vector3 aEnd) { }
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor) { }
		public static void DrawRay(Vector3 aStart, Vector3 aDirection) { }
		public static void DrawRay(Vector3 aStart, Vector3 aDirection, Color aColor) { }

		private static void Write(object aMessage, LogType aType)
		{
			string lText = aMessage == null ? "Null" : aMessage.ToString();
			Console.WriteLine(aType == LogType.Log ? lText : aType + ": " + lText);
			Application.Tell(lText, aType);
		}
	}
}
