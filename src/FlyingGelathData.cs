/*
 * Asset holding a throwing weapon, life points (default 100) and speed (default 3).
 */
using System;

using UnityEngine;

namespace Pankapu
{
    [Serializable]
    public class FlyingGelathData : ScriptableObject
    {
        public ThrowingWeaponData Weapon;
        public int LifePoints = 100;
        public float Speed = 3;
    }
}
