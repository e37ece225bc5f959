/*
 * Asset holding an animyth's aegis, index and actions, with a number ID derived from the first
 * two.
 */
using System;
using UnityEngine;

namespace Pankapu
{
    [Serializable]
    public class AnimythData : ScriptableObject
    {

        public EAegisType Aegis;
        
        public int Index;

        public ActionDataList Actions;

        public int ID
        {
            // Example: an aegis value of 2 and Index 5 give 102 * 100 + 5 = 10205. IDs stay
            // distinct only while Index is 0 to 99.
            get { return (100 + (int)Aegis) * 100 + Index; }
        }
    }


}
