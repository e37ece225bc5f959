/*
 * Launches fireball projectiles that orbit this weapon whenever the aegis's charged special weapon
 * starts an attack. A running attack is ended first, so each charged attack restarts the
 * satellites. InitializeProjectile copies the aegis references and orbit settings into each
 * projectile and places it at this transform.
 */
using UnityEngine;
namespace Pankapu
{
    public class FireballSatellite : ThrowingWeapon
    {
        public BraveryAegis Aegis;
        public Renderer AegisRenderer;

        public float Radius;
        public float VerticalOffset;
        public float VerticalPhaseMultiplier;
        public float Speed;

        public int BackSortingOrder;
        public int FrontSortingOrder;

        protected override void Awake()
        {
            base.Awake();

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
        }

        public override void InitializeProjectile(Projectile projectile, float timeElapsedSinceThrow)
        {
            // The projectile must be a FireballSatelliteFXItem; the fields below are set on the
            // cast result.
            FireballSatelliteFXItem fireballSatelliteItem = projectile as FireballSatelliteFXItem;

            fireballSatelliteItem.Aegis = Aegis;
            fireballSatelliteItem.AegisRenderer = AegisRenderer;
            // This transform becomes the orbit centre, so the satellites follow the weapon as it
            // moves.
            fireballSatelliteItem.Container = transform;
            fireballSatelliteItem.transform.position = transform.position;
            fireballSatelliteItem.Radius = Radius;
            fireballSatelliteItem.VerticalOffset = VerticalOffset;
            fireballSatelliteItem.VerticalPhaseMultiplier = VerticalPhaseMultiplier;
            fireballSatelliteItem.Speed = Speed;
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = (AttackStartEvent)args.Event;

            if (e.Weapon == Aegis.ChargedSpecialWeapon)
            {
                if (IsAttacking)
                {
                    EndAttack(false);
                }
                StartAttack();
            }
        }
    }
}
