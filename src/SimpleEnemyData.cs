/*
 * Asset with a melee weapon, life points and speed, defaulting to 100 and 3. Its serialization
 * callbacks do nothing, so only Unity's default field storage applies.
 */
using System;
using UnityEngine;

namespace Pankapu
{
    [Serializable]
    public class SimpleEnemyData : ScriptableObject, ISerializationCallbackReceiver
    {
        public MeleeWeaponData Weapon;


        public int LifePoints = 100;
        public float Speed = 3;

        #region Serialization

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
        }

        #endregion
    }

}
