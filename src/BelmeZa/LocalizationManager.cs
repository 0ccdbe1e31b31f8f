using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BelmeZa.Localization
{
	/// <summary>
	/// The game's texts per language, from Data/Localization.json (language, then key, then text). A
	/// change of language is sent as LOCALIZED_CHANGED.
	/// </summary>
	public class LocalizationManager : MonoSingleton<LocalizationManager>
	{
		public const string DEFAULT_LANGUAGE = "en";
		public const string STRINGS_FILE = "Data/Localization.json";

		private string m_Language = DEFAULT_LANGUAGE;
		private Dictionary<string, Dictionary<string, string>> m_Strings;

		public string Language
		{
			get { return m_Language; }
		}

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
			m_Strings = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, STRINGS_FILE)));
		}

		public void SetLanguage(string aLanguage)
		{
			if (aLanguage != m_Language)
			{
				m_Language = aLanguage;
				Messenger.Broadcast(EventConstants.LOCALIZED_CHANGED);
			}
		}

		/// <summary>
		/// The text of aKey in the current language; a key with no text there is given back as it is.
		/// </summary>
		public string GetString(string aKey)
		{
			Dictionary<string, string> lStrings;
			string lText;
			if (aKey != null && m_Strings.TryGetValue(m_Language, out lStrings) && lStrings.TryGetValue(aKey, out lText))
			{
				return lText;
			}
			Debug.LogWarning("No " + m_Language + " text for " + aKey);
			return aKey;
		}
	}
}
