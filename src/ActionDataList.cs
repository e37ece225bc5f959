/*
 * Keeps a list of action data in a form Unity can store. Before serialization each entry writes
 * itself to a byte array, and after deserialization the factory rebuilds every entry from its
 * bytes. Unity stores only the byte records, while m_data is the live array used by the indexer
 * and Length.
 */
using System;
using System.IO;

using UnityEngine;

namespace Pankapu {
    [Serializable]
    public class ActionDataList : ISerializationCallbackReceiver
    {
        [Serializable]
        private class SerializedActionData
        {
            public byte[] Bytes;
        }

        [SerializeField]
        private SerializedActionData[] m_serializedActions = new SerializedActionData[0];

        /// <summary>
        /// Starts empty, so a new list has Length 0.
        /// </summary>
        protected IAbstractActionData[] m_data = new IAbstractActionData[0];     

        public IAbstractActionData this[int index]
        {
            get { return m_data[index]; }
            set { m_data[index] = value; }
        }

        public int Length
        {
            get { return m_data != null ? m_data.Length : 0; }
        }

        public void OnBeforeSerialize()
        {
            // The byte records are rebuilt from scratch on each save, one per entry, in index
            // order.
            m_serializedActions = new SerializedActionData[m_data.Length];
            for (var i = 0; i < m_data.Length; i++)
            {
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                m_data[i].Write(writer);

                var serializedData = new SerializedActionData();
                serializedData.Bytes = stream.ToArray();
                m_serializedActions[i] = serializedData;

                stream.Close();
            }
        }

        public void OnAfterDeserialize()
        {
            m_data = new IAbstractActionData[m_serializedActions.Length];
            for (var i = 0; i < m_serializedActions.Length; i++)
            {
                var serializedData = m_serializedActions[i];
                MemoryStream stream = new MemoryStream(serializedData.Bytes);
                BinaryReader reader = new BinaryReader(stream);
                // Each record begins with the type int written by the base Write, which lets the
                // factory pick the subclass.
                IAbstractActionData data = AbstractActionDataFactory.Factory(reader);

                m_data[i] = data;
                stream.Close();
            }
        }
        
    }

}
