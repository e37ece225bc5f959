/*
 * Dialog content for a chapter: each step names a left and a right character and which of them
 * speaks, a dialog holds an ordered array of steps, and a list asset maps dialog IDs to dialogs.
 * Each step carries its dialog's ID and its own position, and its translation key is built from
 * these. The dialog and the list keep those values stamped when steps are set or inserted, and
 * when a dialog is renamed or loaded. The list is stored by Unity as two parallel lists and
 * rebuilt into a sorted dictionary after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
    public enum EDialogDataProperty
    {
        LeftCharacter,
        RightCharacter,
        LeftCharacterIsSpeaking,
    }

    public class DialogCharacterData : ScriptableObject
    {
        public Sprite Sprite;
        public Color Color;

        public string TranslationKey;

    }

    [Serializable]
    public class DialogStepData
    {
        public DialogCharacterData LeftCharacter;
        public DialogCharacterData RightCharacter;

        public bool LeftCharacterIsSpeaking;


        public string DialogID { get; set; }
        public int Index { get; set; }


        /// <summary>
        /// The index is padded to three digits: dialog ID Intro with index 7 gives
        /// DIALOG_Intro_STEP_007.
        /// </summary>
        public static string GenerateTranslationKey(string dialogID, int index)
        {

            return "DIALOG_" + dialogID + "_STEP_" + index.ToString("000");
        }

        public string DialogTranslationKey
        {
            get
            {
                return GenerateTranslationKey(DialogID, Index);
            }
        }

    }

    [Serializable]
    public class DialogData
    {
        private string m_dialogId;
        public string DialogID
        {
            get
            {
                return m_dialogId;
            }
            set
            {
                m_dialogId = value;
                // Stamps the new ID on every step and renumbers the steps by position.
                for (int i = 0; i < Data.Length; i++)
                {
                    Data[i].DialogID = value;
                    Data[i].Index = i;
                }
            }
        }

        public DialogStepData[] Data = new DialogStepData[0];
        public DialogStepData this[int i]
        {
            get
            {
                return Data[i]; 

            }
            set
            {
                value.DialogID = DialogID;
                value.Index = i;
                Data[i] = value;
            }
        }

        public int Length
        {
            get { return Data.Length; }
        }

        public void Remove(int index)
        {
            // Out-of-range indices are ignored. Otherwise, later steps shift down one place and
            // the array shrinks by one.
            if (index >= 0 && index < Data.Length)
            {
                for (int i = index; i < Data.Length - 1; i++)
                {
                    Data[i] = Data[i + 1];
                }
                Array.Resize(ref Data, Data.Length - 1);
            }

        }

        public DialogStepData CreateNew(int index = -1)
        {
            // index must lie between 0 and the old length, or be -1 to append.
            Array.Resize(ref Data, Data.Length + 1);
            if (index != -1)
            {
                // Example: with three steps and index 1, the array grows to four, step 2 moves to
                // slot 3 and step 1 to slot 2, each given its new Index, and the new step fills
                // slot 1.
                for (int i = Data.Length - 1; i > index; i--)
                {
                    Data[i] = Data[i - 1];
                    Data[i].Index = i;

                }
            }

            var newIndex = index == -1 ? Data.Length - 1 : index;
            var data = new DialogStepData()
            {
                DialogID = DialogID,
                Index = newIndex
            };
            Data[newIndex] = data;
                
            return data;
        }

        
    }

    [Serializable]
    public class DialogDataList : ScriptableObject, ISerializationCallbackReceiver
    {

        /// <summary>
        /// The chapter is padded to two digits: chapter 3 gives Assets/Data/Dialog/Chapter03.asset.
        /// </summary>
        public static string GenerateAssetPath(int chapter)
        {
            return "Assets/Data/Dialog/Chapter" + chapter.ToString("00") + ".asset";
        }

        [SerializeField]
        private List<string> m_keys = new List<string>();
        [SerializeField]
        private List<DialogData> m_values = new List<DialogData>();

        private SortedDictionary<string, DialogData> Data = new SortedDictionary<string, DialogData>();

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
            Data = new SortedDictionary<string, DialogData>();

            // Pairs keys and values up to the length of the shorter list; a repeated key makes Add
            // throw.
            for (var i = 0; i != Math.Min(m_keys.Count, m_values.Count); i++)
            {
                Data.Add(m_keys[i], m_values[i]);
                // Setting DialogID also renumbers the dialog's steps, whose ID and Index are
                // properties and so are not stored by Unity.
                m_values[i].DialogID = m_keys[i];
            }
        }

        public SortedDictionary<string, DialogData>.KeyCollection Keys
        {
            get
            {
                return Data.Keys;
            }
        }

        public DialogData this[string dialogID]
        {
            
            get
            {
                // A missing ID gives null.
                DialogData data = null;
                Data.TryGetValue(dialogID, out data);
                return data;
            }

            set
            {
                value.DialogID = dialogID;
                Data[dialogID] = value;
                m_keys.Add(dialogID);
            }
        }

        public void Remove(string dialogID)
        {
            m_keys.Remove(dialogID);
            Data.Remove(dialogID);
        }

        public void Rename(string dialogID, string newDialogID)
        {
            // Nothing happens when the old ID is missing. An existing entry under the new ID is
            // replaced.
            DialogData data = this[dialogID];
            if (data != null) {
                this.Remove(dialogID);
                this[newDialogID] = data;
            }
        }

    }
}
