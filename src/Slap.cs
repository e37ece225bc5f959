/*
 * A stationary enemy actor has a melee weapon and life points set from a serialized field. When a
 * hit from its own weapon is marked as blocked, it starts a dizziness action on itself with the
 * hit's target as the source, so blocking its slap stuns it.
 */
using UnityEngine;

namespace Pankapu
{
    public class Slap : Actor
    {
        public MeleeWeapon Weapon;
        public int LifePoints = 100;

        public LifePointsFeature LifePointsFeature { get; protected set; }

        public override EActorType ActorType
        {
            get { return EActorType.Enemy; }
        }

        public override EActorID ActorID
        {
            get { return EActorID.Slap; }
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
            // The minimum of int.MinValue lets life points go negative; IsDead treats any value at
            // or below zero as dead.
            LifePointsFeature.Initialize(LifePoints, int.MinValue, LifePoints);
        }

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent _event = args.Event as WeaponHitEvent;
            // Reacts only to hits from its own weapon that are already marked as blocked when this
            // condition-priority handler runs.
            if (_event.Weapon == Weapon && _event.IsBlocked)
            {
                new DizzinessAction(this) { Source = _event.Target, Reason = EDizzinessReason.Undefined }.Start();
            }
        }

        #endregion
    }
}
