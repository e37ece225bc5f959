/*
 * Makes a melee weapon throw the sword forward along local x and bring it back. An AttackStart for
 * this weapon starts a short launch delay. When the delay ends, the renderers are shown, the start
 * x is recorded, the weapon is activated and the attack timer begins. Over AttackDuration the x
 * offset eases out toward AttackRange in the first half and back in the second. At the end the
 * sword is hidden and the attack is ended with EndAttack(false).
 */
using UnityEngine;

namespace Pankapu
{
    public class BraverySwordThrow : MeleeWeapon
    {
        public SpriteRenderer[] Renderers;

        public float AttackDuration = 1.0f;
        /// <summary>
        /// Offset reached at the midpoint of the throw, in the weapon's local x units.
        /// </summary>
        public float AttackRange = 6.0f;



        /// <summary>
        /// Seconds between AttackStart and the sword appearing and becoming active.
        /// </summary>
        public float LaunchTimerDuration = 0.13f;

        private bool m_launchTimerEnabled = false;
        private float m_launchTimer;


        /// <summary>
        /// Local x at launch; the throw offset is added to this, not to the current position.
        /// </summary>
        private float m_startPosition;
        private bool m_attackTimerEnabled = false;
        private float m_attackTimer;

        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
        }


        public override void Run()
        {
            base.Run();

            // Launch timer
            if (m_launchTimerEnabled)
            {
                m_launchTimer += Time.deltaTime;
                if (m_launchTimer > LaunchTimerDuration)
                {
                    m_launchTimerEnabled = false;

                    RenderersEnabled = true;

                    m_startPosition = LocalPosition.x;

                    m_attackTimerEnabled = true;
                    m_attackTimer = 0;

                    Activate();

                }
            }

            // Attack Timer
            if (m_attackTimerEnabled)
            {
                m_attackTimer += Time.deltaTime;

                float t;
                // The first half uses time since launch and the second half uses time since the
                // midpoint, each over half the duration; with AttackDuration 1.0, at 0.7 s the
                // second branch is given 0.2 of 0.5.
                if (m_attackTimer < AttackDuration / 2)
                {
                    t = Helper.Math.EaseOutCubic(m_attackTimer, 0.0f, 1.0f, AttackDuration / 2, true);
                }
                else
                {
                    t = Helper.Math.EaseInCubic(m_attackTimer - AttackDuration / 2, 1.0f, -1.0f, AttackDuration / 2, true);
                }

                // Clamped to [0, 1] so the sword stays between the start and start + AttackRange;
                // with AttackRange 6, t = 0.5 places it 3 units out.
                t = Mathf.Max(0.0f, Mathf.Min(1.0f, t));

                LocalPosition = new Vector3(m_startPosition + t * AttackRange, LocalPosition.y, LocalPosition.z);

                // Checked after moving, so the last frame still positions the sword before it is
                // hidden.
                if (m_attackTimer > AttackDuration)
                {
                    RenderersEnabled = false;

                    m_attackTimerEnabled = false;
                    EndAttack(false);
                }
            }
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = (AttackStartEvent)args.Event;

            if (e.Weapon == this)
            {
                m_launchTimerEnabled = true;
                m_launchTimer = 0;
            }
        }

        /// <summary>
        /// Write-only; sets every renderer to the same state.
        /// </summary>
        private bool RenderersEnabled
        {
            set
            {
                for (int i = 0; i < Renderers.Length; i++)
                {
                    Renderers[i].enabled = value;
                }
            }
        }
    }
}
