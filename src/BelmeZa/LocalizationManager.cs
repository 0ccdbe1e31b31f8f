using UnityEngine;

namespace BelmeZa.Localization
{
	/// <summary>
	/// Holds the language the game's texts are shown in; a change is sent as LOCALIZED_CHANGED.
	/// </summary>
	public class LocalizationManager : MonoSingleton<LocalizationManager>
	{
		public const string DEFAULT_LANGUAGE = "en";

		private string m_Language = DEFAULT_LANGUAGE;

		public string Language
		{
			get { return m_Language; }
		}

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void SetLanguage(string aLanguage)
		{
			if (aLanguage != m_Language)
			{
				m_Language = aLanguage;
				Messenger.Broadcast(EventConstants.LOCALIZED_CHANGED);
			}
		}
	}
}
