/*
 * Plays the Soush enemy's Spine animations and keeps BlockingAnimationCount in step with its
 * attacks and blocks. An attack start or a block start raises the count and plays either the
 * attack animation or the block start followed by the block loop; the matching end events lower
 * the count again. A blocked hit on the actor plays the block-hit animation and then returns to
 * the block loop. When any animation ends, a finished death animation completes the despawn, and
 * an attack still in progress is ended by the stored id, so an attack lasts as long as its
 * animation.
 */
using UnityEngine;

namespace Pankapu
{
    public class SoushAnimator : DizzyActorAnimator
    {
        public SkeletonAnimation Body;

        public Soush Soush { get; protected set; }

        protected override void Awake()
        {
            Skeleton = Body;
            base.Awake();
            Soush = Actor as Soush;
        }

        protected override void PlayAppropriateAnimationImpl()
        {
            // When nothing more specific is playing, a blocking actor holds the block loop and a
            // non-blocking one holds the static pose.
            if (Soush.IsBlocking)
            {
                PlayAnimation("OK_block_loop", false, 0f);
            }
            else
            {
                PlayAnimation(STATIC, false, 0f);
            }
        }

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            // Start and end events are registered as pairs, so every increment below has a
            // matching decrement.
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Display, OnBlockStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Display, OnBlockEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Display, OnBlockStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.BlockEnd, EventDispatcher.EPriority.Display, OnBlockEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }

        void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent _event = args.Event as AttackStartEvent;
            if (_event.Weapon == Soush.Weapon)
            {
                // Raised here and lowered in OnAttackEndEventHandler; an attack start without a
                // matching end leaves the count raised.
                BlockingAnimationCount++;
                PlayAnimation("OK_attack", false, 0f);
                // The id is stored so the end-of-animation handler can end this exact attack.
                BaseAttackId = _event.AttackId;
            }
        }

        void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent _event = args.Event as AttackEndEvent;
            if (_event.Weapon == Soush.Weapon)
            {
                BlockingAnimationCount--;
            }
        }

        void OnBlockStartEventHandler(PankapuEventArgs args)
        {
            BlockStartEvent _event = args.Event as BlockStartEvent;
            if (_event.Actor == Actor)
            {
                // Raised here and lowered in OnBlockEndEventHandler, in the same way as for
                // attacks.
                BlockingAnimationCount++;
                // The block start plays once, followed by the block loop, which repeats.
                PlayAnimations(new AnimationInfo("OK_block_start", false, 0f), new AnimationInfo("OK_block_loop", true, 0f));
            }
        }

        void OnBlockEndEventHandler(PankapuEventArgs args)
        {
            BlockEndEvent _event = args.Event as BlockEndEvent;
            if (_event.Actor == Actor)
            {
                // Only the count changes on block end; no animation is played here.
                BlockingAnimationCount--;
            }
        }

        void OnWeaponHitEventHandler(PankapuEventArgs args) 
        {
            WeaponHitEvent _event = args.Event as WeaponHitEvent;
            // Only hits that were blocked use the block-hit animation; other hits on this actor
            // are ignored by this handler.
            if (_event.Target == Actor && _event.IsBlocked) 
            {
                // The hit reaction plays once and then goes back to the looping block pose.
                PlayAnimations(new AnimationInfo(BLOCK_HIT, false, 0f), new AnimationInfo("OK_block_loop", true, 0f));
            }
        }

        #endregion

        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false, 0f);
        }

        protected override void OnAnimationEndEventHandler(Spine.AnimationState state, int trackIndex)
        {
            base.OnAnimationEndEventHandler(state, trackIndex);
            string animationName = state.GetCurrent(trackIndex).Animation.Name;
            if (animationName == DEATH)
            {
                Actor.EndDespawn();
            }
            // This runs after every animation end, including block animations, so an attack still
            // running is also ended when one of those finishes.
            if (Soush.Weapon.IsAttacking)
            {
                Soush.Weapon.EndAttackById(BaseAttackId);
            }
        }
    }
}
