using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
    /// <summary>
    /// Represents an abstract activable weapon which can hit targets.
    /// </summary>
    public abstract class HittingWeapon : ActivableWeapon
    {
        /// <summary>
        /// Represents an hit information about a target.
        /// </summary>
        protected class TargetHitInfo
        {
            /// <summary>
            /// Initializes a new instance of type TargetHitInfo.
            /// </summary>
            /// <param name="target">The target.</param>
            public TargetHitInfo(GameElement target, Collider2D collider)
            {
                this.Target = target;
                this.Collider = collider;
                this.Timer = 0.0f;
            }

            #region Properties
            /// <summary>
            /// The target.
            /// </summary>
            public GameElement Target
            {
                get;
                protected set;
            }
            /// <summary>
            /// The collider.
            /// </summary>
            public Collider2D Collider
            {
                get;
                protected set;
            }
            /// <summary>
            /// Timer since the hit.
            /// </summary>
            public float Timer
            {
                get;
                protected set;
            }
            #endregion

            #region Methods
            /// <summary>
            /// Run each frame.
            /// </summary>
            public void Run()
            {
                // Timer advances only while the owning weapon's Run is called, which ties the
                // re-hit delay to the weapon being updated.
                this.Timer += Time.deltaTime;
            }
            #endregion
        }

        #region Properties
        /// <summary>
        /// The on hit states.
        /// </summary>
        public Dictionary<EState, StateActionData> OpponentStatesOnHit
        {
            get;
            protected set;
        }
        /// <summary>
        /// The attac info.
        /// </summary>
        public AttackInfo AttackInfo
        {
            get { return base.AttackInfo as AttackInfo; }
            protected set { base.AttackInfo = value; }
        }
        /// <summary>
        /// Defines is the Hit method should be overrided for collision detections. The overriding function should call the base Hit method once.
        /// </summary>
        public virtual bool OverrideHit
        {
            get { return false; }
        }
        /// <summary>
        /// The list of targets hit.
        /// </summary>
        protected List<TargetHitInfo> TargetsHit
        {
            get;
            set;
        }
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            this.TargetsHit = new List<TargetHitInfo>();

            // On hit states
            this.OpponentStatesOnHit = new Dictionary<EState, StateActionData>();
            // Burn is always present in this map, which OnBurnInfoChangeEventHandler relies on
            // when it indexes EState.Burn without checking.
            this.OpponentStatesOnHit.Add(EState.Burn, new BurnStateActionData());

            // Event handlers
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponDesactivation, EventDispatcher.EPriority.Indicator, this.OnWeaponDesactivationEventHander);
            // The same handler serves two priorities: Validator decides whether the hit counts,
            // Condition records the target and applies damage and effects.
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Validator, this.OnWeaponHitEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BurnInfoChange, EventDispatcher.EPriority.Indicator, this.OnBurnInfoChangeEventHandler);
        }
        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Event handlers
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponDesactivation, EventDispatcher.EPriority.Indicator, this.OnWeaponDesactivationEventHander);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Validator, this.OnWeaponHitEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BurnInfoChange, EventDispatcher.EPriority.Indicator, this.OnBurnInfoChangeEventHandler);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Should be executed each frame.
        /// </summary>
        public override void Run()
        {
            base.Run();

            // Entries are dropped once they are older than HitDelay, letting the same target be
            // hit again; a HitDelay of 0 or less keeps them until deactivation.
            if(this.AttackInfo.CanHitSameTargetMultipleTimes)
            {
                // Iterates backwards because entries are removed during the loop.
                for (int i = this.TargetsHit.Count - 1; i >= 0; i--)
                {
                    TargetHitInfo targetHit = this.TargetsHit[i];

                    targetHit.Run();
                    if (targetHit.Timer > this.AttackInfo.HitDelay &&
                        this.AttackInfo.HitDelay > 0.0f)
                    {
                        this.TargetsHit.Remove(targetHit);
                    }
                }
            }
        }
        /// <summary>
        /// Checks whether the collider belongs to an opponent.
        /// </summary>
        /// <param name="other">The collider.</param>
        protected bool IsAnOpponent(Collider2D other, out Actor actor, out ActorCollider collider)
        {
            // Actor Collider?
            if (other.tag == "ActorCollider")
            {
                collider = other.gameObject.GetComponent<ActorCollider>();
                // Hitting a collider of the owner itself is never treated as an opponent hit.
                actor = collider.Actor;

                // Not the owner?
                return actor != this.Owner;
            }

            collider = null;
            actor = null;
            return false;
        }
        /// <summary>
        /// Called when the weapon should (try) to hit.
        /// If this method is overrided, the new one should call this one once.
        /// </summary>
        /// <param name="other">The collider.</param>
        protected void Hit(Collider2D other)
        {
            Actor actor;
            ActorCollider collider;

            // Actor Collider?
            if (this.IsAnOpponent(other, out actor, out collider))
            {
                // Opponent actors are checked before obstacles, so an ActorCollider on the
                // Obstacle layer still counts as an actor hit.
                this.Hit(EWeaponHitType.Actor, actor, other, other.gameObject);
            }
            // Obstacle?
            else if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
            {
                // HitableObstacle?
                HitableObstacle hitableObstacle = other.gameObject.GetComponent<HitableObstacle>();
                if (hitableObstacle)
                {
                    this.Hit(EWeaponHitType.HitableObstacle, hitableObstacle, other, other.gameObject);
                }
                else
                {
                    this.Hit(EWeaponHitType.Obstacle, null, other, other.gameObject);
                }
            }
            // Weapon?
            else if (AttackDestroyProjectile && other.tag == "Weapon")
            {
                // Projectile?
                Projectile projectile = other.GetComponent<Projectile>();
                if (projectile)
                {
                    // The obstacle argument is null for projectile hits, unlike the actor and
                    // obstacle cases.
                    this.Hit(EWeaponHitType.Projectile, projectile, other, null);
                }
            }
        }
        /// <summary>
        /// Hits.
        /// </summary>
        /// <param name="weaponHitType">The weapon hit type.</param>
        /// <param name="target">The target.</param>
        /// <param name="collider">The collider.</param>
        /// <param name="obstacle">The game object which has been hit.</param>
        protected void Hit(EWeaponHitType weaponHitType, GameElement target, Collider2D collider, GameObject obstacle = null)
        {
            new WeaponHitAction()
            {
                WeaponHitType = weaponHitType,
                Weapon = this,
                Target = target,
                Collider = collider,
                Obstacle = obstacle
            }.Start();
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Called when the trigger collider detects a hit.
        /// </summary>
        /// <param name="other">The other collider.</param>
        void OnTriggerEnter2D(Collider2D other)
        {
            if(!this.OverrideHit)
            {
                this.Hit(other);
            }
        }
        /// <summary>
        /// Called while the trigger collider continue to detect a hit.
        /// </summary>
        /// <param name="other">The other collider.</param>
        void OnTriggerStay2D(Collider2D other)
        {
            if (!this.OverrideHit)
            {
                // Hit is attempted every frame of overlap; TargetsHit and the Validator pass stop
                // the same target from being damaged every frame.
                this.Hit(other);
            }
        }
        /// <summary>
        /// Called when the trigger exits.
        /// </summary>
        /// <param name="other">The other collider.</param>
        void OnTriggerExit2D(Collider2D other)
        {
            // With HitOnEveryTriggerEnter, leaving the trigger forgets the target, so re-entering
            // counts as a new hit regardless of HitDelay.
            if (this.AttackInfo.HitOnEveryTriggerEnter)
            {
                for (int i = 0; i < this.TargetsHit.Count; ++i)
                {
                    if (this.TargetsHit[i].Collider == other)
                    {
                        this.TargetsHit.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the active weapon is deactivated.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnWeaponDesactivationEventHander(PankapuEventArgs args)
        {
            WeaponDesactivationEvent weaponEvent = args.Event as WeaponDesactivationEvent;

            if (weaponEvent.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Indicator:
                        // Deactivation forgets every target hit, so the next activation can hit
                        // them again.
                        this.TargetsHit.Clear();
                        break;
                }
            }
        }
        /// <summary>
        /// Called when a weapon attack hits an Actor.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent weaponEvent = args.Event as WeaponHitEvent;

            if (weaponEvent.Weapon == this)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Validator:
                        // Already hit
                        if (this.TargetsHit.Find(x => x.Target == weaponEvent.Target) != null)
                        {
                            weaponEvent.IsCancelled = true;
                        }

                        Actor targetActor = weaponEvent.Target as Actor;
                        if (targetActor != null)
                        {
                            // Actor is of the same type?
                            if(targetActor.ActorType == this.Owner.ActorType)
                            {
                                weaponEvent.IsCancelled = true;
                            }

                            // Actor is in game now?
                            // If not a projectile, prevent from attacking a non in game object (like a ForestClone).
                            if (!this.IsProjectile && !targetActor.IsInGame)
                            {
                                weaponEvent.IsCancelled = true;
                            }
                        }

                        // Deactivated?
                        if (!this.IsActivated)
                        {
                            weaponEvent.IsCancelled = true;
                        }
                        break;
                    case EventDispatcher.EPriority.Condition:
                        // The target is recorded even when the hit is blocked, so a blocked hit
                        // still counts toward the re-hit delay.
                        this.TargetsHit.Add(new TargetHitInfo(weaponEvent.Target, weaponEvent.Collider));

                        if (!weaponEvent.IsBlocked)
                        {
                            // Actor?
                            Actor actor = weaponEvent.Target as Actor;
                            if (actor)
                            {
                                // Feature change
                                FeatureChangeAction featureChange = new FeatureChangeAction(weaponEvent.Target);
                                featureChange.Source = Owner;
                                featureChange.Weapon = this;
                                featureChange.FeatureType = EFeatureType.LifePoints;
                                if (this.AttackInfo.RelativeDamages)
                                {
                                    // Relative damage scales the source's value, e.g. source 80
                                    // with ratio 0.25 gives -20 life points.
                                    featureChange.BaseModifier = -Mathf.RoundToInt(
                                        this.RelativeDamagesSource.Value * this.AttackInfo.RelativeDamagesValue);
                                }
                                else
                                {
                                    featureChange.BaseModifier = -this.AttackInfo.Damages;
                                }
                                
                                // Max damage on the player = 25 life points.
                                if (actor.ActorType == EActorType.Player)
                                {
                                    // Caps a single hit on the player at 25 life points lost,
                                    // whatever the damage computed above.
                                    featureChange.MaximumModifier = -25;
                                }
                                featureChange.Reason = EFeatureChangeReason.AttackHit;
                                featureChange.Start();

                                // Dizziness
                                if (this.AttackInfo.CauseDizziness)
                                {
                                    new DizzinessAction(actor)
                                    {
                                        Source = Owner,
                                        Reason = EDizzinessReason.AttackHit,
                                        CausePushBack = this.AttackInfo.CausePushBack,
                                        PushBackDistance = this.AttackInfo.PushBackDistance,
                                        PushBackDuration = this.AttackInfo.PushBackDuration
                                    }.Start();
                                }

                                // State
                                foreach (KeyValuePair<EState, StateActionData> pair in this.OpponentStatesOnHit)
                                {
                                    StateActionData stateData = pair.Value;
                                    // Each on-hit state rolls independently; a state with zero
                                    // duration never applies, and Chances acts as a probability
                                    // since Random.value lies in 0..1.
                                    if (stateData.Duration > 0.0f &&
                                        UnityEngine.Random.value < stateData.Chances)
                                    {
                                        StateAction stateAction = stateData.CreateAction(this.Owner) as StateAction;
                                        stateAction.Targets = new List<GameElement> { actor };
                                        stateAction.Start();
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Called when the informations about on hit burn change.
        /// </summary>
        /// <param name="args">The event.</param>
        private void OnBurnInfoChangeEventHandler(PankapuEventArgs args)
        {
            BurnInfoChangeEvent burnEvent = args.Event as BurnInfoChangeEvent;

            if (burnEvent.Target == this.Owner)
            {
                // Burn modifiers are added cumulatively to this weapon's burn data whenever the
                // weapon's owner is the event target.
                BurnStateActionData burnData = this.OpponentStatesOnHit[EState.Burn] as BurnStateActionData;
                burnData.Damages += burnEvent.DamagesModifier;
                burnData.Duration += burnEvent.DurationModifier;
                burnData.Interval += burnEvent.DamagesIntervalModifier;
                burnData.Chances += burnEvent.ChancesModifier;
            }
        }
        #endregion
    }
}
