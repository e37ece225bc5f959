/*
 * Asset holding one language's strings for one localization group as a key-to-string dictionary,
 * with helpers that build its Resources path and its asset path. Unity stores the dictionary as
 * two parallel lists, which are filled before serialization and paired back into the dictionary
 * after loading.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Pankapu
{
    public class GameLocalizationData : ScriptableObject, ISerializationCallbackReceiver
    {
        #region Path

        /// <summary>
        /// Language is lower-cased and the group kept as named, e.g. language fr with group
        /// Common gives fr/Common.
        /// </summary>
        public static string GenerateResourcePath(ELanguage language, ELocalizationGroup group)
        {
            return language.ToString().ToLower() + "/" + group.ToString();
        }

        /// <summary>
        /// Places the resource path under a Resources folder, which matches what Resources.Load
        /// expects for GenerateResourcePath. For example, fr and Common give
        /// Assets/Localization/Resources/fr/Common.asset.
        /// </summary>
        public static string GenerateAssetPath(ELanguage language, ELocalizationGroup group)
        {
            return "Assets/Localization/Resources/" + GenerateResourcePath(language, group) + ".asset";
        }

        #endregion

        #region Serialization

        [SerializeField]
        private List<string> m_keys = new List<string>();
        [SerializeField]
        private List<string> m_values = new List<string>();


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
            Data = new Dictionary<string, string>();

            // Pairs keys and values up to the length of the shorter list; a repeated key makes Add
            // throw.
            for (var i = 0; i != Math.Min(m_keys.Count, m_values.Count); i++)
                Data.Add(m_keys[i], m_values[i]);
        }

        #endregion

        private Dictionary<string, string> Data = new Dictionary<string, string>();

        public bool TryGetValue(string key, out string value)
        {
            return Data.TryGetValue(key, out value);
        }

        public string this[string key]
        {
            get
            {
                // TryGetValue sets its out value to null on a miss, so a missing key returns null
                // rather than this empty string.
                string value = string.Empty;
                Data.TryGetValue(key, out value);

                return value;
            }

            set
            {
                // Adds the key or replaces its value.
                Data[key] = value;
            }
        }
    }
}
