/*
 * Adds an activation state to the combo weapon, which enables and disables the weapon's 2D
 * collider. Activate and Desactivate only run the WeaponActivationAction. IsActivated itself is
 * changed only by the Indicator handlers for this weapon's WeaponActivation and
 * WeaponDesactivation events. Activation happens at attack start when ActivateOnAttackStart is
 * set, or on the Spine events "colliderActive" and "colliderInactive" during an attack. Any active
 * state is dropped when the attack ends.
 */
using UnityEngine;
using Spine;

namespace Pankapu
{
	public abstract class ActivableWeapon : ComboWeapon
	{
        public bool ActivateOnAttackStart { get; protected set; }
        /// <summary>
        /// Subclasses return true to manage the collider themselves. IsActivated then tracks the
        /// state without touching the collider.
        /// </summary>
        public virtual bool OverrideColliderActivation { get { return false; } }

        private bool m_isActivated;
        public bool IsActivated 
        { 
            get { return m_isActivated; } 
            protected set
            {
                // The collider is optional; without one, only the flag changes.
                if(!OverrideColliderActivation && m_collider)
                    m_collider.enabled = value;
                m_isActivated = value;
            }
        }

        private WeaponActivationAction m_activationAction;

        protected Collider2D m_collider;


		protected ActivableWeapon() : base()
		{
			
		}

		#region Initialization Method
		protected override void Awake()
		{
            base.Awake();

			m_collider = GetComponent<Collider2D>();
            // Runs after GetComponent, so the collider starts disabled.
            IsActivated = false;

            m_activationAction = new WeaponActivationAction();
            m_activationAction.Weapon = this;

            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponActivation, EventDispatcher.EPriority.Indicator, OnWeaponActivationEventHander);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponDesactivation, EventDispatcher.EPriority.Indicator, OnWeaponDesactivationEventHander);
            // These private handlers are separate from the base class handlers with the same
            // names. Both run for the same AttackStart and AttackEnd events.
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, OnAttackEndEventHandler);
		}

        

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponActivation, EventDispatcher.EPriority.Indicator, OnWeaponActivationEventHander);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponDesactivation, EventDispatcher.EPriority.Indicator, OnWeaponDesactivationEventHander);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, OnAttackEndEventHandler);
        }

        protected override void Initialize(AbstractWeaponData data)
        {
            base.Initialize(data);

            ActivateOnAttackStart = data.ActivateOnAttackStart;
        }
		#endregion

		public void Activate()
		{
            m_activationAction.Start();
		}

		public void Desactivate()
		{
            m_activationAction.Stop();
		}

        private void OnWeaponActivationEventHander(PankapuEventArgs args)
        {
            WeaponActivationEvent activation = args.Event as WeaponActivationEvent;

            if (activation.Weapon == this && args.Priority == EventDispatcher.EPriority.Indicator)
                IsActivated = true;
        }

        private void OnWeaponDesactivationEventHander(PankapuEventArgs args)
        {
            WeaponDesactivationEvent desactivation = args.Event as WeaponDesactivationEvent;

            if (desactivation.Weapon == this)
            {
                if (args.Priority == EventDispatcher.EPriority.Indicator)
                    IsActivated = false;
            }
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent attackEvent = args.Event as AttackStartEvent;

            if (attackEvent.Weapon == this)
            {
                // Activation at attack start is opt-in through ActivateOnAttackStart. Otherwise
                // the animation events decide when the collider turns on.
                if (args.Priority == EventDispatcher.EPriority.Condition && ActivateOnAttackStart)
                    Activate();
            }
        }

        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent attackEvent = args.Event as AttackEndEvent;

            if (attackEvent.Weapon == this)
            {
                if (args.Priority == EventDispatcher.EPriority.Condition)
                {
                    // Deactivation is skipped when the weapon is already inactive.
                    if (IsActivated)
                        Desactivate();
                }
            }
        }

        protected override void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
        {
            base.OnAnimationEvent(state, trackIndex, e);

            // Collider events are ignored outside an attack, so an animation playing while idle
            // cannot enable the collider.
            if(IsAttacking)
            {
                if (e.Data.Name == "colliderActive")
                {
                    Activate();
                }
                else if (e.Data.Name == "colliderInactive")
                {
                    Desactivate();
                }
            }
        }
	}
}
