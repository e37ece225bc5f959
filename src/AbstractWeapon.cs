/*
 * Base behaviour for a weapon held by an Actor. It runs a preparation-then-attack cycle through
 * AttackPreparationAction and AttackAction, and keeps IsPreparing and IsAttacking in step with the
 * events of that cycle. Each handler is registered on the global EventDispatcher at one or more
 * priorities, and most of them check args.Priority. Validator stages may reject an event by
 * setting IsCancelled, Indicator stages update the state flags, the Modifier stage annotates the
 * event, and Condition stages react to it. Most handlers filter by Owner, so the weapon also
 * reacts to its owner's other weapons, movement, jumps, blocks, dodges, dizziness, aegis changes,
 * landing and death, according to the lock and interruption flags loaded in Initialize. Awake must
 * run before Initialize, because several setters write into objects created there.
 */
using UnityEngine;
using Spine;

namespace Pankapu
{
	public abstract class AbstractWeapon : GameElement
	{
		public EWeaponID WeaponID;
        /// <summary>
        /// Compared against the actor or target of incoming events to decide which events concern
        /// this weapon. Awake also passes its value to the invulnerability actions.
        /// </summary>
        public Actor Owner;
		public SkeletonAnimation Skeleton;

        public EAegisType AegisType { get; protected set; }
        public bool SpecialWeapon { get; protected set; }
        public bool AirWeapon { get; protected set; }

        /// <summary>
        /// When true, the attack is ended inside its own AttackStart Condition stage, and the
        /// invulnerability actions are not started.
        /// </summary>
        public bool InstantAttack { get; set; }

        public bool IsAttacking { get; protected set; }
        public bool IsPreparing { get; protected set; }
        /// <summary>
        /// Both lock infos are created in Awake. The PreparationLock* and AttackLock* properties
        /// read and write through them, so using those properties before Awake throws a
        /// NullReferenceException.
        /// </summary>
        public WeaponLockInfo PreparationLockInfo { get; protected set; }
        public WeaponLockInfo AttackLockInfo { get; protected set; }
        /// <summary>
        /// Subclasses return true so that the owner's death does not end this weapon's attack in
        /// OnLifePointsChangeEventHandler.
        /// </summary>
        public virtual bool IsProjectile { get { return false; } }

        protected AttackPreparationAction m_attackPreparationAction;
        public bool NeedPreparation { get; protected set; }
        /// <summary>
        /// Stored on the preparation action rather than in this class, so it is only usable after
        /// Awake has created m_attackPreparationAction.
        /// </summary>
        public float PreparationDuration
        {
            get { return m_attackPreparationAction.Duration; }
            protected set { m_attackPreparationAction.Duration = value; }
        }

        public DamagePointsFeature RelativeDamagesSource { get; set; }

        public bool PreparationLockMovement { get { return PreparationLockInfo.LockMovement; } protected set { PreparationLockInfo.LockMovement = value; } }
        public bool PreparationLockJump { get { return PreparationLockInfo.LockJump; } protected set { PreparationLockInfo.LockJump = value; } }
        public bool PreparationLockBlock { get { return PreparationLockInfo.LockBlock; } protected set { PreparationLockInfo.LockBlock = value; } }
        public bool PreparationLockAttack { get { return PreparationLockInfo.LockAttack; } protected set { PreparationLockInfo.LockAttack = value; } }
        public bool PreparationLockAttackPreparation { get { return PreparationLockInfo.LockAttackPreparation; } protected set { PreparationLockInfo.LockAttackPreparation = value; } }


        
        /// <summary>
        /// Combined in BraveryCrystalDestructor. The data-driven default wins outright; otherwise
        /// the runtime flag only counts when BraveryCrystalDestructorAnimythGain is also true.
        /// </summary>
        private bool m_braveryCrystalDestyctorByDefault;
        private bool m_braveryCrystalDestructor;

        public bool AttackLockAegisChange { get { return AttackLockInfo.LockAegisChange; } protected set { AttackLockInfo.LockAegisChange = value; } }
        public bool AttackLockMovement { get { return AttackLockInfo.LockMovement; } protected set { AttackLockInfo.LockMovement = value; } }
        public bool AttackLockJump { get { return AttackLockInfo.LockJump; } protected set { AttackLockInfo.LockJump = value; } }
        public bool AttackLockBlock { get { return AttackLockInfo.LockBlock; } protected set { AttackLockInfo.LockBlock = value; } }
        public bool AttackLockAttack { get { return AttackLockInfo.LockAttack; } protected set { AttackLockInfo.LockAttack = value; } }
        public bool AttackLockAttackPreparation { get { return AttackLockInfo.LockAttackPreparation; } protected set { AttackLockInfo.LockAttackPreparation = value; } }

        public bool AttackInterruptedByAttack { get; protected set; }
        public bool AttackInterruptedByAttackPreparation { get; protected set; }
        public bool AttackInterruptedByBlock { get; protected set; }
        public bool AttackInterruptedByDizziness { get; protected set; }
        public bool AttackInterruptedByDodge { get; protected set; }
        public bool AttackInterruptedByJump { get; protected set; }
        public bool AttackInterruptedByMovement { get; protected set; }

        public bool AttackLockableByAttack { get; protected set; }

        public bool AttackStoppedWhenGrounded { get; protected set; }
        public bool AttackDestroyProjectile { get; private set; }

        public bool BraveryCrystalDestructorAnimythGain { get; protected set; }

        /// <summary>
        /// Examples: with the default true, the result is true whatever was set. With default
        /// false, set true and AnimythGain false, the result is false. With default false, set true
        /// and AnimythGain true, the result is true. The setter writes only the runtime flag, so
        /// reading the property back can differ from the value just set.
        /// </summary>
        public bool BraveryCrystalDestructor 
        { 
            get { return m_braveryCrystalDestyctorByDefault || (m_braveryCrystalDestructor && BraveryCrystalDestructorAnimythGain); }
            set { m_braveryCrystalDestructor = value; }
        }

        /// <summary>
        /// Not assigned in this class. Subclasses must set it before StartAttack or
        /// StartAttackPreparation read ActionPointsCost, and before a hit reads
        /// ActionPointsGainOnHit.
        /// </summary>
        public AbstractAttackInfo AttackInfo { get; protected set; }
        public bool AttackCauseInvulnerability { get; protected set; }
        public bool AttackCauseInvulnerabilityToDizziness { get; protected set; }

        /// <summary>
        /// Starts at 1 and is incremented by each StartAttack. EndAttackById compares against the
        /// current attack's ID, so an end request for an older attack is ignored.
        /// </summary>
        protected int m_nextAttackId = 1;

        /// <summary>
        /// Created once in Awake and reused for every attack. The three invulnerability actions are
        /// started together at attack start and stopped at attack end when the matching flags are
        /// set.
        /// </summary>
        protected AttackAction m_attackAction;
        private WeaponHitInvulnerabilityAction m_weaponHitInvulnerabilityAction;
        private ActorHitInvulnerabilityAction m_actorHitInvulnerabilityAction;
        private DizzinessInvulnerabilityAction m_dizzinessInvulnerabilityAction;


		protected AbstractWeapon() : base()
		{
			
		}

		#region Initialization Method
		protected override void Awake()
		{
            base.Awake();
            InstantAttack = false;

            IsPreparing = false;
            IsAttacking = false;

            // Actions and lock infos are built here, before Initialize runs, because Initialize
            // writes into them.
            m_attackAction = new AttackAction(this);
            m_attackPreparationAction = new AttackPreparationAction(this);

            PreparationLockInfo = new WeaponLockInfo(this, EConditionType.IsPreparingAttack);
            AttackLockInfo = new WeaponLockInfo(this, EConditionType.IsAttacking);

            // These receive Owner's value at Awake, so Owner must already be assigned by then.
            // Reassigning the field later does not change what these actions were given.
            m_weaponHitInvulnerabilityAction = new WeaponHitInvulnerabilityAction(Owner);
            m_actorHitInvulnerabilityAction = new ActorHitInvulnerabilityAction(Owner);
            m_dizzinessInvulnerabilityAction = new DizzinessInvulnerabilityAction(Owner);

            // A handler is registered once per priority it handles, and the same method receives
            // every one of those priorities. OnDestroy must remove exactly this set.
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Indicator, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Validator, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Indicator, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Condition, OnAttackPreparationEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Validator, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Indicator, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Validator, OnAttackEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Indicator, OnAttackEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, OnAttackEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Validator, OnDizzinessStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Condition, OnDizzinessStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.MovementStart, EventDispatcher.EPriority.Condition, OnMovementStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Condition, OnJumpStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Condition, OnBlockStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Condition, OnDodgeStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Modifier, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Condition, OnAegisChangeStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
		}

        /// <summary>
        /// Copies the weapon configuration from data. It must run after Awake, since the
        /// preparation and lock setters dereference objects created there. This class never calls
        /// it itself.
        /// </summary>
        protected virtual void Initialize(AbstractWeaponData data)
        {
            AegisType = data.AegisType;
            SpecialWeapon = data.SpecialWeapon;
            AirWeapon = data.AirWeapon;

            NeedPreparation = data.NeedPreparation;
            PreparationDuration = data.PreparationDuration;
            PreparationLockAttack = data.PreparationLockAttack;
            PreparationLockAttackPreparation = data.PreparationLockAttackPreparation;
            PreparationLockBlock = data.PreparationLockBlock;
            PreparationLockJump = data.PreparationLockJump;
            PreparationLockMovement = data.PreparationLockMovement;

            AttackLockAttack = data.AttackLockAttack;
            AttackLockAttackPreparation = data.AttackLockAttackPreparation;
            AttackLockBlock = data.AttackLockBlock;
            AttackLockJump = data.AttackLockJump;
            AttackLockMovement = data.AttackLockMovement;
            AttackLockAegisChange = data.AttackLockAegisChange;
            // Dodge locking has no property here and is written straight onto the attack action.
            m_attackAction.LockDodge = data.AttackLockDodge;
            AttackInterruptedByAttack = data.AttackInterruptedByAttack;
            AttackInterruptedByAttackPreparation = data.AttackInterruptedByAttackPreparation;
            AttackInterruptedByBlock = data.AttackInterruptedByBlock;
            AttackInterruptedByDizziness = data.AttackInterruptedByDizziness;
            AttackInterruptedByDodge = data.AttackInterruptedByDodge;
            AttackInterruptedByJump = data.AttackInterruptedByJump;
            AttackInterruptedByMovement = data.AttackInterruptedByMovement;
            AttackCauseInvulnerability = data.AttackCauseInvulnerability;
            AttackCauseInvulnerabilityToDizziness = data.AttackCauseInvulnerabilityToDizziness;
            AttackLockableByAttack = data.AttackLockableByAttack;
            AttackStoppedWhenGrounded = data.AttackStoppedWhenGrounded;

            AttackDestroyProjectile = data.AttackDestroyProjectile;

            // The data value becomes the unconditional default. The runtime setter of
            // BraveryCrystalDestructor cannot clear it.
            m_braveryCrystalDestyctorByDefault = data.BraveryCrystalDestructor;
            BraveryCrystalDestructorAnimythGain = data.BraveryCrystalDestructorAnimythGain;
        }

        protected override void Start()
		{
            base.Start();

            // Skeleton is optional. A weapon without one never receives OnAnimationEvent calls.
            if (Skeleton != null)
            {
                Skeleton.state.Event += OnAnimationEvent;
            }
		}

        /// <summary>
        /// Hook for Spine animation events on the weapon's skeleton. It is empty here and
        /// overridden by ActivableWeapon.
        /// </summary>
        protected virtual void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
        { }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            PreparationLockInfo.Destroy();
            AttackLockInfo.Destroy();

            // Must mirror the registrations in Awake, event for event and priority for priority;
            // otherwise the dispatcher keeps calling handlers on a destroyed weapon.
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Indicator, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Validator, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Indicator, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Condition, OnAttackPreparationEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Validator, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Indicator, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Validator, OnAttackEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Indicator, OnAttackEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, OnAttackEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Validator, OnDizzinessStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Condition, OnDizzinessStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.MovementStart, EventDispatcher.EPriority.Condition, OnMovementStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Condition, OnJumpStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Condition, OnBlockStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Condition, OnDodgeStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Modifier, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Condition, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
        }
		#endregion

        /// <summary>
        /// With NeedPreparation set, the attack only starts once the preparation ends without being
        /// cancelled (see OnAttackPreparationEndEventHandler). Without it, the attack starts
        /// immediately.
        /// </summary>
        public void Use()
        {
            if (NeedPreparation)
                StartAttackPreparation();
            else
                StartAttack();
        }

        /// <summary>
        /// Example: attack 3 is running. A late EndAttackById(2) does nothing, while
        /// EndAttackById(3) ends it.
        /// </summary>
        public void EndAttackById(int ID)
        {
            if (m_attackAction.ID == ID)
                EndAttack();
        }

		#region Attack Methods
		public void StartAttackPreparation()
		{
            // The cost is copied from AttackInfo on every start, so a changed AttackInfo applies
            // to the next preparation.
            m_attackPreparationAction.ActionPointsCost = AttackInfo.ActionPointsCost;
            m_attackPreparationAction.Start();
		}

		public void CancelAttackPreparation()
		{
            // Set before Stop so that this stop is marked as a cancellation rather than a normal
            // end.
            m_attackPreparationAction.HasBeenCancelled = true;
			m_attackPreparationAction.Stop();
		}

		public void EndAttackPreparation()
		{
			// A normal end, without marking the preparation cancelled, so the Condition stage of
			// the end handler can chain into StartAttack.
			m_attackPreparationAction.Stop();
		}

        /// <summary>
        /// Reacts to preparation starts of every weapon with the same owner, this one included.
        /// </summary>
        private void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
        {
            AttackPreparationStartEvent attackEvent = args.Event as AttackPreparationStartEvent;

            if (attackEvent.Weapon.Owner != Owner)
                return;

            switch (args.Priority)
            {
                // Only the weapon that is itself preparing marks IsPreparing.
                case EventDispatcher.EPriority.Indicator: if (attackEvent.Weapon == this) IsPreparing = true; break;

                case EventDispatcher.EPriority.Condition:
                    // Another weapon of the same owner is preparing. Its lock flags decide two
                    // things: whether this weapon's attack ends (only if this attack may be
                    // interrupted by a preparation), and whether this weapon's own preparation is
                    // cancelled.
                    if (attackEvent.Weapon != this)
                    {
                        if (attackEvent.Weapon.PreparationLockAttack && AttackInterruptedByAttackPreparation)
                            EndAttack();
                        if (attackEvent.Weapon.PreparationLockAttackPreparation)
                            CancelAttackPreparation();
                    }
                    break;
            }
        }

        private void OnAttackPreparationEndEventHandler(PankapuEventArgs args)
        {
            AttackPreparationEndEvent attackEvent = args.Event as AttackPreparationEndEvent;

            // Only this weapon's own preparation end is handled.
            if (attackEvent.Weapon != this)
                return;

            switch (args.Priority)
            {
                // An end that arrives while this weapon is not preparing is marked cancelled,
                // which rejects ends with no running preparation behind them.
                case EventDispatcher.EPriority.Validator: if (!IsPreparing) attackEvent.IsCancelled = true; break;
                case EventDispatcher.EPriority.Indicator: IsPreparing = false; break;

                case EventDispatcher.EPriority.Condition:
                    // A preparation that ran to its end chains straight into the attack; a
                    // cancelled one does not.
                    if (!attackEvent.PreparationCanceled)
                        StartAttack();
                    break;
            }
        }
		#endregion

		/// <summary>
		/// A fresh ID is assigned before starting, so EndAttackById can tell this attack apart from
		/// earlier ones.
		/// </summary>
		public virtual void StartAttack()
		{
            m_attackAction.ID = m_nextAttackId++;
            m_attackAction.ActionPointsCost = AttackInfo.ActionPointsCost;
            m_attackAction.Start();
		}

		/// <summary>
		/// Stored on the attack action before stopping. When the end event reports
		/// InterruptedByCombo, OnAttackEndEventHandler keeps the combo counter instead of setting
		/// it to 0.
		/// </summary>
		public void EndAttack(bool interruptedByCombo = false)
		{
            m_attackAction.InterruptedByCombo = interruptedByCombo;
			m_attackAction.Stop();
		}

		private void OnAttackStartEventHandler(PankapuEventArgs args)
		{
            AttackStartEvent attackEvent = args.Event as AttackStartEvent;

            // Attack starts of every weapon sharing this Owner are handled, not only this
            // weapon's.
            if (attackEvent.Weapon.Owner != Owner)
                return;

            switch (args.Priority)
            {
                // A second start of this weapon while it is already attacking is cancelled.
                case EventDispatcher.EPriority.Validator: if (attackEvent.Weapon == this && IsAttacking) attackEvent.IsCancelled = true; break;
                case EventDispatcher.EPriority.Indicator: if (attackEvent.Weapon == this) IsAttacking = true; break;

                case EventDispatcher.EPriority.Condition:
                    if (attackEvent.Weapon == this)
                    {
                        // An instant attack is ended as soon as it starts, and the invulnerability
                        // actions are not started for it.
                        if (InstantAttack)
                            EndAttack();
                        else
                        {
                            if (AttackCauseInvulnerability)
                            {
                                m_weaponHitInvulnerabilityAction.Start();
                                m_actorHitInvulnerabilityAction.Start();
                            }

                            if (AttackCauseInvulnerabilityToDizziness)
                                m_dizzinessInvulnerabilityAction.Start();
                        }
                    }
                    else
                    {
                        // Another weapon of the same owner has started attacking. This attack ends
                        // if that weapon locks attacks and this one may be interrupted by an
                        // attack. This weapon's preparation is ended if that weapon locks
                        // preparations.
                        if (attackEvent.Weapon.AttackLockAttack && AttackInterruptedByAttack)
                            EndAttack();
                        if (attackEvent.Weapon.AttackLockAttackPreparation)
                            EndAttackPreparation();
                    }
                    break;
            }
		}

		private void OnAttackEndEventHandler(PankapuEventArgs args)
		{
            AttackEndEvent attackEvent = args.Event as AttackEndEvent;

            // Only this weapon's own attack end is handled.
            if (attackEvent.Weapon != this)
                return;

            switch (args.Priority)
            {
                // An end while not attacking is marked cancelled. This rejects repeated EndAttack
                // calls, such as those made unconditionally by the interruption handlers.
                case EventDispatcher.EPriority.Validator: if (!IsAttacking) attackEvent.IsCancelled = true; break;
                case EventDispatcher.EPriority.Indicator: IsAttacking = false; break;

                case EventDispatcher.EPriority.Condition:
                    // Mirrors the starts made at attack start, keyed on the same two flags.
                    if (AttackCauseInvulnerability)
                    {
                        m_weaponHitInvulnerabilityAction.Stop();
                        m_actorHitInvulnerabilityAction.Stop();
                    }

                    if (AttackCauseInvulnerabilityToDizziness)
                        m_dizzinessInvulnerabilityAction.Stop();

                    // Unless the end came from a combo transition, the combo counter is set to 0.
                    if (!attackEvent.InterruptedByCombo)
                        new ComboChangeAction(this) { Modifier = 0, Operation = EOperationType.Set }.Start();
                    break;
            }
		}

        private void OnDizzinessStartEventHandler(PankapuEventArgs args)
        {
            DizzinnessStartEvent dizziness = (args.Event as DizzinnessStartEvent);

            // Only dizziness of this weapon's owner is handled.
            if (dizziness.Actor != Owner)
                return;

            switch (args.Priority)
            {
                // While an attack that dizziness may not interrupt is running, the dizziness
                // itself is cancelled, so such an attack shields the owner from it.
                case EventDispatcher.EPriority.Validator: if (IsAttacking && !AttackInterruptedByDizziness) dizziness.IsCancelled = true; break;

                case EventDispatcher.EPriority.Condition:
                    // The attack ends only if it is interruptible, but any preparation is
                    // cancelled regardless of the flag.
                    if (AttackInterruptedByDizziness) EndAttack(); 
                    CancelAttackPreparation(); 
                    break;
            }
        }

        private void OnBlockStartEventHandler(PankapuEventArgs args)
        {
            // Block, dodge, movement and jump handlers share one pattern. The attack ends only
            // when the matching AttackInterruptedBy flag is set, while a pending preparation is
            // always cancelled.
            if ((args.Event as BlockStartEvent).Actor != Owner)
                return;

            if (args.Priority == EventDispatcher.EPriority.Condition)
            {
                if (AttackInterruptedByBlock)
                    EndAttack();
                CancelAttackPreparation();
            }
        }

        private void OnDodgeStartEventHandler(PankapuEventArgs args)
        {
            if ((args.Event as DodgeStartEvent).Actor != Owner)
                return;

            if (args.Priority == EventDispatcher.EPriority.Condition)
            {
                if (AttackInterruptedByDodge)
                    EndAttack();

                CancelAttackPreparation();
            }
        }

        /// <summary>
        /// Registered only at Condition priority, so this handler does not check args.Priority.
        /// </summary>
        private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
        {
            LifePointsChangeEvent lifeEvent = args.Event as LifePointsChangeEvent;

            // The owner's death ends both the attack and the preparation, unless IsProjectile is
            // true.
            if(!IsProjectile && lifeEvent.Target == Owner && Owner.IsDead)
            {
                EndAttack();
                CancelAttackPreparation();
            }
            else if (lifeEvent.Weapon == this)
            {
                // The cast yields null when the target is not an Actor, and the test skips it.
                // Example: with ActionPointsGainOnHit 2, each life-points change caused by this
                // weapon on an Actor adds 2 action points to Owner.
                Actor target = lifeEvent.Target as Actor;
                if(target && AttackInfo.ActionPointsGainOnHit != 0)
                {
                    new FeatureChangeAction(Owner)
                    {
                        FeatureType = EFeatureType.ActionPoints,
                        BaseModifier = AttackInfo.ActionPointsGainOnHit,
                        Operation = EOperationType.Add,
                        Source = lifeEvent.Target,
                        Weapon = this,
                        Reason = EFeatureChangeReason.ActorKilled
                    }.Start();
                }
            }
        }

        private void OnMovementStartEventHandler(PankapuEventArgs args)
        {
            if ((args.Event as MovementStartEvent).Target != Owner)
                return;

            if (args.Priority == EventDispatcher.EPriority.Condition)
            {
                if (AttackInterruptedByMovement)
                    EndAttack();
                
                CancelAttackPreparation();
            }
        }

        private void OnJumpStartEventHandler(PankapuEventArgs args)
        {
            if ((args.Event as JumpStartEvent).Target != Owner)
                return;

            if (args.Priority == EventDispatcher.EPriority.Condition)
            {
                if (AttackInterruptedByJump)
                    EndAttack();

                CancelAttackPreparation();
            }
        }

        private void OnAegisChangeStartEventHandler(PankapuEventArgs args)
        {
            AegisChangeStartEvent aegis = (args.Event as AegisChangeStartEvent);

            if (aegis.Target != Owner)
                return;

            switch (args.Priority)
            {
                // Records on the aegis change event that a preparation was running, so the
                // information remains on the event after the Condition stage cancels the
                // preparation.
                case EventDispatcher.EPriority.Modifier: if (IsPreparing) aegis.WasPreparingAttack = true; break;
                case EventDispatcher.EPriority.Condition: if (IsPreparing) CancelAttackPreparation(); break;
            }
        }

        private void OnGroundChangeEventHandler(PankapuEventArgs args)
        {
            GroundChangeEvent groundChange = args.Event as GroundChangeEvent;
            // Reacts only to the owner's ground changes, and only for weapons configured with
            // AttackStoppedWhenGrounded.
            if (groundChange.Actor == Owner && args.Priority == EventDispatcher.EPriority.Condition && AttackStoppedWhenGrounded)
            {
                // Only an owner that is a MovableActor can be tested for grounding. For any other
                // owner, the attack is never stopped here.
                MovableActor owner = Owner as MovableActor;
                if (owner && owner.IsGrounded && IsAttacking)
                    EndAttack();
            }
        }
	}
}
