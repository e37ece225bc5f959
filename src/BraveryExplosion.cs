/*
 * Drives the visuals and hit window of a charged melee explosion. A concentrate effect is shown
 * from attack preparation start until preparation end. The explosion effect is shown from attack
 * start until attack end. Handlers are added in Awake and removed in OnDestroy, so they keep
 * listening while the object is disabled. Each handler ignores events for other weapons. At
 * AttackStart a timer is reset and enabled, and Run advances it and calls Desactivate once it
 * passes ColliderActivationDuration.
 */
using UnityEngine;

namespace Pankapu
{
    public class BraveryExplosion : MeleeWeapon
    {
        public GameObject ConcentrateFX;
        public GameObject ExplosionFX;
        /// <summary>
        /// Seconds after AttackStart before Run starts calling Desactivate.
        /// </summary>
        public float ColliderActivationDuration;

        protected float m_colliderActivationTimer;
        protected bool m_colliderActivationTimerEnabled = false;

        protected override void Awake()
        {
            base.Awake();

            // All four handlers are registered only at Display priority, so the switches below
            // only ever reach their Display case.
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Display, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Display, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Display, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Display, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
        }

        
        public override void Run()
        {
            base.Run();
            // Flip flip
            if (ConcentrateFX.activeInHierarchy)
            {
                // Cancels any mirroring from parents: with a parent x scale of -1 and local x of
                // 1, the world x is -1, so local becomes -1 and world x becomes 1.
                if (ConcentrateFX.transform.lossyScale.x < 0)
                {
                    Vector3 scale = ConcentrateFX.transform.localScale;
                    scale.x *= -1;
                    ConcentrateFX.transform.localScale = scale;
                }
            }


            if (m_colliderActivationTimerEnabled)
            {
                // Counts with Time.deltaTime, so the window is in seconds regardless of frame
                // rate.
                m_colliderActivationTimer += Time.deltaTime;
                // Strictly greater, so the duration must be fully exceeded before the collider
                // window closes.
                if (m_colliderActivationTimer > ColliderActivationDuration)
                {
                    Desactivate();
                }
            }
        }


        private void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
        {
            AttackPreparationStartEvent e = (AttackPreparationStartEvent)args.Event;

            if (e.Weapon == this)
            {
                ConcentrateFX.SetActive(true);
            }
        }

        private void OnAttackPreparationEndEventHandler(PankapuEventArgs args)
        {
            AttackPreparationEndEvent e = (AttackPreparationEndEvent)args.Event;

            if (e.Weapon == this)
            {
                ConcentrateFX.SetActive(false);
            }
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = (AttackStartEvent)args.Event;

            if (e.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Condition:
                        break;
                    case EventDispatcher.EPriority.Display:
                        // The timer is reset before it is enabled, so every attack gets a full
                        // window even if the previous one was still counting.
                        m_colliderActivationTimer = 0;
                        m_colliderActivationTimerEnabled = true;
                        ExplosionFX.SetActive(true);
                        break;
                    case EventDispatcher.EPriority.GameFlow:
                        break;
                    case EventDispatcher.EPriority.Modifier:
                        break;
                }
            }
        }

        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent e = (AttackEndEvent)args.Event;
            if (e.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Condition:
                        break;
                    case EventDispatcher.EPriority.Display:
                        // Only the effect is hidden here; the collider window is closed by the
                        // timer in Run, not by this event.
                        ExplosionFX.SetActive(false);
                        break;
                    case EventDispatcher.EPriority.GameFlow:
                        break;
                    case EventDispatcher.EPriority.Modifier:
                        break;
                }
            }
        }
    }
}
