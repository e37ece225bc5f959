using System.Collections.Generic;
using UnityEngine;
using Locale = System.Globalization.CultureInfo;
using System;

namespace Pankapu
{
	/// <summary>
	/// Lazily created singleton holding one localization table per group, plus the chosen language.
	/// </summary>
	public class LocalizationManager
	{
		#region Attributes

		// Members //

		/// <summary>
		/// LocalizationManager singleton.
		/// </summary>
		protected static LocalizationManager s_singleton = null;

		/// <summary>
		/// Language one time detected.
		/// </summary>
		protected bool m_languageLoaded = false;

		/// <summary>
		/// Current language.
		/// </summary>
		protected ELanguage m_language;

		#endregion

		#region Initialization

		/// <summary>
		/// Constructor
		/// </summary>
		private LocalizationManager()
		{
			Data = new Dictionary<ELocalizationGroup, GameLocalizationData>();
		}

		#endregion

		#region Propreties

		/// <summary>
		/// Accesor of manager.
		/// </summary>
		public static LocalizationManager Singleton
		{
			get
			{
				// Not thread-safe; creation is expected to happen on the main thread.
				if (s_singleton == null)
					s_singleton = new LocalizationManager();

				return s_singleton;
			}
		}

		private Dictionary<ELocalizationGroup, GameLocalizationData> Data
		{
			get;set;
		}

		public ELanguage Language
		{
			get
			{
				// If we miss the language the first time, we need to set it
				if (m_languageLoaded == false)
				{
					// We detect is the key exist
					if (PlayerPrefs.HasKey("Language") == false)
					{
						// Else we need to detirmine using system infos
						SystemLanguage sys = Application.systemLanguage;

						switch (sys)
						{
							// Only French is mapped from the system language; every other language
							// falls back to English.
							case SystemLanguage.French:
							{
								m_language = ELanguage.fr;
								break;
							}
							default:
							{
								m_language = ELanguage.en;
								break;
							}
						}

						// The detected language is not written to PlayerPrefs, so detection runs
						// again on the next launch until the setter is called.
						m_languageLoaded = true;
					}
					// We grab the language from a registered key
					else
					{
						int language = PlayerPrefs.GetInt("Language", 0);

						// Guards against a stored int that no longer matches an ELanguage value.
						if (System.Enum.IsDefined(typeof(ELanguage), language))
						{
							m_language = (ELanguage) language;
						}
						else
						{
							m_language = ELanguage.en;
						}

						m_languageLoaded = true;
					}
				}

				return m_language;
			}
			set
			{
				m_language = value;
				// Persists the choice so the next launch skips system detection.
				PlayerPrefs.SetInt("Language", (int) value);
				m_languageLoaded = true;
			}
		}

		#endregion Propreties

		#region Methods
		public void AddData(ELocalizationGroup group, GameLocalizationData data)
		{
			// Replaces any table already registered for the same group.
			Data[group] = data;
		}

		public void RemoveData(ELocalizationGroup group)
		{
			Data.Remove(group);
		}

		/// <summary>
		/// Searches every group and takes the first that has the key; the order follows the
		/// dictionary, so a key present in two groups can resolve to either.
		/// </summary>
		public string this[string key]
		{
			get
			{
				// TryGetValue may set this to null on a miss, so an unknown key can come back as
				// that value rather than an empty string.
				string actualValue = string.Empty;

				foreach (var elem in Data)
				{
					if (elem.Value.TryGetValue(key, out actualValue))
						break;
				}

				return actualValue;
			}
		}

		public string this[ELocalizationGroup group, string key]
		{
			get
			{
				GameLocalizationData value = null;

				Data.TryGetValue(group, out value);

				// Unknown group gives an empty string.
				if (value != null)
					return value[key];

				return string.Empty;
			}
		}
		#endregion
	}
}
