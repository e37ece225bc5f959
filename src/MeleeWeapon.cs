using UnityEngine;

namespace Pankapu
{
    /// <summary>
    /// Represents an Melee weapon.
    /// </summary>
    public class MeleeWeapon : HittingWeapon
    {
        /// <summary>
        /// The data.
        /// </summary>
        public MeleeWeaponData Data;

        #region MonoBehaviour Methods

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Melee weapons load their data once in Awake, unlike projectiles, which reload it on
            // every enable.
            this.Initialize(this.Data);
        }
        #endregion
    }
}
