/*
 * An enemy actor takes its speed and life points from a data asset and begins by blocking every
 * weapon hit aimed at it. It listens for weapon hits at modifier priority. While invulnerable, it
 * marks each hit on itself as blocked. A hit from a weapon flagged BraveryCrystalDestructor also
 * ends the invulnerability permanently and shrinks the collider. The actor counts as dead once its
 * life points reach zero or below.
 */
using UnityEngine;

namespace Pankapu
{
    public class CrystalGelath : MovableActor
    {
        public SimpleEnemyData Data;
        public BoxCollider2D Collider;
        /// <summary>
        /// Only a hit from a crystal-destroying weapon clears this, and nothing here sets it back
        /// to true.
        /// </summary>
        private bool m_invulnerable = true;

        public LifePointsFeature LifePointsFeature { get; protected set; }

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.CrystalGelath; }
        }

        public override bool IsDead
        {
            get { return LifePointsFeature.Value <= 0; }
        }

        protected override void Awake()
        {
            base.Awake();
            LifePointsFeature = new LifePointsFeature(this);
        }

        protected override void Initialize()
        {
            Speed = Data.Speed;
            // The minimum is int.MinValue, so life points can drop below zero without clamping;
            // IsDead treats any value at or below zero as dead.
            LifePointsFeature.Initialize(Data.LifePoints, int.MinValue, Data.LifePoints);
        }

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent _event = args.Event as WeaponHitEvent;
            if (_event.Target == this && m_invulnerable)
            {
                // The flag is set before the weapon check, so the hit that breaks the crystal is
                // itself blocked too.
                _event.IsBlocked = true;
                if (_event.Weapon.BraveryCrystalDestructor)
                {
                    m_invulnerable = false;
                    // The box height becomes 0.8 and the next line sets the vertical offset to
                    // half of that, 0.4, which keeps the bottom edge of the box at the local
                    // origin.
                    Collider.size = new Vector2(Collider.size.x, 0.8f);
                    Collider.offset = new Vector2(Collider.offset.x, Collider.size.y / 2);
                }
            }
        }

        #endregion
    }
}
