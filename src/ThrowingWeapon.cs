using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
    /// <summary>
    /// Represents a ThrowingWeapon.
    /// </summary>
    public abstract class ThrowingWeapon : ComboWeapon
    {
        /// <summary>
        /// The base size of the Projectile pool.
        /// </summary>
        public int ProjectilePoolBaseSize = 3;
        /// <summary>
        /// Projectile projectilePrefab.
        /// </summary>
        public Projectile ProjectilePrefab;

        /// <summary>
        /// The pool of Projectiles.
        /// </summary>
        List<Projectile> m_projectilePool;
        /// <summary>
        /// Indexes of projectiles which have been throwed.
        /// </summary>
        HashSet<int> m_projectilesThrowed = new HashSet<int>();
        /// <summary>
        /// Is the throw timer enabled?
        /// </summary>
        bool m_throwTimerEnabled;
        /// <summary>
        /// Timer since throw.
        /// </summary>
        float m_throwTimer;

        /// <summary>
        /// The data.
        /// </summary>
        public ThrowingWeaponData Data;

        /// <summary>
        /// The attac info.
        /// </summary>
        public ThrowingWeaponAttackInfo AttackInfo
        {
            get { return base.AttackInfo as ThrowingWeaponAttackInfo; }
            protected set { base.AttackInfo = value; }
        }

        #region MonoBehaviour Methods
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            this.Initialize(this.Data);

            // Projectile Pool
            this.m_projectilePool = new List<Projectile>();
            for (int i = 0; i < this.ProjectilePoolBaseSize; i++)
            {
                Projectile projectile = GameObject.Instantiate<Projectile>(this.ProjectilePrefab);
                projectile.gameObject.SetActive(false);
                this.m_projectilePool.Add(projectile);
            }

            // Event handlers
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, this.OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, this.OnAttackEndEventHandler);
        }
        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Event handlers
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, this.OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, this.OnAttackEndEventHandler);
        }
        /// <summary>
        /// Update
        /// </summary>
        public override void Run()
        {
            base.Run();

            this.CheckProjectilesToThrow();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks if a projectile need to be thrown.
        /// </summary>
        void CheckProjectilesToThrow()
        {
            if (this.m_throwTimerEnabled)
            {
                this.m_throwTimer += Time.deltaTime;
                for (int i = 0; i < this.AttackInfo.ThrowTimers.Length; i++)
                {
                    float timer = this.AttackInfo.ThrowTimers[i];
                    // Every throw timer that has elapsed fires in the same frame, and the
                    // overshoot is passed on so the projectile can catch up on lost time.
                    if (!this.m_projectilesThrowed.Contains(i) && this.m_throwTimer >= timer)
                    {
                        this.ThrowProjectile(i, this.m_throwTimer - timer);
                    }
                }

                // Once every index has been thrown the attack ends, which also stops the timer via
                // AttackEnd.
                if (this.Data.EndAttackWhenAllProjectilesAreThrowed &&
                    this.m_projectilesThrowed.Count == this.AttackInfo.ThrowTimers.Length)
                {
                    this.EndAttack(false);
                }
            }
        }
        /// <summary>
        /// Called when a projectile need to be throwned.
        /// </summary>
        /// <param name="index">The index of the projectile.</param>
        /// <param name="timeElapsedSinceThrow">The time elapsed since the projectile should have been thrown.</param>
        void ThrowProjectile(int index, float timeElapsedSinceThrow)
        {
            Projectile projectile = null;
            // Picks the last inactive projectile in the pool; the pool grows only when every
            // projectile is active.
            for(int i = 0; i < this.m_projectilePool.Count; i++)
            {
                Projectile pooledProjectile = this.m_projectilePool[i];
                if (!pooledProjectile.gameObject.activeSelf)
                {
                    projectile = pooledProjectile;
                }
            }

            // None found, create a new one
            if (!projectile)
            {
                projectile = GameObject.Instantiate<Projectile>(this.ProjectilePrefab);
                projectile.gameObject.SetActive(false);
                this.m_projectilePool.Add(projectile);
            }

            projectile.Owner = this.Owner;
            projectile.RelativeDamagesSource = this.RelativeDamagesSource;
            // Owner and damage source are set before activation because the projectile's OnEnable
            // starts its attack straight away.
            this.InitializeProjectile(projectile, timeElapsedSinceThrow);
            projectile.gameObject.SetActive(true);
            this.m_projectilesThrowed.Add(index);
        }

        /// <summary>
        /// Initialize projectile
        /// </summary>
        /// <param name="projectile">The projectile.</param>
        public abstract void InitializeProjectile(Projectile projectile, float timeElapsedSinceThrow);
        #endregion

        #region Event Handlers
        /// <summary>
        /// Called when the active weapon is activated.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent attackEvent = args.Event as AttackStartEvent;

            if (attackEvent.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Condition:
                        this.m_projectilesThrowed.Clear();
                        this.m_throwTimer = 0.0f;
                        this.m_throwTimerEnabled = true;
                        // Called right away so throws with a timer of 0 leave on the same frame as
                        // the attack start.
                        this.CheckProjectilesToThrow();
                        break;
                }
            }
        }
        /// <summary>
        /// Called when the active weapon is deactivated.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent weaponEvent = args.Event as AttackEndEvent;

            if (weaponEvent.Weapon == this)
            {
                this.m_throwTimerEnabled = false;
            }
        }
        #endregion
    }
}
