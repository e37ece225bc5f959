/*
 * Base behaviour for a game character. It keeps the actor's lifecycle flags (spawned, in game,
 * blocking, dizzy, grounded) and a per-state counter array, and applies the combat rules that link
 * them. The public Start/End methods mostly launch action objects, while the flags themselves
 * change only inside handlers that OnEnable registers on the shared EventDispatcher.
 * Validator-priority handlers cancel events the actor's state forbids, Modifier-priority handlers
 * adjust them, Indicator-priority handlers record the new state, and Condition-priority handlers
 * start follow-up actions such as damage, dizziness and despawn. Awake builds the actions that
 * OnEnable and the handlers rely on.
 */
using UnityEngine;
using Pankapu;
using System.Linq;

namespace Pankapu
{
    /// <summary>
    /// Unity adds both components when they are missing, so the GetComponent calls in Awake always
    /// find them.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D))]
    public abstract class Actor : OrientableGameElement
    {
        /// <summary>
        /// Filled in Awake from the required BoxCollider2D.
        /// </summary>
        public BoxCollider2D BoxCollider
        {
            get;
            protected set;
        }

        protected Rigidbody2D RigidBody2D
        {
            get;
            set;
        }

        /// <summary>
        /// Uses Unity's overloaded null check on Ground, so a destroyed ground object also counts
        /// as not grounded.
        /// </summary>
        public bool IsGrounded
        {
            get
            {
                return Ground != null;
            }
        }

        /// <summary>
        /// Set from outside; nothing in this class updates it when Ground changes.
        /// </summary>
        public Collider2D GroundCollider
        {
            get;
            set;
        }

        /// <summary>
        /// The setter reacts only to real changes, so assigning the current ground again starts no
        /// GroundChangeAction.
        /// </summary>
        public GameObject Ground
        {
            get
            {
                return m_ground;
            }
            set
            {
                GameObject previousGround = m_ground;
                // The comparison runs before the assignment, because afterwards m_ground and value
                // would always be equal.
                bool changed = m_ground != value;
                m_ground = value;
                if (changed)
                {
                    // Leaving the ground restarts the airborne timer, so Run measures time since
                    // the last take-off rather than since spawn.
                    if (!value)
                    {
                        m_timeWithoutGround = 0;
                    }
                    // FromSpawnFrame is true when the ground changes in the same frame the spawn
                    // started. For example, a spawn start recorded at frame 120 followed by
                    // landing in frame 120 gives true, while landing in frame 121 gives false.
                    new GroundChangeAction(this)
                    {
                        PreviousGround = previousGround,
                        NewGround = this.Ground,
                        FromSpawnFrame = m_spawnFrame == Time.frameCount
                    }.Start();
                }
            }
        }

        /// <summary>
        /// m_spawnAction comes from the SpawnStart event, so this is false before the first spawn
        /// and after the spawn action stops.
        /// </summary>
        public bool IsSpawning
        {
            get
            {
                return m_spawnAction != null && m_spawnAction.IsRunning;
            }
        }

        public ESpawnType SpawnType
        {
            get;
            protected set;
        }

        /// <summary>
        /// True from spawn end until despawn end; ActorActivator checks it to avoid spawning an
        /// actor twice.
        /// </summary>
        public bool HasSpawned
        {
            get;
            protected set;
        }

        /// <summary>
        /// Changed only by the block event handlers at Indicator priority, never directly by
        /// StartBlock or EndBlock.
        /// </summary>
        public bool IsBlocking
        {
            get;
            protected set;
        }

        /// <summary>
        /// True between spawn end and despawn start. Most validators below cancel the actor's
        /// requests while it is false.
        /// </summary>
        public bool IsInGame
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read in both OnEnable and OnDisable to start and stop the invulnerability action. A
        /// subclass must set it before the actor is enabled and keep it unchanged while enabled, or
        /// the start and stop calls no longer pair up.
        /// </summary>
        public bool InvulnerabilityToDizziness
        {
            get;
            protected set;
        }

        public bool IsDizzy
        {
            get;
            set;
        }

        public abstract EActorType ActorType
        {
            get;
        }

        public abstract EActorID ActorID
        {
            get;
        }

        /// <summary>
        /// One counter per EState, indexed by its integer value. Awake makes two slots, so any
        /// state cast to an index must be 0 or 1.
        /// </summary>
        public int[] States
        {
            get;
            protected set;
        }

        /// <summary>
        /// A counter rather than a flag, so burning lasts until every add is matched by a remove.
        /// For example, two adds and one remove leave 1, which is still burning.
        /// </summary>
        public bool IsBurning
        {
            get
            {
                return States[(int)EState.Burning] > 0;
            }
        }

        public abstract bool IsDead
        {
            get;
        }

        public ActorActivator Activator;
        /// <summary>
        /// When set, a block stops hits from both sides instead of only from the side the actor
        /// faces.
        /// </summary>
        public bool BlockBothSide;
        /// <summary>
        /// Contact damage that this actor deals on an ActorHit. Only actors whose type is Enemy use
        /// it, and a value of 0 or less turns it off.
        /// </summary>
        public int ActorHitDamages = 25;
        /// <summary>
        /// Frame number recorded at spawn start, compared in the Ground setter.
        /// </summary>
        private int m_spawnFrame;
        /// <summary>
        /// Seconds spent without ground since the last time Ground became null. Run adds to it, and
        /// the Ground setter resets it.
        /// </summary>
        protected float m_timeWithoutGround;

        protected override void Awake()
        {
            base.Awake();
            // The counters start at zero, so the actor begins in no state.
            States = new int[2];

            HasSpawned = false;
            IsInGame = false;
            IsBlocking = false;
            // These actions are created once and reused for every block, dodge, turn and despawn
            // of this actor.
            m_blockAction = new BlockAction(this);
            m_dodgeAction = new DodgeAction(this);
            m_orientationAction = new OrientationAction(this);
            m_despawnAction = new DespawnAction(this);
            m_dizzinessInvulnerabilityAction = new DizzinessInvulnerabilityAction(this);

            BoxCollider = GetComponent<BoxCollider2D>();
            RigidBody2D = GetComponent<Rigidbody2D>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Every actor registers on the one shared dispatcher, so each handler first filters for
        /// events aimed at this actor. One handler is often registered at several priorities and
        /// switches on args.Priority. Every registration here must have an identical removal in
        /// OnDisable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Indicator, OnSpawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Indicator, OnSpawnEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Modifier, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Indicator, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Indicator, OnDespawnEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Validator, OnAttackStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, OnAttackPreparationStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Validator, OnBlockStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Indicator, OnBlockStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Validator, OnBlockEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Indicator, OnBlockEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Validator, OnDodgeStartEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Validator, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.Orientation, EventDispatcher.EPriority.Validator, OnOrientationEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Modifier, OnActorHitEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Validator, OnActorHitEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Condition, OnActorHitEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Validator, OnDizzinessStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Indicator, OnDizzinessStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessEnd, EventDispatcher.EPriority.Indicator, OnDizzinessEndEventHandler);

            // Runs here rather than in Awake, so the invulnerability follows the actor being
            // enabled and disabled.
            if (InvulnerabilityToDizziness)
            {
                m_dizzinessInvulnerabilityAction.Start();
            }

            EventDispatcher.Singleton.addEventHandler(EEventType.StateChange, EventDispatcher.EPriority.Validator, OnStateChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.StateChange, EventDispatcher.EPriority.Indicator, OnStateChangeEventHandler);
        }

        /// <summary>
        /// A disabled actor receives no events at all, so none of its validators can cancel
        /// anything while it is off.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Indicator, OnSpawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Indicator, OnSpawnEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Modifier, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Indicator, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Indicator, OnDespawnEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Validator, OnAttackStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, OnAttackPreparationStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Validator, OnBlockStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Indicator, OnBlockStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Validator, OnBlockEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Indicator, OnBlockEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Validator, OnDodgeStartEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Validator, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.Orientation, EventDispatcher.EPriority.Validator, OnOrientationEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Modifier, OnActorHitEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Validator, OnActorHitEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Condition, OnActorHitEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Validator, OnDizzinessStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Indicator, OnDizzinessStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessEnd, EventDispatcher.EPriority.Indicator, OnDizzinessEndEventHandler);

            if (InvulnerabilityToDizziness)
            {
                m_dizzinessInvulnerabilityAction.Stop();
            }

            EventDispatcher.Singleton.removeEventHandler(EEventType.StateChange, EventDispatcher.EPriority.Validator, OnStateChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.StateChange, EventDispatcher.EPriority.Indicator, OnStateChangeEventHandler);
        }

        /// <summary>
        /// Called from the SpawnStart indicator, so subclasses reinitialise on every spawn,
        /// including respawns.
        /// </summary>
        protected abstract void Initialize();

        public override void Run()
        {
            base.Run();

            // Accumulates only while airborne. The timer is not reset on landing, so it holds the
            // last airborne span until the next take-off.
            if (!IsGrounded)
            {
                m_timeWithoutGround += Time.deltaTime;
            }
        }

        /// <summary>
        /// Does nothing when no spawn has started yet.
        /// </summary>
        public void EndSpawn()
        {
            if (m_spawnAction != null)
            {
                m_spawnAction.Stop();
            }
        }

        private void OnSpawnStartEventHandler(PankapuEventArgs args)
        {
            SpawnStartEvent spawnStartEvent = args.Event as SpawnStartEvent;

            if (spawnStartEvent.Target == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Indicator:
                        // Recorded so a ground change in this same frame can be flagged as coming
                        // from the spawn.
                        m_spawnFrame = Time.frameCount;
                        m_spawnAction = spawnStartEvent.Action;
                        SpawnType = spawnStartEvent.SpawnType;
                        // Runs after SpawnType is stored, so Initialize can read the spawn type.
                        Initialize();
                        break;
                }
            }
        }

        private void OnSpawnEndEventHandler(PankapuEventArgs args)
        {
            SpawnEndEvent spawnEndEvent = args.Event as SpawnEndEvent;

            if (spawnEndEvent.Target == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Indicator:
                        // The actor joins play only once the spawn finishes, not when it starts.
                        HasSpawned = true;
                        IsInGame = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Also called when a life-points change leaves the actor dead.
        /// </summary>
        public void StartDespawn()
        {
            m_despawnAction.Start();
        }

        public void EndDespawn()
        {
            m_despawnAction.Stop();
        }

        private void OnDespawnStartEventHandler(PankapuEventArgs args)
        {
            DespawnStartEvent despawnStartEvent = args.Event as DespawnStartEvent;

            if (despawnStartEvent.Target == this)
            {
                switch (args.Priority)
                {
                    // Turns any despawn of a dead actor into a death despawn, whatever type the
                    // requester gave.
                    case EventDispatcher.EPriority.Modifier:
                        if (IsDead)
                        {
                            despawnStartEvent.DespawnType = EDespawnType.Death;
                        }
                        break;
                    case EventDispatcher.EPriority.Indicator:
                        // Leaving play first makes later requests fail their validators, and the
                        // block and dodge actions are stopped so they do not outlast the despawn.
                        IsInGame = false;
                        m_dodgeAction.Stop();
                        m_blockAction.Stop();
                        break;
                }
            }
        }

        /// <summary>
        /// Registered at a single priority only, so no priority switch is needed here.
        /// </summary>
        private void OnDespawnEndEventHandler(PankapuEventArgs args)
        {
            DespawnEndEvent despawnEndEvent = args.Event as DespawnEndEvent;

            if (despawnEndEvent.Target == this)
            {
                HasSpawned = false;
                // Clearing the ground resets the airborne timer and, if the actor was grounded,
                // starts a GroundChangeAction.
                Ground = null;
            }
        }

        /// <summary>
        /// Only a request: the orientation validator can cancel it when the actor is dizzy or out
        /// of play.
        /// </summary>
        public void SetOrientation(bool lookingToTheRight)
        {
            m_orientationAction.LookingToTheRight = lookingToTheRight;
            m_orientationAction.Start();
        }

        private void OnOrientationEventHandler(PankapuEventArgs args)
        {
            OrientationEvent orientationEvent = args.Event as OrientationEvent;

            if (orientationEvent.Target == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        if (IsDizzy)
                        {
                            orientationEvent.IsCancelled = true;
                        }

                        if (!IsInGame)
                        {
                            orientationEvent.IsCancelled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Attacks are matched through the weapon's owner rather than a target field.
        /// </summary>
        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent attackStartEvent = args.Event as AttackStartEvent;

            if (attackStartEvent.Weapon.Owner == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        // Blocking cancels an attack, but attack preparation below is still
                        // allowed while blocking.
                        if (IsBlocking)
                        {
                            attackStartEvent.IsCancelled = true;
                        }

                        if (IsDizzy)
                        {
                            attackStartEvent.IsCancelled = true;
                        }

                        if (!IsInGame)
                        {
                            attackStartEvent.IsCancelled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same checks as for attacks, minus the blocking test.
        /// </summary>
        private void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
        {
            AttackPreparationStartEvent attackPreparationStartEvent = args.Event as AttackPreparationStartEvent;

            if (attackPreparationStartEvent.Weapon.Owner == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        if (IsDizzy)
                        {
                            attackPreparationStartEvent.IsCancelled = true;
                        }

                        if (!IsInGame)
                        {
                            attackPreparationStartEvent.IsCancelled = true;
                        }
                        break;
                }
            }
        }

        public void StartBlock()
        {
            m_blockAction.Start();
        }

        public void EndBlock()
        {
            m_blockAction.Stop();
        }

        private void OnBlockStartEventHandler(PankapuEventArgs args)
        {
            BlockStartEvent blockStartEvent = args.Event as BlockStartEvent;

            if (blockStartEvent.Actor == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        if (IsDizzy)
                        {
                            blockStartEvent.IsCancelled = true;
                        }

                        if (!IsInGame)
                        {
                            blockStartEvent.IsCancelled = true;
                        }
                        break;

                    case EventDispatcher.EPriority.Indicator:
                        IsBlocking = true;
                        break;
                }
            }
        }

        private void OnBlockEndEventHandler(PankapuEventArgs args)
        {
            BlockEndEvent blockEndEvent = args.Event as BlockEndEvent;

            if (blockEndEvent.Actor == this)
            {
                switch (args.Priority)
                {
                    // Ending a block that is not active is cancelled, so the end-of-block
                    // indicators do not run for nothing.
                    case EventDispatcher.EPriority.Validator:
                        if (!IsBlocking)
                        {
                            blockEndEvent.IsCancelled = true;
                        }
                        break;

                    case EventDispatcher.EPriority.Indicator:
                        IsBlocking = false;
                        break;
                }
            }
        }

        public void StartDodge()
        {
            m_dodgeAction.Start();
        }

        public void EndDodge()
        {
            m_dodgeAction.Stop();
        }

        /// <summary>
        /// Dodging only needs validation here; no dodge flag is kept on the actor.
        /// </summary>
        private void OnDodgeStartEventHandler(PankapuEventArgs args)
        {
            DodgeStartEvent dodgeStartEvent = args.Event as DodgeStartEvent;

            if (dodgeStartEvent.Actor == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        if (IsDizzy)
                        {
                            dodgeStartEvent.IsCancelled = true;
                        }

                        if (!IsInGame)
                        {
                            dodgeStartEvent.IsCancelled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Stops the dizziness only when the given action is the one currently tracked, so an older
        /// action cannot end a newer dizziness.
        /// </summary>
        public void EndDizziness(AbstractAction action)
        {
            if (m_dizzinessAction == action)
            {
                m_dizzinessAction.Stop();
            }
        }

        private void OnDizzinessStartEventHandler(PankapuEventArgs args)
        {
            DizzinnessStartEvent dizzinnessStartEvent = args.Event as DizzinnessStartEvent;

            if (dizzinnessStartEvent.Actor == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        if (!IsInGame)
                        {
                            dizzinnessStartEvent.IsCancelled = true;
                        }
                        break;

                    case EventDispatcher.EPriority.Indicator:

                        // A new dizziness replaces the current one: the old action is stopped
                        // before the new one is stored, so only one action is tracked.
                        if (IsDizzy)
                        {
                            EndDizziness(m_dizzinessAction);
                        }

                        IsDizzy = true;
                        // The cast yields null when the event's action is not a DizzinessAction.
                        m_dizzinessAction = dizzinnessStartEvent.Action as DizzinessAction;
                        break;
                }
            }
        }

        private void OnDizzinessEndEventHandler(PankapuEventArgs args)
        {
            DizzinnessEndEvent dizzinnessEndEvent = args.Event as DizzinnessEndEvent;

            if (dizzinnessEndEvent.Actor == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Indicator:
                        // Clearing the tracked action makes later EndDizziness calls with the old
                        // action do nothing.
                        IsDizzy = false;
                        m_dizzinessAction = null;
                        break;
                }
            }
        }

        private void OnStateChangeEventHandler(PankapuEventArgs args)
        {
            StateChangeEvent stateChangeEvent = args.Event as StateChangeEvent;

            if (stateChangeEvent.Target == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        // A dead actor cannot gain states, but removals still pass so its counters
                        // can drop back to zero.
                        if (stateChangeEvent.Add && IsDead)
                        {
                            stateChangeEvent.IsCancelled = true;
                        }
                        break;

                    case EventDispatcher.EPriority.Indicator:
                        if (stateChangeEvent.Add)
                        {
                            // The state's integer value indexes the counter array. For example,
                            // two Burning adds and one remove leave the Burning counter at 1.
                            States[(int)stateChangeEvent.State]++;
                        }
                        else
                        {
                            States[(int)stateChangeEvent.State]--;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Starts a LootAction with this actor as looter; the action decides what happens next.
        /// </summary>
        public void Loot(Loot loot)
        {
            new LootAction(loot) { Looter = this }.Start();
        }

        /// <summary>
        /// Both actors in a collision are listed in the event, and each runs this handler for
        /// itself, so the handler checks that it is listed rather than matching a target.
        /// </summary>
        private void OnActorHitEventHandler(PankapuEventArgs args)
        {
            ActorHitEvent actorHitEvent = args.Event as ActorHitEvent;

            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Modifier:
                    if (actorHitEvent.Actors.Contains(this) && IsBlocking)
                    {
                        Actor other = null;
                        // Takes the last listed actor that is not this one as the other party.
                        for (int i = 0; i < actorHitEvent.Actors.Count; i++)
                        {
                            Actor actor = actorHitEvent.Actors[i];
                            if (actor != this)
                            {
                                other = actor;
                            }
                        }

                        // && binds tighter than ||, so the block holds when BlockBothSide is set
                        // or the other actor is on the side this one faces. For example, this at x
                        // = 5 looking right blocks another at x = 8 but not one at x = 2. An equal
                        // x blocks only with BlockBothSide.
                        if (BlockBothSide || other.Position.x < this.Position.x && !LookingToTheRight || other.Position.x > this.Position.x && LookingToTheRight)
                        {
                            actorHitEvent.IsBlocked = true;
                        }
                    }
                    break;

                case EventDispatcher.EPriority.Validator:
                    // An actor that is out of play cancels any collision it is part of.
                    if (actorHitEvent.Actors.Contains(this) && !IsInGame)
                    {
                        actorHitEvent.IsCancelled = true;
                    }
                    break;

                case EventDispatcher.EPriority.Condition:
                    // Only enemies deal contact damage, and only when the collision was not
                    // blocked by either side's Modifier handler.
                    if (actorHitEvent.Actors.Contains(this) && ActorType == EActorType.Enemy && !actorHitEvent.IsBlocked && ActorHitDamages > 0)
                    {
                        Actor other = null;
                        for (int i = 0; i < actorHitEvent.Actors.Count; i++)
                        {
                            Actor actor = actorHitEvent.Actors[i];
                            if (actor != this)
                            {
                                other = actor;
                            }
                        }

                        // Damage goes to the other actor as a negative life-points modifier,
                        // tagged ActorHit with this actor as the source, which the life-points
                        // handler below checks.
                        new FeatureChangeAction(other)
                        {
                            FeatureType = EFeatureType.LifePoints,
                            BaseModifier = -ActorHitDamages,
                            Reason = EFeatureChangeReason.ActorHit,
                            Source = this
                        }.Start();
                    }
                    break;
            }
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent weaponHitEvent = args.Event as WeaponHitEvent;

            if (weaponHitEvent.Target == this)
            {
                switch (args.Priority)
                {
                    // Uses the same facing rule as actor collisions, with the weapon owner's
                    // position taking the place of the other actor's.
                    case EventDispatcher.EPriority.Modifier:
                        if (IsBlocking)
                        {
                            Actor weaponOwner = weaponHitEvent.Weapon.Owner;
                            if (BlockBothSide || weaponOwner.Position.x < this.Position.x && !LookingToTheRight || weaponOwner.Position.x > this.Position.x && LookingToTheRight)
                            {
                                weaponHitEvent.IsBlocked = true;
                            }
                        }
                        break;
                }
            }
        }

        private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
        {
            LifePointsChangeEvent lifePointsChangeEvent = args.Event as LifePointsChangeEvent;

            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Validator:
                    // Respawn changes skip every validation, so they apply even while the actor is
                    // out of play.
                    if (lifePointsChangeEvent.Reason != EFeatureChangeReason.Respawn)
                    {
                        if (lifePointsChangeEvent.Target == this)
                        {
                            if (!IsInGame)
                            {
                                lifePointsChangeEvent.IsCancelled = true;
                            }
                        }
                        else if (lifePointsChangeEvent.Source == this)
                        {
                            // A source that is out of play can still land attack hits; its other
                            // changes are cancelled.
                            if (!IsInGame && lifePointsChangeEvent.Reason != EFeatureChangeReason.AttackHit)
                            {
                                lifePointsChangeEvent.IsCancelled = true;
                            }
                        }
                    }
                    break;

                case EventDispatcher.EPriority.Condition:
                    // The target branch is checked first, so a change an actor causes to itself
                    // only runs the target reactions.
                    if (lifePointsChangeEvent.Target == this)
                    {
                        // The dead check reads the state after the change: death starts the
                        // despawn and ends any dizziness that is running.
                        if (IsDead)
                        {
                            StartDespawn();
                            if (IsDizzy)
                            {
                                EndDizziness(m_dizzinessAction);
                            }
                        }
                        else
                        {
                            switch (lifePointsChangeEvent.Reason)
                            {
                                case EFeatureChangeReason.ActorHit:
                                    // A contact hit that the target survives gives it 0.6 seconds
                                    // of invulnerability to further contact hits.
                                    new ActorHitInvulnerabilityAction(this)
                                    {
                                        Duration = 0.6f
                                    }.Start();
                                    break;
                                case EFeatureChangeReason.ObstacleHit:
                                    // Hitting an obstacle makes the actor dizzy, with itself
                                    // recorded as the source.
                                    new DizzinessAction(this)
                                    {
                                        Source = this,
                                        Reason = EDizzinessReason.ObstacleHit
                                    }.Start();
                                    break;
                            }
                        }
                    }
                    else if (lifePointsChangeEvent.Source == this)
                    {
                        // On the attacker's side, a contact hit makes its target dizzy.
                        switch (lifePointsChangeEvent.Reason)
                        {
                            case EFeatureChangeReason.ActorHit:
                                // The target may be something other than an Actor, in which case
                                // no dizziness starts.
                                Actor target = lifePointsChangeEvent.Target as Actor;
                                if (target != null)
                                {
                                    new DizzinessAction(target)
                                    {
                                        Source = this,
                                        Reason = EDizzinessReason.ActorHit
                                    }.Start();
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// m_spawnAction and m_dizzinessAction are taken from events; the other actions are built
        /// once in Awake.
        /// </summary>
        private GameObject m_ground;
        private BlockAction m_blockAction;
        private DodgeAction m_dodgeAction;
        private OrientationAction m_orientationAction;
        private AbstractAction m_spawnAction;
        private DespawnAction m_despawnAction;
        private DizzinessAction m_dizzinessAction;
        private DizzinessInvulnerabilityAction m_dizzinessInvulnerabilityAction;
    }
}
