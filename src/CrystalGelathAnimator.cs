/*
 * Drives the Spine skeleton of the crystal-covered enemy: a looping run animation, a one-shot
 * death animation, and the removal of its crystal spikes. When a crystal-destroying weapon hits
 * its actor, it clears the attachments of seven spike slots and turns on a break effect, and it
 * does this only once. When the death animation completes, it finishes the actor's despawn.
 */
using UnityEngine;

namespace Pankapu
{
    public class CrystalGelathAnimator : DizzyActorAnimator
    {
        public SkeletonAnimation Body;
        public StuckOnWallActorMovementBehaviour Behaviour;
        public GameObject CrystalBreakFX;
        /// <summary>
        /// Guards the spike removal so it happens at most once per instance; nothing resets it.
        /// </summary>
        private bool m_hasCrystal = true;

        protected override void Awake()
        {
            // Skeleton is assigned before base.Awake, so the base class already has it during its
            // own setup.
            Skeleton = Body;
            base.Awake();
        }

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
        }

        #endregion

        protected override void PlayAppropriateAnimationImpl()
        {
            float initialTrackTime = 0;

            // No animation has played yet, so the run loop starts at a random time between zero
            // and the run animation's full duration instead of at its beginning.
            if (Skeleton.AnimationName == null)
            {
                initialTrackTime = UnityEngine.Random.Range(0f, Skeleton.state.Data.skeletonData.FindAnimation(RUN).Duration);
            }

            PlayAnimation(RUN, true, initialTrackTime);
        }

        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false, 0f);
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent _event = args.Event as WeaponHitEvent;
            // All three conditions must hold: the hit targets this animator's actor, the spikes
            // are still present, and the weapon destroys crystals.
            if (_event.Target == Actor && m_hasCrystal && _event.Weapon.BraveryCrystalDestructor)
            {
                m_hasCrystal = false;

                // Setting a slot's attachment to null stops that part from being drawn; the seven
                // spike slots are cleared by their names in the skeleton.
                Body.skeleton.FindSlot("frontspike_left").Attachment = null;
                Body.skeleton.FindSlot("frontspike_right").Attachment = null;
                Body.skeleton.FindSlot("lowspike_left").Attachment = null;
                Body.skeleton.FindSlot("lowspike_right").Attachment = null;
                Body.skeleton.FindSlot("upspike_left").Attachment = null;
                Body.skeleton.FindSlot("upspike_mid").Attachment = null;
                Body.skeleton.FindSlot("upspike_right").Attachment = null;

                CrystalBreakFX.SetActive(true);
            }
        }

        protected override void OnAnimationCompleteEventHandler(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            base.OnAnimationCompleteEventHandler(state, trackIndex, loopCount);
            string animationName = state.GetCurrent(trackIndex).Animation.Name;
            // Spine raises complete events for each finished loop as well, so only a completed
            // death animation triggers the despawn.
            if (animationName == DEATH)
            {
                Actor.EndDespawn();
            }
        }
    }
}
