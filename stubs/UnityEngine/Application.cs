// Stand-in for UnityEngine.Application: levels through Engine's scene builders, settable paths and flags.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		private static string s_PersistentDataPath;

		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }
		public static bool isLoadingLevel { get { return Engine.s_PendingLevel != null; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get; set; }
		public static string absoluteURL { get; set; } = "";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate { get; set; } = -1;

		public static event Action<string, string, LogType> logMessageReceived;

		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		internal static void Tell(string aMessage, LogType aType)
		{
			logMessageReceived?.Invoke(aMessage, "", aType);
		}

		/// <summary>The level loads at the end of the frame, as in Unity.</summary>
		public static void LoadLevel(string aName)
		{
			if (!Engine.HasScene(aName)) Debug.LogWarning("Level '" + aName + "' has no scene builder: it loads empty.");
			Engine.s_PendingLevel = aName;
		}

		public static AsyncOperation LoadLevelAsync(string aName)
		{
			LoadLevel(aName);
			AsyncOperation lOperation = new AsyncOperation();
			s_PendingOperation = lOperation;
			return lOperation;
		}

		private static AsyncOperation s_PendingOperation;

		internal static void SetLoadedLevel(string aName)
		{
			loadedLevelName = aName;
			loadedLevel++;
			Time.s_LevelLoadTime = Time.time;
			if (s_PendingOperation != null) s_PendingOperation.isDone = true;
			s_PendingOperation = null;
		}

		/// <summary>Makes aName the running level without a load, as the player does for its first scene.</summary>
		public static void StartWithLevel(string aName)
		{
			loadedLevelName = aName;
		}

		public static void Quit() { Engine.QuitRequested = true; }

		public static void OpenURL(string aUrl) { Debug.Log("OpenURL: " + aUrl); }

		internal static void Reset()
		{
			loadedLevelName = "";
			loadedLevel = 0;
			isWebPlayer = false;
			absoluteURL = "";
			platform = RuntimePlatform.LinuxPlayer;
			s_PendingOperation = null;
			logMessageReceived = null;
		}
	}

	public static class Cursor
	{
		public static Texture2D cursor { get; private set; }
		public static Vector2 hotspot { get; private set; }
		public static void SetCursor(Texture2D aTexture, Vector2 aHotspot, CursorMode aMode) { cursor = aTexture; hotspot = aHotspot; }
	}

	public enum CursorMode { Auto, ForceSoftware }

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; } = 96f;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}
}
