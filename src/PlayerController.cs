/*
 * Reads Unity input every frame in PreRun and turns it into Player commands: horizontal movement,
 * jumping with a short re-jump window, base and special attacks with Bravery's hold-to-charge
 * timer, blocking or dodging depending on the current aegis, and aegis cycling from buttons or
 * axes. Axis inputs carry "release needed" flags so that a held axis acts once rather than every
 * frame. The event handlers end movement when any GameElementDisable event reaches Condition
 * priority, and start such a disable action on this controller when the level ends.
 */
using UnityEngine;

namespace Pankapu
{
    /// <summary>
    /// Guarantees the Player component that Awake fetches is on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(Player))]
    public class PlayerController : ActorController
    {
        protected Player m_player = null;
        public GravityActorMovementBehaviour Behaviour = null;
        /// <summary>
        /// While set, the stick cannot start movement until it returns inside the 0.25 dead zone.
        /// </summary>
        protected bool m_horizontalAxisReleaseNeeded = false;
        protected bool m_previousAegisAxisReleaseNeeded = false;
        protected bool m_nextAegisAxisReleaseNeeded = false;
        private bool m_specialAttackTimerEnabled = false;
        private float m_specialAttackTimer = 0f;
        /// <summary>
        /// Starts at negative infinity so the re-jump window stays shut until the first press sets
        /// it to 0.
        /// </summary>
        private float m_lastJumpTimer = float.NegativeInfinity;

        protected override void Awake()
        {
            base.Awake();

            m_player = GetComponent<Player>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Indicator, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Indicator, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.GameElementDisable, EventDispatcher.EPriority.Condition, OnGameElementDisableEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Condition, OnLevelEndEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Indicator, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Indicator, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.GameElementDisable, EventDispatcher.EPriority.Condition, OnGameElementDisableEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Condition, OnLevelEndEventHandler);
        }

        public override void PreRun()
        {
            base.PreRun();

            m_lastJumpTimer += Time.deltaTime;

            float joystickAxis = Input.GetAxisRaw("Horizontal");
            // Outside the 0.25 dead zone the stick starts movement, unless the player is blocking,
            // in which case it only turns the player toward the stick's side.
            if (!m_player.IsMoving)
            {
                if (m_horizontalAxisReleaseNeeded)
                {
                    if (Mathf.Abs(joystickAxis) < 0.25f)
                    {
                        m_horizontalAxisReleaseNeeded = false;
                    }
                }
                else
                {
                    if (Mathf.Abs(joystickAxis) > 0.25f)
                    {
                        if (m_player.IsBlocking)
                        {
                            m_player.LookingToTheRight = joystickAxis > 0f;
                        }
                        else
                        {
                            m_player.StartMovement();
                        }
                    }
                }
            }
            if (m_player.IsMoving)
            {
                if (Mathf.Abs(joystickAxis) < 0.25f)
                {
                    m_player.EndMovement();
                }
                else
                {
                    // The signed axis value is passed through, so an axis of -0.6 is a slower move
                    // to the left than -1.
                    Behaviour.SpeedFactor = joystickAxis;
                }
            }

            bool jumpButtonDown = Input.GetButtonDown("Jump");
            // A press restarts the timer at 0; if the player is grounded with Jump still held
            // while the timer is above 0 and under 0.15 seconds, StartJump is called again. For
            // example, pressing in the air and landing 0.1 seconds later with the button held
            // jumps on landing. The timer is incremented before this test, so the test cannot pass
            // on the frame of the press itself.
            if (jumpButtonDown || (m_player.IsGrounded && m_lastJumpTimer < 0.15f && m_lastJumpTimer > 0f && Input.GetButton("Jump")))
            {
                if (jumpButtonDown) m_lastJumpTimer = 0f;
                m_player.StartJump();
            }
            Behaviour.HoldJump = Input.GetButton("Jump");

            // Holding SpecialAttack for more than 0.3 seconds switches from a plain special attack
            // to the charged preparation. The timer is Bravery's: a switch to another aegis drops
            // it, as a switch cancels a charge.
            if (m_player.CurrentAegis.AegisType != EAegisType.Bravery) m_specialAttackTimerEnabled = false;
            if (m_specialAttackTimerEnabled)
            {
                m_specialAttackTimer += Time.deltaTime;
                if (m_specialAttackTimer > 0.3f)
                {
                    m_player.StartSpecialAttackPreparation();
                    m_specialAttackTimerEnabled = false;
                }
            }
            // The else-if chain handles one attack button per frame, with BaseAttack first; a base
            // attack ends any block before attacking.
            if (Input.GetButtonDown("BaseAttack"))
            {
                if (m_player.IsBlocking) m_player.EndBlock();
                m_player.BaseAttack();
            }
            else if (Input.GetButtonDown("SpecialAttack"))
            {
                // The charge timer only starts for Bravery on the ground; under any other aegis
                // the press does nothing here.
                if (m_player.CurrentAegis.AegisType == EAegisType.Bravery && m_player.IsGrounded)
                {
                    m_specialAttackTimer = 0f;
                    m_specialAttackTimerEnabled = true;
                }
            }
            else if (Input.GetButtonUp("SpecialAttack"))
            {
                // A release before 0.3 seconds is a tap and fires the plain special attack (on the
                // ground only; in the air it is dropped); a later release cancels the charge
                // preparation.
                if (m_specialAttackTimerEnabled)
                {
                    if (m_player.IsGrounded)
                    {
                        m_player.SpecialAttack();
                    }
                    m_specialAttackTimerEnabled = false;
                }
                else
                {
                    if (m_player.CurrentAegis.AegisType == EAegisType.Bravery)
                    {
                        m_player.CancelSpecialAttackPreparation();
                    }
                }
            }
            // Bravery blocks while Block is held and stops when it is released; Ardour calls
            // StartDodge on every frame Block is held.
            switch (m_player.CurrentAegis.AegisType)
            {
                case EAegisType.Bravery:
                    if (!m_player.IsBlocking)
                    {
                        if (Input.GetButton("Block")) m_player.StartBlock();
                    }
                    else
                    {
                        if (!Input.GetButton("Block")) m_player.EndBlock();
                    }
                    break;
                case EAegisType.Ardour:
                    if (Input.GetButton("Block")) m_player.StartDodge();
                    break;
            }

            // PreviousAegis fires above 0.5 and NextAegis below -0.5; each re-arms only after its
            // axis returns past the threshold. An axis held at 1 selects once, and dropping it to
            // 0.2 allows the next selection.
            float previousAegisAxis = Input.GetAxisRaw("PreviousAegis");
            if (m_previousAegisAxisReleaseNeeded && previousAegisAxis < 0.5f)
            {
                m_previousAegisAxisReleaseNeeded = false;
            }
            float nextAegisAxis = Input.GetAxisRaw("NextAegis");
            if (m_nextAegisAxisReleaseNeeded && nextAegisAxis > -0.5f)
            {
                m_nextAegisAxisReleaseNeeded = false;
            }
            // A button press selects even while the axis flag is set.
            if (Input.GetButtonDown("PreviousAegis") || (previousAegisAxis > 0.5f && !m_previousAegisAxisReleaseNeeded))
            {
                m_player.SelectPreviousAegis();
                m_previousAegisAxisReleaseNeeded = true;
            }
            if (Input.GetButtonDown("NextAegis") || (nextAegisAxis < -0.5f && !m_nextAegisAxisReleaseNeeded))
            {
                m_player.SelectNextAegis();
                m_nextAegisAxisReleaseNeeded = true;
            }
        }

        #region EventHandler
        /// <summary>
        /// Filters for this player's weapons at Indicator priority, but the body does nothing.
        /// </summary>
        private void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
        {
            AttackPreparationStartEvent e = args.Event as AttackPreparationStartEvent;
            if (args.Priority == EventDispatcher.EPriority.Indicator && e.Weapon.Owner == m_player)
            {

            }
        }

        private void OnAttackPreparationEndEventHandler(PankapuEventArgs args)
        {
            AttackPreparationEndEvent e = args.Event as AttackPreparationEndEvent;
            if (args.Priority == EventDispatcher.EPriority.Indicator && e.Weapon.Owner == m_player)
            {

            }
        }

        /// <summary>
        /// Not filtered by which element is disabled: any such event at Condition priority ends the
        /// player's movement.
        /// </summary>
        private void OnGameElementDisableEventHandler(PankapuEventArgs args)
        {
            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Condition:
                    m_player.EndMovement();
                    break;
            }
        }

        private void OnLevelEndEventHandler(PankapuEventArgs args)
        {
            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Condition:
                    // Starts a disable action on this controller, which raises the disable event
                    // that the handler above reacts to.
                    new GameElementDisableAction(this).Start();
                    break;
            }
        }
        #endregion
    }
}
