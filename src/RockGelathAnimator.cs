/*
 * Animates the rock gelath. Each LateRun copies the actor's grounded state into ActorIsGrounded
 * before the base update. A change of that value, or its first assignment, sets the flag asking
 * for an appropriate animation: the run clip on the ground or a fall clip in the air. An unblocked
 * weapon hit while the rock is present removes the rock attachments from the skeleton, keeping a
 * local rock flag in step with the actor's. Completing the death clip ends the despawn.
 */
using UnityEngine;

namespace Pankapu
{
    public class RockGelathAnimator : DizzyActorAnimator
    {
        public SkeletonAnimation Body;

        public RockGelathAnimator()
        {
            m_actorIsGroundedSetted = false;
            m_actorIsGrounded = false;
        }

        public bool ActorIsGrounded
        {
            get 
            {
                return m_actorIsGrounded;
            }
            set
            {
                // The first write always counts as a change, so even an initial false requests an
                // animation. Writing false again on the next frame changes nothing.
                bool changed = (value != m_actorIsGrounded) || !m_actorIsGroundedSetted;
                m_actorIsGrounded = value;
                m_actorIsGroundedSetted = true;
                if (changed)
                {
                    m_needAppropriateAnimation = true;
                }
            }
        }

        protected override void Awake()
        {
            Skeleton = Body;
            base.Awake();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }

        public override void LateRun()
        {
            // Set before base.LateRun, so the base update already sees this frame's grounded
            // state.
            ActorIsGrounded = Actor.IsGrounded;
            base.LateRun();
        }

        protected override void PlayAppropriateAnimationImpl()
        {
            if (Actor.IsGrounded)
            {
                PlayAnimation(RUN, false);
            }
            else
            {
                PlayAnimation("OK_fall", false);
            }
        }
        
        #region Event Handler

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as WeaponHitEvent;
        
            // Relies on the actor's Modifier-priority handler having marked hits as blocked, so
            // only the unblocked rock-breaking hit reaches this branch. The local flag makes the
            // branch run once.
            if (evt.Target == Actor && m_hasRock && !evt.IsBlocked)
            {
                // Clearing both slot attachments removes the rock from the drawn skeleton.
                Body.skeleton.FindSlot("RockRed").Attachment = null;
                Body.skeleton.FindSlot("RockBlack").Attachment = null;
                m_hasRock = false;
            }
        }

        #endregion
        
        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false);
        }
        
        protected override void OnAnimationCompleteEventHandler(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            base.OnAnimationCompleteEventHandler(state, trackIndex, loopCount);

            // Get the animation
            var anim = state.GetCurrent(trackIndex).Animation.Name;

            // Set the animation completed
            if (anim == DEATH)
            {
                Actor.EndDespawn();
            }
        }

        private bool m_hasRock = true;
        private bool m_actorIsGroundedSetted;
        private bool m_actorIsGrounded;
    }
}
