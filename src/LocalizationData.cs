/*
 * Stores localized text rows keyed by string in a sorted dictionary. Unity does not serialize
 * dictionaries, so OnBeforeSerialize flattens it into parallel key and value lists and
 * OnAfterDeserialize rebuilds it from them. Indexers and GetValue return null or an empty string
 * for a missing key instead of throwing. The language setter creates a row on demand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Locale = System.Globalization.CultureInfo;
using System;

namespace Pankapu
{
	[Serializable]
	public class LocalizationData : ScriptableObject, ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<string> m_keys = new List<string>();

		[SerializeField]
		private List< LocalizationRowData> m_values = new List< LocalizationRowData>();

		/// <summary>
		/// Runtime lookup, sorted so that Keys and enumeration come out in key order.
		/// </summary>
		private SortedDictionary<string, LocalizationRowData> Data = new SortedDictionary<string, LocalizationRowData>();

		public IEnumerator GetEnumerator()
		{
			return Data.GetEnumerator();
		}

		public void OnBeforeSerialize ()
		{
			m_keys.Clear();
			m_values.Clear();

			foreach (KeyValuePair< string, LocalizationRowData> row in Data)
			{
				m_keys.Add(row.Key);
				m_values.Add(row.Value);
			}
		}

		public void OnAfterDeserialize ()
		{
			Data = new SortedDictionary<string,  LocalizationRowData>();

			// Pairs only as many entries as the shorter list holds. Duplicate keys in the lists
			// make Add throw.
			for (int i = 0; i != Math.Min(m_keys.Count, m_values.Count); i++)
				Data.Add(m_keys[i], m_values[i]);
		}

		public SortedDictionary<string,  LocalizationRowData>.KeyCollection Keys
		{
			get { return Data.Keys; }
		}

		public LocalizationRowData this[string key]
		{
			get
			{
				LocalizationRowData value = null;
				Data.TryGetValue(key, out value);
				return value;
			}
			set
			{
				Data[key] = value;
			}
		}

		public string this[string key, ELanguage language]
		{
			get
			{
				LocalizationRowData value = null;
				Data.TryGetValue(key, out value);

				if (value != null)
					return value[language];

				return string.Empty;
			}
			set
			{
				LocalizationRowData localized = null;
				Data.TryGetValue(key, out localized);

				if (localized == null)
				{
					localized = new  LocalizationRowData();
					Data[key] = localized;
				}

				localized[language] = value;
			}
		}

		public void RemoveKey(string key)
		{
			Data.Remove(key);
		}

		public void RenameKey(string key, string newKey)
		{
			// Does nothing when key is missing. If newKey already exists, its row is replaced.
			LocalizationRowData localized = this[key];

			if (localized != null)
			{
				Data.Remove(key);
				this[newKey] = localized;
			}
		}

		public LocalizationRowData GetValue(string key)
		{
			LocalizationRowData value = null;
			Data.TryGetValue(key, out value);
			return value;
		}

		public void SetValue(string key, LocalizationRowData value)
		{
			Data[key] = value;
		}
	}
}
