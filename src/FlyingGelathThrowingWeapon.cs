/*
 * A throwing weapon aims a lobbed projectile at a target actor. At validator priority it cancels
 * its own attack starts when no launch velocity can reach the target's height. When a projectile
 * is launched, it recomputes the velocity and passes that velocity and the gravity to the
 * projectile. The vertical launch speed is fixed by the apex height, and the horizontal speed
 * covers the horizontal gap in the time the projectile takes to reach the target's height, capped
 * in magnitude.
 */
using UnityEngine;

namespace Pankapu
{
    public class FlyingGelathThrowingWeapon : ThrowingWeapon
    {
        /// <summary>
        /// Negative means downward; the same value is given to each projectile so that its flight
        /// matches the computed arc.
        /// </summary>
        public float Gravity = -25;
        public float ThrowHeight = 2f;
        public float MaxProjectileVelocity = 12f;
        public Actor Target { get; set; }

        /// <summary>
        /// Written by both the reachability check and the launch; it keeps the last successfully
        /// computed velocity.
        /// </summary>
        private Vector2 m_projectileVelocity = new Vector2();

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Validator, OnAttackStartEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Validator, OnAttackStartEventHandler);
        }

        void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent _event = args.Event as AttackStartEvent;
            if (_event.Weapon == this)
            {
                if (!isTargetReachable())
                {
                    _event.IsCancelled = true;
                }
            }
        }

        #endregion

        private bool isTargetReachable()
        {
            if (Target != null)
            {
                if (computeVelocity(ref m_projectileVelocity))
                {
                    return true;
                }
            }
            return false;
        }
        private bool computeVelocity(ref Vector2 velocity)
        {
            // The vertical speed whose apex is ThrowHeight above the launch point: with gravity
            // -25 and height 2, the result is sqrt(100) = 10.
            Vector2 v0 = new Vector2(0, Mathf.Sqrt(2 * ThrowHeight * -Gravity));
            float yDistance = Target.BoxCollider.bounds.center.y - transform.position.y;
            // This is the discriminant of (Gravity/2)t² + v·t − yDistance = 0. A negative value
            // means the target is higher than the apex, so the method reports it as unreachable.
            float delta = v0.y * v0.y + 2 * Gravity * yDistance;
            if (delta >= 0)
            {
                float squareRoot = Mathf.Sqrt(delta);
                float t1 = (-v0.y + squareRoot) / Gravity;
                float t2 = (-v0.y - squareRoot) / Gravity;
                float airTime = 0;
                // If both crossings come after launch, the earlier one (on the way up) is used.
                // Example: v = 10, g = -25, yDistance = 0 gives t1 = 0 and t2 = 0.8, so the else
                // branch takes 0.8.
                if (t1 > 0 && t2 > 0)
                {
                    airTime = Mathf.Min(t1, t2);
                }
                else if (t1 > 0)
                {
                    airTime = t1;
                }
                else
                {
                    airTime = t2;
                }
                // The horizontal speed covers the horizontal gap in the air time; for example, a
                // gap of 4 in 0.8 seconds gives 5. Anything faster than MaxProjectileVelocity is
                // capped, so distant targets get a shorter throw.
                v0.x = (Target.BoxCollider.bounds.center.x - transform.position.x) / airTime;
                if (Mathf.Abs(v0.x) > MaxProjectileVelocity)
                {
                    v0.x = Mathf.Sign(v0.x) * MaxProjectileVelocity;
                }
                velocity = v0;
                return true;
            }
            return false;
        }


        public override void InitializeProjectile(Projectile projectile, float timeElapsedSinceThrow)
        {
            // The velocity is recomputed at launch because the target may have moved; the result
            // is ignored, so if no solution exists now, the last computed velocity is used.
            computeVelocity(ref m_projectileVelocity);
            FlyingGelathProjectile _projectile = projectile as FlyingGelathProjectile;
            _projectile.transform.position = transform.position;
            _projectile.Gravity = Gravity;
            _projectile.Velocity = m_projectileVelocity;
        }
    }
}
