/*
 * Chooses animations for a gelath from gameplay state and feeds Spine animation events back into
 * movement. During LateRun an airborne, living, non-dizzy actor gets a fall, zenith or rise jump
 * clip, picked by vertical velocity. Landing on real ground plays a recover clip and ends
 * movement. Attack starts for the actor's own weapon play the base attack, and completing the
 * death clip ends the despawn. Events named inside the clips start or end movement and trigger the
 * jump, so the clips set when motion actually happens.
 */
using Spine;

namespace Pankapu
{
    public class GelathAnimator : DizzyActorAnimator
    {
        public GravityActorMovementBehaviour Behaviour;
        public SkeletonAnimation Body;

        public GelathAnimator()
        {
        }
        
        protected override void Awake()
        {
            base.Awake();
            Skeleton = Body;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Display, OnGroundChangeEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Display, OnGroundChangeEventHandler);
        }

        public override void LateRun()
        {
            base.LateRun();
            
            // Animate the jump state by checking the velocity
            if (!MovableActor.IsGrounded && !MovableActor.IsDead && !MovableActor.IsDizzy)
            {
                // Velocity bands: below -2 plays the fall clip, from -2 up to 2 plays the zenith,
                // and 2 or more plays the rise. For example, y = -1 plays the zenith clip.
                if (Behaviour.Velocity.y < -2)
                {
                    // The name check keeps an already-playing clip from restarting every frame; of
                    // the three jump clips, only the fall clip loops.
                    if (Skeleton.AnimationName != JUMP_FALL)
                    {
                        PlayAnimation(JUMP_FALL, true);
                    }
                }
                else if(Behaviour.Velocity.y < 2)
                {
                    if (Skeleton.AnimationName != JUMP_ZENITH)
                    {
                        PlayAnimation(JUMP_ZENITH, false);
                    }
                }
                else
                {
                    if (Skeleton.AnimationName != JUMP_RISE)
                    {
                        PlayAnimation(JUMP_RISE, false);
                    }
                }
            }
        }

        #region Event Handler

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as AttackStartEvent;
            
            if (evt.Weapon.Owner == Actor)
            {
                PlayBaseAttack(evt.AttackId, evt.Combo);
            }
        }

        private void OnGroundChangeEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as GroundChangeEvent;
            // Only a real landing counts: the new ground must be non-null and the change must not
            // come from the spawn frame.
            if (evt.Actor == Actor && evt.NewGround != null && !evt.FromSpawnFrame)
            {
                if (!Actor.IsDead && !Actor.IsDizzy)
                {
                    PlayAnimation(JUMP_RECOVER, false);
                }
                // Movement is ended even for a dead or dizzy actor; only the recover animation is
                // skipped.
                MovableActor.EndMovement();
            }
        }

        #endregion

        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false);
        }
        
        protected override void OnAnimationCompleteEventHandler(AnimationState state, int trackIndex, int loopCount)
        {
            base.OnAnimationCompleteEventHandler(state, trackIndex, loopCount);

            // Get the animation
            var anim = state.GetCurrent(trackIndex).Animation.Name;

            // Set the animation completed
            if (anim == DEATH)
            {
                // The despawn finishes only once the death clip has played to completion.
                Actor.EndDespawn();
            }
        }

        protected override void OnAnimationEvent(AnimationState state, int trackIndex, Spine.Event e)
        {
            base.OnAnimationEvent(state, trackIndex, e);
            
            if (e.Data.Name == "startMoving")
            {
                MovableActor.StartMovement();
            }
            else if (e.Data.Name == "endMoving")
            {
                MovableActor.EndMovement();
            }
            
            if (e.Data.Name == "startJumping")
            {
                MovableActor.StartJump();
            }
        }
    }
}
