/*
 * Steers the flying enemy each frame. It throws at the player when a weapon rectangle around it
 * overlaps the player's collider, waits a random 1.5 to 2 seconds between throws, and otherwise
 * moves inside a patrol rectangle. The patrol rectangle is converted to world space once in Awake,
 * so it stays where the enemy was placed, while the weapon rectangle is converted every frame and
 * follows the enemy. Horizontal motion follows the facing and reverses at the patrol's side edges,
 * and vertical motion bounces between its top and bottom edges. Being hit makes it turn once to
 * face the player.
 */
using UnityEngine;
using Pankapu.Helper;

namespace Pankapu {
    public class FlyingGelathController : ActorController
    {
        public FlyingGelath Actor;
        /// <summary>
        /// Given in local space and fixed to world space once in Awake.
        /// </summary>
        public Rect PatrolZone = new Rect(0, 0, 8f, 1f);
        public Rect WeaponRange = new Rect(0, 0, 5f, 5f);
        public FlyingActorBehaviour Behaviour;

        private bool m_pauseBetweenAttackTimerEnabled = false;
        /// <summary>
        /// Cooldown state: the timer counts up while enabled and is compared against a duration
        /// chosen at random after each throw.
        /// </summary>
        private float m_pauseBetweenAttackTimer = 0;
        private float m_pauseBetweenAttackTimerDuration = 0;
        /// <summary>
        /// Set by a hit on this actor and consumed on the next frame the actor is moving.
        /// </summary>
        private bool m_turnToTarget = false;

        public Rect WorldPatrolZone { get; protected set; }

        protected override void Awake()
        {
            base.Awake();
            WorldPatrolZone = Math.ConvertFromLocalToWorldSpace(m_transform, PatrolZone);
        }

        protected override void Start()
        {
            base.Start();
            // The weapon's reachability check cancels every attack while its target is null, so
            // the player must be assigned before throws can start.
            Actor.Weapon.Target = UnitySingleton<GameManager>.Singleton.Player;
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
            if (_event.Target == Actor)
            {
                m_turnToTarget = true;
            }
        }

        #endregion

        public override void PreRun()
        {
            base.PreRun();

            if (m_pauseBetweenAttackTimerEnabled)
            {
                // The cooldown ends on the frame its elapsed time reaches the duration, so the
                // range check below can fire a new throw in that same frame.
                m_pauseBetweenAttackTimer += Time.deltaTime;
                if (m_pauseBetweenAttackTimer >= m_pauseBetweenAttackTimerDuration)
                {
                    m_pauseBetweenAttackTimerEnabled = false;
                }
            }

            if (!m_pauseBetweenAttackTimerEnabled)
            {
                Rect ourWeaponRange = Math.ConvertFromLocalToWorldSpace(m_transform, WeaponRange);
                var playerBounds = UnitySingleton<GameManager>.Singleton.Player.BoxCollider.bounds;
                // Bounds are stored as center and size, while Rect takes its minimum corner; for
                // example, center (3, 1) with size (1, 2) becomes Rect(2.5, 0, 1, 2).
                Rect playerRect = new Rect(playerBounds.center.x - (playerBounds.size.x / 2),
                                           playerBounds.center.y - (playerBounds.size.y / 2),
                                           playerBounds.size.x, playerBounds.size.y);

                if (ourWeaponRange.Overlaps(playerRect))
                {
                    if (!m_pauseBetweenAttackTimerEnabled)
                    {
                        // The cooldown restarts after every call to Use, whatever the weapon then
                        // does with the attack.
                        Actor.Weapon.Use();
                        m_pauseBetweenAttackTimer = 0;
                        m_pauseBetweenAttackTimerDuration = Random.Range(1.5f, 2f);
                        m_pauseBetweenAttackTimerEnabled = true;
                    }
                }
            }


            // Movement resumes only when no attack is in progress.
            if (!Actor.Weapon.IsAttacking && !Actor.IsMoving)
            {
                Actor.StartMovement();
            }

            if (Actor.IsMoving)
            {
                if (m_turnToTarget)
                {
                    Actor.SetOrientation(UnitySingleton<GameManager>.Singleton.Player.Position.x > Position.x);
                    m_turnToTarget = false;
                }

                // Facing reverses only while the actor is outside a side edge and still heading
                // away from the zone, so it does not flip back and forth on later frames while it
                // is outside.
                if (Actor.Position.x < WorldPatrolZone.min.x && !LookingToTheRight || Actor.Position.x > WorldPatrolZone.max.x && LookingToTheRight)
                {
                    Actor.SetOrientation(!LookingToTheRight);
                }

                // A vertical factor of zero becomes 1, so the first moving frame heads upward.
                // After that, the sign flips only past the top or bottom edge while still heading
                // outward; for example, y above max with a factor of 1 becomes -1.
                bool needsToFlipY = (Actor.Position.y < WorldPatrolZone.min.y && Behaviour.SpeedFactor.y < 0) ||
                                    (Actor.Position.y > WorldPatrolZone.max.y && Behaviour.SpeedFactor.y > 0);
                Behaviour.SpeedFactor = new Vector2(Actor.LookingToTheRight ? 1f : -1f,
                        Behaviour.SpeedFactor.y == 0 ? 1f : (needsToFlipY ? -Behaviour.SpeedFactor.y : Behaviour.SpeedFactor.y));
            }
            else
            {
                // Stopping zeroes both factors, so on the next moving frame the vertical direction
                // restarts at +1, whatever it was before.
                Behaviour.SpeedFactor = new Vector2(0, 0);
            }
        }
    }
}
