using UnityEngine;

namespace Pankapu
{
    /// <summary>
    /// Represents a projectile
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class Projectile : HittingWeapon
    {
        /// <summary>
        /// The data.
        /// </summary>
        public ProjectileData Data;

        #region Properties
        /// <summary>
        /// Defines if it is a projectile.
        /// </summary>
        public override bool IsProjectile
        {
            get { return true; }
        }
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// OnEnable
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            // Projectiles are pooled and re-enabled, so data and attack state are reset on each
            // enable before the attack starts.
            this.Initialize(this.Data);

            // Projectile registers the Condition-priority WeaponHit handler on enable and removes
            // it on disable, so a pooled, inactive projectile does not react to hits.
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, this.OnWeaponHitEventHandler);

            this.StartAttack();
        }
        /// <summary>
        /// OnDisable
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, this.OnWeaponHitEventHandler);
        }
        #endregion

        /// <summary>
        /// Called when an impact occurs.
        /// </summary>
        protected virtual void Impact()
        { }

        /// <summary>
        /// Called when a weapon attack hits an Actor.
        /// </summary>
        /// <param name="args">The event.</param>
        void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent weaponHitEvent = args.Event as WeaponHitEvent;

            // A projectile ends when it hits something or when it is itself the target, e.g.
            // destroyed by a melee attack that can destroy projectiles.
            if (weaponHitEvent.Weapon == this ||
                weaponHitEvent.Target == this)
            {

                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Condition:
                        this.Impact();
                        this.EndAttack(false);
                        break;
                }
            }
        }
    }
}
