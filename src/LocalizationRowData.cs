/*
 * One localized text row: a group, one string per language held in a sorted dictionary, and a
 * Translated flag. Unity stores the languages and strings as two parallel lists, which are rebuilt
 * into the dictionary after loading.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pankapu
{
    [Serializable]
    public class LocalizationRowData : IEnumerable, ISerializationCallbackReceiver
    {
        [SerializeField]
        private System.Collections.Generic.List<ELanguage> m_keys = new System.Collections.Generic.List<ELanguage>();
        [SerializeField]
        private System.Collections.Generic.List<string> m_values = new System.Collections.Generic.List<string>();

        public ELocalizationGroup Group;
        public bool Translated = false;

        private System.Collections.Generic.SortedDictionary<ELanguage, string> Data = new System.Collections.Generic.SortedDictionary<ELanguage, string>();

        public string this[ELanguage language]
        {
            get
            {
                string value;
                // A language without an entry reads as an empty string.
                return Data.TryGetValue(language, out value) ? value : string.Empty;
            }
            set
            {
                // Compares against the current text, which is empty when the language has none.
                var isModified = (value != this[language]);
                Data[language] = value;

                // Setting the same text marks the row as translated, and changing it clears the
                // flag. Example: with fr at Bonjour, setting Bonjour gives true and setting Salut
                // gives false.
                Translated = !isModified;
            }
        }

        public void Clear()
        {
            // Translated is left as it was.
            Data.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            // Yields key-value pairs ordered by the languages' enum values.
            return Data.GetEnumerator();
        }

        public void OnBeforeSerialize()
        {
            m_keys.Clear();
            m_values.Clear();

            foreach (var kvp in Data)
            {
                m_keys.Add(kvp.Key);
                m_values.Add(kvp.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Data = new System.Collections.Generic.SortedDictionary<ELanguage, string>();

            // Pairs up to the length of the shorter list; a repeated language makes Add throw.
            for (var i = 0; i != Math.Min(m_keys.Count, m_values.Count); i++)
                Data.Add(m_keys[i], m_values[i]);
        }
    }
}
