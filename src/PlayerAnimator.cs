/*
 * Drives the player's Spine animations and visual effects from gameplay events sent through the
 * global EventDispatcher. Handlers are registered in OnEnable and removed in OnDisable. Each
 * handler first filters the event to this animator's own Actor, then plays animations, toggles
 * effect objects, or swaps the active body skeleton when the aegis changes. Many handlers raise
 * and lower BlockingAnimationCount in pairs, for spawn and despawn, attacks, block, dodge and
 * double jump; the pairs can span several events. SetAegis resets that counter. Spawn and death
 * sequences chain one-shot FX callbacks that end by calling Actor.EndSpawn or Actor.EndDespawn.
 */
using UnityEngine;
using Spine;

namespace Pankapu
{
    public class PlayerAnimator : GravityActorAnimator
    {
        /// <summary>
        /// One body skeleton per aegis type; SetAegis assigns one of them to Skeleton, so later
        /// PlayAnimation calls go to the body of the current aegis.
        /// </summary>
        public SkeletonAnimation BraveryBody;
        /// <summary>
        /// Activated by OnAegisChangeStartEventHandler when the Bravery aegis is chosen; the Ardour
        /// and Faith switches below are handled the same way.
        /// </summary>
        public GameObject BraverySwitch;
        public SkeletonAnimation ArdourBody;
        public GameObject ArdourSwitch;
        public SkeletonAnimation FaithBody;
        public GameObject FaithSwitch;

        /// <summary>
        /// Jump effects are detached from their parent when played, so their authored local
        /// positions are cached in Awake and reused as offsets from the actor.
        /// </summary>
        public Transform JumpLeftFX;
        public Transform JumpRightFX;
        public Transform DoubleJumpFX;
        /// <summary>
        /// Picked by facing in OnGroundChangeEventHandler: the left effect plays when the actor
        /// looks right, the right one when it looks left.
        /// </summary>
        public GameObject LandingLeftFX;
        public GameObject LandingRightFX;
        public GameObject OrbLifeTakenFX;

        /// <summary>
        /// Its DeathFX component is fetched in Awake and drives the hide-and-end steps of the death
        /// sequence.
        /// </summary>
        [Tooltip("FX for death animation")]
        public GameObject _fxDeathObject = null;
        protected DeathFX m_deathFX = null;

        /// <summary>
        /// Its SpawnFX component is fetched in Awake; its DisplayPankapu and FXEnd events drive the
        /// respawn sequence.
        /// </summary>
        [Tooltip("FX for respawn animation")]
        public GameObject _fxSpawnObject = null;
        protected SpawnFX m_spawnFX = null;

        public BaseFX GuardFX;

        private Vector3 m_jumpLeftFXOffset;
        private Vector3 m_jumpRightFXOffset;
        private Vector3 m_doubleJumpFXOffset;

        private float m_fallDistance = 0;

        public Player Player { get; protected set; }

        /// <summary>
        /// True between an air jump and the first of landing or the end of "OK_doublejump_rise". It
        /// makes sure the BlockingAnimationCount raised for the double jump is lowered only once.
        /// </summary>
        private bool m_doubleJumpEnabled = false;

        protected override void Awake()
        {
            base.Awake();

            // This animator expects its Actor to be a Player; the handlers below read
            // Player.CurrentAegis without a null check.
            Player = Actor as Player;

            HitTint = new Color(.8f, 0, 0);

            // Reads localPosition while the effects are still parented, before the jump handler
            // detaches them.
            m_jumpLeftFXOffset = JumpLeftFX.transform.localPosition;
            m_jumpRightFXOffset = JumpRightFX.transform.localPosition;
            m_doubleJumpFXOffset = DoubleJumpFX.transform.localPosition;

            // Both FX objects must be assigned and carry the matching component, or the spawn and
            // death sequences will fail when they try to play.
            m_spawnFX = _fxSpawnObject.GetComponent<SpawnFX>();
            m_deathFX = _fxDeathObject.GetComponent<DeathFX>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The dispatcher is a shared singleton, so every handler receives events for all
            // actors and must filter on its own Actor. Each registration here needs a matching
            // removal in OnDisable with the same event type, priority and handler.
            EventDispatcher.Singleton.addEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Display, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AegisChangeApply, EventDispatcher.EPriority.Display, OnAegisChangeApplyEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Display, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Display, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);

            // Block events are handled at Condition priority rather than Display. The block
            // handlers switch on that same priority, so the two places must change together.
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Condition, OnBlockStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Condition, OnBlockEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Display, OnDodgeStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DodgeEnd, EventDispatcher.EPriority.Display, OnDodgeEndEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Display, OnGroundChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.JumpApply, EventDispatcher.EPriority.Display, OnJumpApplyEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Display, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);

            EventDispatcher.Singleton.addEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Display, OnSpawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Display, OnSpawnEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Display, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Display, OnDespawnEndEventHandler);

        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Mirrors OnEnable one for one so a disabled animator no longer reacts to events.
            EventDispatcher.Singleton.removeEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Display, OnAegisChangeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AegisChangeApply, EventDispatcher.EPriority.Display, OnAegisChangeApplyEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Display, OnAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Display, OnAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Condition, OnBlockStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Condition, OnBlockEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Display, OnDodgeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeEnd, EventDispatcher.EPriority.Display, OnDodgeEndEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Display, OnGroundChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.JumpApply, EventDispatcher.EPriority.Display, OnJumpApplyEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Display, OnLifePointsChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);

            EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Display, OnSpawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Display, OnSpawnEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Display, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Display, OnDespawnEndEventHandler);
        }

        #region Event Handlers

        private void OnSpawnStartEventHandler(PankapuEventArgs args)
        {
            // Each handler is registered at a single priority, so the inner switch on
            // args.Priority only lets that priority through.
            SpawnStartEvent evt = args.Event as SpawnStartEvent;
            if (evt.Target == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:
                        // Selects the body for the current aegis before anything is shown.
                        // SetAegis also resets BlockingAnimationCount.
                        SetAegis(Player.CurrentAegis.AegisType);

                        switch (evt.SpawnType)
                        {
                            case ESpawnType.Respawn:
                            case ESpawnType.Teleport:

                                // Held until the SpawnEnd event for Respawn or Teleport lowers it
                                // again in OnSpawnEndEventHandler.
                                BlockingAnimationCount++;

                                // The body stays hidden until the spawn effect raises
                                // DisplayPankapu.
                                Skeleton.GetComponent<MeshRenderer>().enabled = false;

                                // Both callbacks unsubscribe themselves when they run, so each
                                // spawn adds one fresh pair of one-shot subscriptions.
                                m_spawnFX.DisplayPankapu += OnSpawnDisplayPankapuEventHandler;
                                m_spawnFX.FXEnd += OnSpawnFXEndEventHandler;

                                m_spawnFX.Play();

                                break;

                            case ESpawnType.FromRight:

                                // An actor entering from the right faces left; other spawn types
                                // keep their current facing.
                                LookingToTheRight = false;

                                break;
                        }
                        break;
                }
            }
        }

        private void OnSpawnEndEventHandler(PankapuEventArgs args)
        {
            SpawnEndEvent evt = args.Event as SpawnEndEvent;
            if (evt.Target == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        switch (evt.SpawnType)
                        {
                            case ESpawnType.Respawn:
                            case ESpawnType.Teleport:

                                // Lowers the count raised in OnSpawnStartEventHandler, for the
                                // same two spawn types only.
                                BlockingAnimationCount--;

                                break;
                        }
                        break;
                }
            }
        }

        private void OnSpawnDisplayPankapuEventHandler(BaseFX sender, BaseFX.FXEventArgs args)
        {
            // Unsubscribes first so the handler runs once per spawn.
            m_spawnFX.DisplayPankapu -= OnSpawnDisplayPankapuEventHandler;

            Skeleton.GetComponent<MeshRenderer>().enabled = true;
            // Plays the respawn animation on track 0, the same moment the mesh becomes visible.
            PlayAnimation(RESPAWN, false, 0);
        }

        private void OnSpawnFXEndEventHandler(BaseFX sender, BaseFX.FXEventArgs args)
        {
            m_spawnFX.FXEnd -= OnSpawnFXEndEventHandler;

            // Finishing the spawn effect is what completes the spawn on the actor side.
            Actor.EndSpawn();
        }

        private void OnDespawnStartEventHandler(PankapuEventArgs args)
        {
            DespawnStartEvent evt = args.Event as DespawnStartEvent;
            if (evt.Target == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        switch (evt.DespawnType)
                        {
                            case EDespawnType.Teleport:

                                // Held until the Teleport DespawnEnd event is handled in
                                // OnDespawnEndEventHandler.
                                BlockingAnimationCount++;

                                // Starts the chain: death animation, then the death FX, which
                                // hides the mesh and finally calls Actor.EndDespawn.
                                PlayDeath();

                                break;

                            case EDespawnType.ToLeft:

                                // Leaving to the left or right only sets the facing; it plays no
                                // animation and leaves the counter unchanged.
                                LookingToTheRight = false;

                                break;
                            case EDespawnType.ToRight:

                                LookingToTheRight = true;

                                break;
                        }
                        break;
                }
            }
        }

        private void OnDespawnEndEventHandler(PankapuEventArgs args)
        {
            DespawnEndEvent evt = args.Event as DespawnEndEvent;
            if (evt.Target == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        switch (evt.DespawnType)
                        {
                            case EDespawnType.Teleport:

                                // Lowers only the count raised for a Teleport despawn; ToLeft and
                                // ToRight never raised it.
                                BlockingAnimationCount--;

                                break;
                        }
                        break;
                }
            }
        }


        protected override void PlayDeath()
        {
            // Subscribes on the returned track entry, so the FX starts only when this particular
            // death animation completes.
            TrackEntry te = PlayAnimation(DEATH, false, 0);
            te.Complete += OnDeathAnimationCompleteEventHandler;

            // Display FX once death ended
        }

        private void OnDeathAnimationCompleteEventHandler(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            // Subscribes the one-shot FX callbacks right before playing, the same way the spawn
            // sequence does.
            m_deathFX.HidePankapu += OnDeathFXHidePankapuEventHandler;
            m_deathFX.FXEnd += OnDeathFXEndEventHandler;

            m_deathFX.Play();
        }

        private void OnDeathFXHidePankapuEventHandler(BaseFX sender, BaseFX.FXEventArgs args)
        {
            m_deathFX.HidePankapu -= OnDeathFXHidePankapuEventHandler;

            // The DeathFX decides when the body disappears during its effect, not at the start.
            Skeleton.GetComponent<MeshRenderer>().enabled = false;
        }

        private void OnDeathFXEndEventHandler(BaseFX sender, BaseFX.FXEventArgs args)
        {
            m_deathFX.FXEnd -= OnDeathFXEndEventHandler;
            // The end of the death effect completes the despawn on the actor side.
            Actor.EndDespawn();
        }

        private void OnAegisChangeStartEventHandler(PankapuEventArgs args)
        {
            AegisChangeStartEvent evt = args.Event as AegisChangeStartEvent;
            if (evt.Target == Actor)
            {
                // Only activates the switch object for the new aegis type; the body itself changes
                // later, when AegisChangeApply arrives.
                switch (evt.AegisType)
                {
                    case EAegisType.Ardour:
                        ArdourSwitch.SetActive(true);
                        break;
                    case EAegisType.Bravery:
                        BraverySwitch.SetActive(true);
                        break;
                    case EAegisType.Faith:
                        FaithSwitch.SetActive(true);
                        break;
                }
            }
        }

        private void OnAegisChangeApplyEventHandler(PankapuEventArgs args)
        {
            AegisChangeApplyEvent evt = args.Event as AegisChangeApplyEvent;
            if (evt.Target == Actor)
            {
                // The skeleton swap is delayed to the apply event, so the switch effect started
                // above can play first.
                SetAegis(evt.AegisType);
            }
        }

        private void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
        {
            AttackPreparationStartEvent evt = args.Event as AttackPreparationStartEvent;
            if (evt.Weapon.Owner == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        // For the charged special, this hold is released either here on cancel or
                        // by AttackEnd. The charged release in OnAttackStartEventHandler does not
                        // raise the count again.
                        BlockingAnimationCount++;

                        // Plays the startup once and then loops the charge cycle until another
                        // animation replaces it.
                        PlayAnimations(new AnimationInfo[] { new AnimationInfo("OK_specialAttack_charge_01_startup", false, 0),
                                                             new AnimationInfo("OK_specialAttack_charge_02_cycle", true, 0) });
                        break;
                }
            }
        }

        private void OnAttackPreparationEndEventHandler(PankapuEventArgs args)
        {
            AttackPreparationEndEvent evt = args.Event as AttackPreparationEndEvent;
            if (evt.Weapon.Owner == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        // Example: preparation start raises the count from 0 to 1. If canceled, it
                        // drops back to 0 here. If not canceled, the count stays at 1 until the
                        // charged weapon's AttackEnd lowers it to 0.
                        if (evt.PreparationCanceled == true)
                        {
                            BlockingAnimationCount--;
                        }

                        break;
                }
            }
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent evt = args.Event as AttackStartEvent;
            if (evt.Weapon.Owner == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:
                        // Compares the event's weapon with each weapon slot of the current aegis
                        // to pick the animation.
                        if (evt.Weapon == Player.CurrentAegis.BaseWeapon)
                        {
                            BlockingAnimationCount++;

                            // AttackId and Combo choose the base attack animation. When that
                            // animation ends, OnAnimationEndEventHandler ends the attack through
                            // BaseAttackId.
                            PlayBaseAttack(evt.AttackId, evt.Combo);
                        }
                        else if (evt.Weapon == Player.CurrentAegis.SpecialWeapon)
                        {
                            BlockingAnimationCount++;

                            PlayAnimation(SPECIAL_ATTACK, false, 0);
                        }
                        else if (evt.Weapon == Player.CurrentAegis.ChargedSpecialWeapon)
                        {
                            // Raises no count here, because the count raised during preparation is
                            // still held.
                            PlayAnimation("OK_specialAttack_charge_03_release", false, 0);
                        }
                        else if (evt.Weapon == Player.CurrentAegis.SpecialAirWeapon)
                        {
                            BlockingAnimationCount++;

                            // The air special loops its cycle animation until the attack ends.
                            PlayAnimations(new AnimationInfo[] { new AnimationInfo("OK_specialAttackAir_startup", false, 0),
                                                                 new AnimationInfo("OK_specialAttackAir_cycle", true, 0) });
                        }
                        break;
                }
            }
        }

        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent evt = args.Event as AttackEndEvent;
            if (evt.Weapon.Owner == Actor)
            {
                // Lowers the count once for any of the four weapons of the current aegis. This
                // matches the single increment made either at attack start or, for the charged
                // special, at preparation start.
                if (evt.Weapon == Player.CurrentAegis.BaseWeapon ||
                    evt.Weapon == Player.CurrentAegis.SpecialWeapon ||
                    evt.Weapon == Player.CurrentAegis.ChargedSpecialWeapon ||
                   evt.Weapon == Player.CurrentAegis.SpecialAirWeapon
                    )
                {
                    switch (args.Priority)
                    {
                        case EventDispatcher.EPriority.Display:

                            BlockingAnimationCount--;

                            break;
                    }
                }
            }
        }

        private void OnBlockStartEventHandler(PankapuEventArgs args)
        {
            BlockStartEvent evt = args.Event as BlockStartEvent;
            if (evt.Actor == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Condition:

                        // Stays held while blocking and is lowered when BlockEnd arrives at the
                        // same Condition priority.
                        BlockingAnimationCount++;

                        // Plays the start once and then loops. OnAnimationCompleteEventHandler
                        // also returns to BLOCK_LOOP after a blocked hit.
                        PlayAnimations(new AnimationInfo[] { new AnimationInfo(BLOCK_START, false, 0),
                                                             new AnimationInfo(BLOCK_LOOP, true, 0) });

                        break;
                }
            }
        }

        private void OnBlockEndEventHandler(PankapuEventArgs args)
        {
            BlockEndEvent evt = args.Event as BlockEndEvent;
            if (evt.Actor == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Condition:

                        BlockingAnimationCount--;

                        break;
                }
            }
        }

        private void OnDodgeStartEventHandler(PankapuEventArgs args)
        {
            DodgeStartEvent evt = args.Event as DodgeStartEvent;
            if (evt.Actor == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        // Released in OnDodgeEndEventHandler. When the "OK_dodge" animation ends,
                        // OnAnimationEndEventHandler calls Player.EndDodge.
                        BlockingAnimationCount++;

                        PlayAnimation("OK_dodge", false, 0);

                        break;
                }
            }
        }

        private void OnDodgeEndEventHandler(PankapuEventArgs args)
        {
            DodgeEndEvent evt = args.Event as DodgeEndEvent;
            if (evt.Actor == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        BlockingAnimationCount--;

                        break;
                }
            }
        }

        private void OnGroundChangeEventHandler(PankapuEventArgs args)
        {
            GroundChangeEvent evt = args.Event as GroundChangeEvent;
            if (evt.Actor == Actor)
            {
                // Reacts only to ground changes that leave the actor grounded; take-offs fall
                // through.
                if (MovableActor.IsGrounded)
                {
                    // Example: a fall of 2 plays no landing effect, while a fall of 2.5 plays one.
                    if (evt.FallDistance > 2)
                    {
                        if (Actor.LookingToTheRight)
                        {
                            LandingLeftFX.SetActive(true);
                        }
                        else
                        {
                            LandingRightFX.SetActive(true);
                        }
                    }

                    // Landing before the rise animation ends releases the double-jump hold here
                    // instead of in OnAnimationEndEventHandler; the flag prevents a second
                    // decrement.
                    if (m_doubleJumpEnabled == true)
                    { // Cancel doublejump by landing
                        m_doubleJumpEnabled = false;

                        BlockingAnimationCount--;
                    }
                }
            }
        }


        private void OnJumpApplyEventHandler(PankapuEventArgs args)
        {
            JumpApplyEvent evt = args.Event as JumpApplyEvent;
            if (evt.Target == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        // Only jumps with the Jump reason produce effects; other reasons are
                        // ignored here.
                        if (evt.Reason == EJumpReason.Jump)
                        {
                            if (evt.AirJump == false)
                            {
                                if (Actor.LookingToTheRight)
                                {
                                    // Detaching keeps the dust at the take-off point in world
                                    // space while the actor moves away. The cached offset rebuilds
                                    // its original placement relative to the actor.
                                    JumpRightFX.parent = null;
                                    JumpRightFX.position = Actor.Position + m_jumpRightFXOffset;
                                    JumpRightFX.gameObject.SetActive(true);
                                }
                                else
                                {
                                    JumpLeftFX.parent = null;
                                    JumpLeftFX.position = Actor.Position + m_jumpLeftFXOffset;
                                    JumpLeftFX.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                // An air jump uses its own effect whatever the facing, and it also
                                // takes the blocking hold with its flag.
                                DoubleJumpFX.parent = null;
                                DoubleJumpFX.position = Actor.Position + m_doubleJumpFXOffset;
                                DoubleJumpFX.gameObject.SetActive(true);

                                m_doubleJumpEnabled = true;

                                BlockingAnimationCount++;

                                // Ending this animation releases the hold and sets JumpState to
                                // Zenith, unless landing happened first.
                                PlayAnimation("OK_doublejump_rise", false, 0);
                            }
                        }
                        break;
                }
            }
        }

        private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
        {
            LifePointsChangeEvent evt = args.Event as LifePointsChangeEvent;
            if (evt.Target == Actor)
            {
                // Only life gained from loot shows the orb effect; damage and other reasons do
                // not.
                if (evt.Reason == EFeatureChangeReason.Loot)
                {
                    OrbLifeTakenFX.SetActive(true);
                }
            }
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent evt = args.Event as WeaponHitEvent;
            if (evt.Target == Actor && evt.IsBlocked && evt.Target == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:

                        if (evt.IsBlocked)
                        {
                            // Plays the guard effect and a one-shot block-hit animation.
                            // OnAnimationCompleteEventHandler then loops BLOCK_LOOP again if the
                            // actor is still blocking.
                            GuardFX.Play();
                            PlayAnimation(BLOCK_HIT, false, 0);
                        }
                        break;
                }
            }
        }
        #endregion

        protected override void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
        {
            base.OnAnimationEvent(state, trackIndex, e);

            if (e.Data.Name == "ardourCombo2Move")
            {
                // Moves the actor against its facing: the value is -1 when looking right and 1
                // when looking left, with .5f passed as the next argument.
                Behaviour.StartOverrideHorizontalMovement(LookingToTheRight ? -1 : 1, .5f, true, true);
            }
            else if (e.Data.Name == "ardourDodgeMove")
            {
                // Same as above with a value of 6 against the facing and .3f as the next argument,
                // for the Ardour dodge.
                Behaviour.StartOverrideHorizontalMovement(LookingToTheRight ? -6f : 6f, .3f, false, true);
            }
        }

        protected override void OnAnimationEndEventHandler(Spine.AnimationState state, int trackIndex)
        {
            base.OnAnimationEndEventHandler(state, trackIndex);

            // Reads the name of the animation now on the track. The checks below compare it with
            // specific animation names.
            string animationName = state.GetCurrent(trackIndex).Animation.Name;
                
            // Runs on every animation end, whatever its name: a base attack still in progress is
            // ended by the BaseAttackId the base class keeps.
            if (Player.CurrentAegis.BaseWeapon != null && Player.CurrentAegis.BaseWeapon.IsAttacking)
            {
                Player.EndBaseAttackById(BaseAttackId);
            }

            if (animationName == "OK_specialAttack_charge_03_release")
            {
                // The charged special ends when its release animation ends, with false passed to
                // EndAttack.
                Player.CurrentAegis.ChargedSpecialWeapon.EndAttack(false);
            }

            if (animationName == "OK_dodge")
            {
                Player.EndDodge();
            }

            // Releases the hold only if landing has not already done so, then marks the jump as at
            // its zenith.
            if (animationName == "OK_doublejump_rise" && m_doubleJumpEnabled == true)
            {
                m_doubleJumpEnabled = false;

                BlockingAnimationCount--;

                JumpState = EJumpState.Zenith;
            }
        }

        protected override void OnAnimationCompleteEventHandler(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            base.OnAnimationCompleteEventHandler(state, trackIndex, loopCount);

            string animationName = state.GetCurrent(trackIndex).Animation.Name;

            // Returns to the looping guard pose after a blocked hit only while the actor is still
            // blocking; otherwise the next animation is left to other handlers.
            if (animationName == BLOCK_HIT && Actor.IsBlocking == true)
            {
                PlayAnimation(BLOCK_LOOP, true, 0);
            }
        }

        private void SetAegis(EAegisType aegisType)
        {
            // Remembers what the outgoing body was playing on track 0 so a hit reaction can carry
            // over to the new body.
            TrackEntry currentAnimation = null;

            if (Skeleton != null)
            {
                currentAnimation = Skeleton.state.GetCurrent(0);

                // Restores full opacity on the outgoing body before it is replaced.
                Skeleton.skeleton.A = 1;
            }

            switch (aegisType)
            {
                case EAegisType.Bravery:
                    // An aegis type outside these three cases leaves Skeleton unchanged.
                    Skeleton = BraveryBody;
                    break;
                case EAegisType.Ardour:
                    Skeleton = ArdourBody;
                    break;
                case EAegisType.Faith:
                    Skeleton = FaithBody;
                    break;
            }

            if (currentAnimation != null)
            {
                // A hit reaction continues on the new body from the same time. Any other animation
                // is dropped, and all blocking holds are cleared.
                if (currentAnimation.Animation.Name == HIT)
                {
                    PlayAnimation(currentAnimation.Animation.Name, false, currentAnimation.Time);
                }
                else
                {
                    // Forcing 0 discards any increments still waiting for their matching
                    // decrement, such as an attack in progress when the body changes.
                    BlockingAnimationCount = 0;
                }
            }
            else
            {
                // With no previous skeleton or no animation on track 0, the counter also starts
                // from 0, as on the first spawn.
                BlockingAnimationCount = 0;
            }
        }
    }
}
