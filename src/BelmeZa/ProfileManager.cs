using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// One data file per registered profile in Application.persistentDataPath. The file starts with the
	/// manager's format version, then holds what the profile's save callback writes.
	/// </summary>
	public class ProfileManager : MonoSingleton<ProfileManager>
	{
		public const int FILE_FORMAT_VERSION = 1;

		private class Profile
		{
			public Action<BinaryReader, int> m_OnLoad;
			public Action<BinaryWriter> m_OnSave;
			public Action m_OnReset;
		}

		private readonly Dictionary<string, Profile> m_Profiles = new Dictionary<string, Profile>();

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void Register(string aName, Action<BinaryReader, int> aOnLoad, Action<BinaryWriter> aOnSave, Action aOnReset)
		{
			Profile lProfile = new Profile();
			lProfile.m_OnLoad = aOnLoad;
			lProfile.m_OnSave = aOnSave;
			lProfile.m_OnReset = aOnReset;
			m_Profiles[aName] = lProfile;
		}

		public static string GetFilePath(string aName)
		{
			return Path.Combine(Application.persistentDataPath, aName + ".dat");
		}

		/// <summary>
		/// Reads the profile's file through its load callback; false when there is no file.
		/// </summary>
		public bool LoadDataFromFile(string aName)
		{
			string lPath = GetFilePath(aName);
			if (!File.Exists(lPath))
			{
				return false;
			}
			using (BinaryReader lReader = new BinaryReader(File.OpenRead(lPath)))
			{
				int lVersion = lReader.ReadInt32();
				m_Profiles[aName].m_OnLoad(lReader, lVersion);
			}
			return true;
		}

		/// <summary>
		/// Writes the profile's file through its save callback; without aAllowCloudBackup the file is
		/// flagged to stay out of the platform's cloud backup.
		/// </summary>
		public void SaveDataToFile(string aName, bool aAllowCloudBackup)
		{
			string lPath = GetFilePath(aName);
			string lTemp = lPath + ".tmp";
			using (BinaryWriter lWriter = new BinaryWriter(File.Create(lTemp)))
			{
				lWriter.Write(FILE_FORMAT_VERSION);
				m_Profiles[aName].m_OnSave(lWriter);
			}
			File.Move(lTemp, lPath, true);
			if (aAllowCloudBackup)
			{
				CloudBackupUtil.ResetNoBackupFlag(lPath);
			}
			else
			{
				CloudBackupUtil.SetNoBackupFlag(lPath);
			}
		}

		/// <summary>
		/// Resets the profile through its reset callback and writes the fresh file.
		/// </summary>
		public void ResetDataFile(string aName)
		{
			m_Profiles[aName].m_OnReset();
			SaveDataToFile(aName, false);
		}
	}
}
