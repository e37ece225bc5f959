/*
 * A melee weapon that aims by itself. Each Run it scans a box from the weapon's position to the
 * screen edge it faces, Height tall, for the nearest in-game opponent with no ObstacleLayer
 * collider on the line to it, and keeps the detached Targeting marker on that opponent, easing the
 * marker across when the target changes. When activated it hits that opponent directly and repeats
 * the hit per combo step with a 0.08 second gap. The event handlers suspend the search while
 * another of the owner's attack-locking weapons is attacking or an aegis change has started, and
 * reset the hit sequence when this weapon's own attack ends.
 */
using UnityEngine;

namespace Pankapu
{
    public class ArdourBow : MeleeWeapon
    {
        public override bool OverrideHit
        {
            get
            {
                return true;
            }
        }

        public override bool OverrideColliderActivation
        {
            get
            {
                return true;
            }
        }

        public LayerMask ObstacleLayer = 0;
        public float Height = 6f;

        public Actor NearestOpponent { get; set; }
        public ActorCollider NearestOpponentCollider { get; set; }

        /// <summary>
        /// Buffer for Physics2D.OverlapAreaNonAlloc; overlaps beyond its 50 entries are not
        /// returned.
        /// </summary>
        protected Collider2D[] m_hits = new Collider2D[50];
        public GameObject Targeting = null;
        bool m_tweenEnabled = false;
        float m_tweenTimer = 0f;
        Vector3 m_tweenStartPosition = Vector3.zero;
        Vector3 m_tweenTargetPosition = Vector3.zero;
        Player m_player = null;
        /// <summary>
        /// Number of the owner's other attack-locking weapons mid-attack: raised on their attack
        /// start, lowered on their attack end.
        /// </summary>
        int OtherWeaponAttackingCount { get; set; }
        bool m_isChangingAegis = false;

        /// <summary>
        /// Hits already dealt in the current combo step; nonzero while a repeat sequence is
        /// running.
        /// </summary>
        int m_comboHitCount = 0;
        bool m_multipleHitTimerEnabled = false;
        float m_multipleHitTimerProgress = 0f;

        /// <summary>
        /// The search runs only when no other locking weapon is attacking, no repeat sequence is
        /// running, Ardour is the current aegis and no aegis change is pending; while false,
        /// NearestOpponent keeps whatever value it last had, including null set by the handlers.
        /// </summary>
        public bool ComputeTarget
        {
            get
            {
                return OtherWeaponAttackingCount == 0 && m_comboHitCount == 0 && m_player.CurrentAegis.AegisType == EAegisType.Ardour && !m_isChangingAegis;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            m_player = Owner as Player;
            // Unparented so the marker's world position is set directly and is not carried by the
            // weapon's own transform.
            Targeting.transform.parent = null;

        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Only set true by the aegis-change handler, so re-enabling the weapon is what ends
            // that suspension.
            m_isChangingAegis = false;
            EventDispatcher.Singleton.addEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Display, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Display, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
        }

        public override void Run()
        {
            base.Run();

            if (m_tweenEnabled)
            {
                m_tweenTimer += Time.deltaTime;
                // The eased value is clamped to 1, and the tween stops on the frame it reaches 1.
                float t = Mathf.Min(1f, Pankapu.Helper.Math.EaseInOutCubic(m_tweenTimer, 0f, 1f, 0.1f));
                Targeting.transform.position = m_tweenStartPosition + t * (m_tweenTargetPosition - m_tweenStartPosition);
                if (t == 1f)
                {
                    m_tweenEnabled = false;
                }
            }
            Actor prevOpponent = NearestOpponent;
            if (ComputeTarget)
            {
                float minDistance = float.PositiveInfinity;
                NearestOpponent = null;
                // The box spans half of Height below and above the weapon: with Height 6 and y 2
                // it covers y -1 to 5, horizontally from the weapon to the world x of the right or
                // left screen edge.
                Vector2 startPoint = new Vector2(Position.x, Position.y - Height / 2f);
                Vector2 endPoint = new Vector2(
                    LookingToTheRight ?
                        Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x :
                        Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height)).x,
                    Position.y + Height / 2f
                    );
                int count = Physics2D.OverlapAreaNonAlloc(startPoint, endPoint, m_hits);
                for (int i = 0; i < count; i++)
                {
                    Collider2D hit = m_hits[i];
                    Actor opponent;
                    ActorCollider collider;
                    if (IsAnOpponent(hit, out opponent, out collider))
                    {
                        if (opponent.IsInGame)
                        {
                            Vector3 endPosition = collider.Collider.bounds.center;
                            float distance = (endPosition - Position).magnitude;
                            // The obstacle linecast runs only for candidates nearer than the best
                            // so far, and distance is measured to the collider's centre.
                            if (distance < minDistance)
                            {
                                if (!Physics2D.Linecast(Position, endPosition, ObstacleLayer))
                                {
                                    minDistance = distance;
                                    NearestOpponent = opponent;
                                    NearestOpponentCollider = collider;
                                }
                            }
                        }
                    }
                }
            }
            if (NearestOpponent)
            {
                Vector3 position = NearestOpponentCollider.Collider.bounds.center;
                // A newly shown marker snaps to the target; the same target is followed directly,
                // or by updating the running tween's end point; a new target starts a tween from
                // the marker's current position.
                if (!Targeting.activeSelf)
                {
                    Targeting.SetActive(true);
                    Targeting.transform.position = position;
                    m_tweenEnabled = false;
                }
                else
                {
                    if (prevOpponent == NearestOpponent)
                    {
                        if (!m_tweenEnabled)
                        {
                            Targeting.transform.position = position;
                        }
                        else
                        {
                            m_tweenTargetPosition = position;
                        }
                    }
                    else
                    {
                        m_tweenEnabled = true;
                        m_tweenTimer = 0f;
                        m_tweenStartPosition = Targeting.transform.position;
                        m_tweenTargetPosition = position;
                    }
                }
                // After a repeat hit the weapon stays inactive for just over 0.08 seconds, then
                // Activate readies the next hit.
                if (m_multipleHitTimerEnabled)
                {
                    m_multipleHitTimerProgress += Time.deltaTime;
                    if (m_multipleHitTimerProgress > 0.08f)
                    {
                        m_multipleHitTimerEnabled = false;
                        Activate();
                    }
                }
                // One hit per activation, with CurrentComboIndex + 1 hits per step: at index 2,
                // counts 1 and 2 start the repeat timer and count 3 resets to 0; at index 0 a
                // single hit resets at once. The search is off while the count is nonzero, so all
                // hits land on the same opponent.
                if (IsActivated)
                {
                    Hit(EWeaponHitType.Actor, NearestOpponent, NearestOpponentCollider.Collider);
                    Desactivate();
                    m_comboHitCount++;
                    if (m_comboHitCount < CurrentComboIndex + 1)
                    {
                        m_multipleHitTimerEnabled = true;
                        m_multipleHitTimerProgress = 0f;
                    }
                    else
                    {
                        m_comboHitCount = 0;
                    }
                }
            }
            else
            {
                // With no opponent the marker is hidden.
                Targeting.SetActive(false);
            }
        }

        #region EventHandler
        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = args.Event as AttackStartEvent;
            // Only counts the same owner's other weapons that lock attacks, and drops the current
            // target at once.
            if (e.Weapon.Owner == Owner && e.Weapon != this && e.Weapon.AttackLockAttack)
            {
                OtherWeaponAttackingCount++;
                NearestOpponent = null;
            }
        }

        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent e = args.Event as AttackEndEvent;
            if (e.Weapon == this)
            {
                // Ending this weapon's own attack cancels any pending repeat hits.
                m_comboHitCount = 0;
                m_multipleHitTimerEnabled = false;
            }
            else
            {
                if (e.Weapon.Owner == Owner && e.Weapon.AttackLockAttack)
                {
                    OtherWeaponAttackingCount--;
                }
            }
        }

        private void OnAegisChangeStartEventHandler(PankapuEventArgs args)
        {
            // Not filtered by actor: any aegis change start suspends the search until the next
            // OnEnable.
            m_isChangingAegis = true;
            NearestOpponent = null;
        }
        #endregion
    }
}
