/*
 * Turns a weapon's attacks into a chain of steps: Initialize copies one attack info per step from
 * the data, and the current index decides which copy AttackInfo points to. Spine events named
 * comboStart and comboEnd open and close a window during an attack; a StartAttack inside that
 * window ends the running attack, starts a ComboChangeAction adding 1, and attacks again. The
 * index only moves in the ComboChange handler, whose Validator pass cancels targets outside
 * 0..MaxCombo-1 and whose Indicator pass applies them. AttackStart and AttackEnd events are
 * stamped with the current index, and ComboDamagesChange events add damages to one step's copy.
 */
using System;

namespace Pankapu
{
    /// <summary>
    /// Represents an abstract weapon with a combo system.
    /// </summary>
    public abstract class ComboWeapon : AbstractWeapon
    {
        /// <summary>
        /// The index of the current combo.
        /// </summary>
        protected int m_currentComboIndex;

        #region Properties
        /// <summary>
        /// Defines if combos are allowed.
        /// </summary>
        public bool ComboAllowed
        {
            get;
            set;
        }
        /// <summary>
        /// The maximum number of combos.
        /// </summary>
        public int MaxCombo
        {
            // Nothing here sets MaxCombo; it bounds both the chaining test in StartAttack and the
            // Validator range, independently of Combos.Length.
            get;
            set;
        }
        /// <summary>
        /// The different combos.
        /// </summary>
        public AbstractAttackInfo[] Combos
        {
            get;
            protected set;
        }
        /// <summary>
        /// The current combo index.
        /// </summary>
        public int CurrentComboIndex
        {
            get { return this.m_currentComboIndex; }
            set
            {
                this.m_currentComboIndex = value;
                // Setting the index also swaps AttackInfo to that step; an index outside Combos
                // throws, and since the Validator checks only MaxCombo, MaxCombo must not exceed
                // Combos.Length.
                this.AttackInfo = this.Combos[value];
            }
        }
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Each handler is registered once per priority it needs and switches on args.Priority,
            // so the Modifier and Indicator passes of one AttackStart run different branches of
            // the same method.
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Modifier, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Indicator, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd,   EventDispatcher.EPriority.Modifier, OnAttackEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.ComboChange, EventDispatcher.EPriority.Validator, OnComboChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.ComboChange, EventDispatcher.EPriority.Indicator, OnComboChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.ComboDamagesChange, EventDispatcher.EPriority.Indicator, OnComboDamagesChangeEventHandler);
        }
        /// <summary>
        /// Initialize
        /// </summary>
        protected override void Initialize(AbstractWeaponData data)
        {
            base.Initialize(data);

            // Combos
            this.Combos = new AbstractAttackInfo[data.Combos.Length];
            for (int i = 0; i < data.Combos.Length; i++)
            {
                // Each step holds a Clone of the data's entry; OnComboDamagesChangeEventHandler
                // later edits the entries in this array.
                this.Combos[i] = data.Combos[i].Clone();
            }
            // Going through the property leaves AttackInfo as Combos[0], whatever base.Initialize
            // set; an empty data.Combos throws here.
            this.CurrentComboIndex = 0;
            // The chaining window stays shut until a comboStart animation event arrives during an
            // attack.
            this.ComboAllowed = false;
        }
        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Each removal matches one Awake registration by event type, priority and handler.
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Modifier, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Indicator, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd,   EventDispatcher.EPriority.Modifier, OnAttackEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.ComboChange, EventDispatcher.EPriority.Validator, OnComboChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.ComboChange, EventDispatcher.EPriority.Indicator, OnComboChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.ComboDamagesChange, EventDispatcher.EPriority.Indicator, OnComboDamagesChangeEventHandler);
        }
        #endregion

        #region Attack Methods
        /// <summary>
        /// Starts the attack.
        /// </summary>
        public override void StartAttack()
        {
            // An idle weapon always attacks; a busy one attacks again only if the combo branch
            // below chains.
            bool attack = !this.IsAttacking;

            // Combo
            if (this.IsAttacking)
            {
                // With MaxCombo 3, presses during steps 0 and 1 can chain, while a press during
                // step 2 is dropped, as is any press outside the window.
                if (this.ComboAllowed && this.CurrentComboIndex < this.MaxCombo - 1)
                {
                    this.EndAttack(true);

                    new ComboChangeAction(this)
                    {
                        Modifier = 1,
                        Operation = EOperationType.Add
                    }.Start();
                    attack = true;
                }
            }

            // Attack ?
            if (attack)
            {
                base.StartAttack();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when an attack starts.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent attackStartEvent = args.Event as AttackStartEvent;

            // Handlers receive events for every weapon through the shared dispatcher, so each one
            // first filters on its own weapon.
            if (attackStartEvent.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Modifier:
                        // The Modifier pass writes the current step into the event for later
                        // listeners.
                        attackStartEvent.Combo = this.CurrentComboIndex;
                        break;
                    case EventDispatcher.EPriority.Indicator:
                        // The Indicator pass closes the window, so each new attack, chained or
                        // not, needs its own comboStart before it can chain again.
                        this.ComboAllowed = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Called when an attack ends.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent attackEndEvent = args.Event as AttackEndEvent;

            if (attackEndEvent.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Modifier:
                        // AttackEnd carries the step that was running, as StartAttack ends the
                        // attack before the ComboChange moves the index.
                        attackEndEvent.Combo = this.CurrentComboIndex;
                        break;
                }
            }
        }
        /// <summary>
        /// Called when the current combo index changes.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnComboChangeEventHandler(PankapuEventArgs args)
        {
            ComboChangeEvent comboEvent = args.Event as ComboChangeEvent;

            if (comboEvent.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        // The Validator works on a copy of the index: from step 1, Add 1 gives 2
                        // and passes with MaxCombo 3, Add 2 gives 3 and is cancelled, as is Set
                        // -1.
                        int index = this.CurrentComboIndex;
                        // Operations other than Add and Set leave the candidate unchanged, so they
                        // pass whenever the current index is in range.
                        switch (comboEvent.Operation)
                        {
                            case EOperationType.Add:
                                index += comboEvent.Modifier;
                                break;
                            case EOperationType.Set:
                                index = comboEvent.Modifier;
                                break;
                        }
                        if (index < 0 || index >= this.MaxCombo)
                        {
                            comboEvent.IsCancelled = true;
                        }
                        break;
                    case EventDispatcher.EPriority.Indicator:
                        // The Indicator pass applies the change through the property, which also
                        // swaps AttackInfo.
                        int oldIndex = this.CurrentComboIndex;
                        switch (comboEvent.Operation)
                        {
                            case EOperationType.Add:
                                this.CurrentComboIndex += comboEvent.Modifier;
                                break;
                            case EOperationType.Set:
                                this.CurrentComboIndex = comboEvent.Modifier;
                                break;
                        }
                        // The event is then rewritten as the delta actually applied, so later
                        // listeners always see an Add: Set 0 from step 2 becomes Add -2.
                        comboEvent.Operation = EOperationType.Add;
                        comboEvent.Modifier = this.CurrentComboIndex - oldIndex;
                        break;
                }
            }
        }
        /// <summary>
        /// Called when the damages of a combo change.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnComboDamagesChangeEventHandler(PankapuEventArgs args)
        {
            ComboDamagesChangeEvent comboEvent = args.Event as ComboDamagesChangeEvent;

            if (comboEvent.Weapon == this)
            {
                AttackInfo attackInfo;
                // Only Add is handled; ComboIndex has to be a valid index into Combos and that
                // entry has to be an AttackInfo.
                switch(comboEvent.Operation)
                {
                    case EOperationType.Add:
                        attackInfo = this.Combos[comboEvent.ComboIndex] as AttackInfo;
                        // Relative entries take the modifier on RelativeDamagesValue as is;
                        // absolute ones add it to Damages after truncation toward zero, so 2.7
                        // adds 2 and -2.7 subtracts 2.
                        if (attackInfo.RelativeDamages)
                        {
                            attackInfo.RelativeDamagesValue += comboEvent.Modifier;
                        }
                        else
                        {
                            attackInfo.Damages += (int)comboEvent.Modifier;
                        }
                        break;
                    default:
                        throw new NotImplementedException("Operation not implemented");
                }
            }
        }
        #endregion

        /// <summary>
        /// Called when the weapon received an animation event.
        /// </summary>
        /// <param name="state">The animation state.</param>
        /// <param name="trackIndex">The index of the animation's track.</param>
        /// <param name="e">The event.</param>
        protected override void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
        {
            // The base class handles the event first; the combo window only reacts while an attack
            // is running.
            base.OnAnimationEvent(state, trackIndex, e);

            if (this.IsAttacking)
            {
                if (e.Data.Name == "comboStart")
                {
                    this.ComboAllowed = true;
                }
                else if (e.Data.Name == "comboEnd")
                {
                    this.ComboAllowed = false;
                }
            }
        }
    }
}
