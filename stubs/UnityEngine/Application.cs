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
		/// <summary>
		/// Always true here, unlike Unity, where it is false in the Editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// isWebPlayer, absoluteURL and platform are settable in this stub; in Unity they are
		/// read-only.
		/// </summary>
		public static bool isWebPlayer { get; set; }
		public static string absoluteURL { get; set; } = "";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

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
			// The setter exists only in this stub; Unity's persistentDataPath is read-only.
			set { s_PersistentDataPath = value; }
		}

		internal static void Tell(string aMessage, LogType aType)
		{
			// The stack trace argument is always empty here, unlike Unity, which passes the
			// message's stack trace.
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
			// loadedLevel counts the loads since Reset in this stub, unlike Unity, where it is the
			// loaded level's build index.
			loadedLevel++;
			if (s_PendingOperation != null) s_PendingOperation.isDone = true;
			s_PendingOperation = null;
		}

		/// <summary>Stand-in entry: starts the player in aName, as Unity starts with the first scene of the build: the scene's builder runs, with no level change before it.</summary>
		public static void StartWithLevel(string aName)
		{
			loadedLevelName = aName;
			Engine.BuildScene(aName);
		}

		public static void Quit() { Engine.QuitRequested = true; }

		/// <summary>With no renderer the capture is a blank white PNG of the screen's size, written at aFileName (under persistentDataPath when relative).</summary>
		public static void CaptureScreenshot(string aFileName)
		{
			int lWidth = Screen.width, lHeight = Screen.height;
			byte[] lRows = new byte[(lWidth * 3 + 1) * lHeight];
			for (int i = 0; i < lRows.Length; i++) lRows[i] = i % (lWidth * 3 + 1) == 0 ? (byte)0 : (byte)255;
			MemoryStream lPixels = new MemoryStream();
			using (System.IO.Compression.ZLibStream lZip = new System.IO.Compression.ZLibStream(lPixels, System.IO.Compression.CompressionLevel.Fastest, true)) lZip.Write(lRows, 0, lRows.Length);
			using (BinaryWriter lWriter = new BinaryWriter(File.Create(Path.Combine(persistentDataPath, aFileName))))
			{
				lWriter.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				WriteChunk(lWriter, "IHDR", BigEndian(lWidth), BigEndian(lHeight), new byte[] { 8, 2, 0, 0, 0 });
				WriteChunk(lWriter, "IDAT", lPixels.ToArray());
				WriteChunk(lWriter, "IEND");
			}
		}

		private static byte[] BigEndian(int aValue) { return new[] { (byte)(aValue >> 24), (byte)(aValue >> 16), (byte)(aValue >> 8), (byte)aValue }; }

		private static void WriteChunk(BinaryWriter aWriter, string aType, params byte[][] aParts)
		{
			MemoryStream lData = new MemoryStream();
			lData.Write(System.Text.Encoding.ASCII.GetBytes(aType));
			foreach (byte[] lPart in aParts) lData.Write(lPart);
			byte[] lBytes = lData.ToArray();
			aWriter.Write(BigEndian(lBytes.Length - 4));
			aWriter.Write(lBytes);
			uint lCrc = 0xFFFFFFFF;
			foreach (byte lByte in lBytes)
			{
				lCrc ^= lByte;
				for (int i = 0; i < 8; i++) lCrc = (lCrc & 1) != 0 ? 0xEDB88320 ^ (lCrc >> 1) : lCrc >> 1;
			}
			aWriter.Write(BigEndian((int)~lCrc));
		}

		/// <summary>
		/// Only logs the URL here; Unity opens it.
		/// </summary>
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
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		internal static void Reset()
		{
			width = 1024;
			height = 768;
		}
	}
}
