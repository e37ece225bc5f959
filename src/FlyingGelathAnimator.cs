/*
 * Plays the flying enemy's Spine animations: run by default, a base attack when its own weapon
 * starts an attack, and death. Whenever an animation ends while the weapon is still attacking, it
 * ends that attack by the stored base attack id, so an attack lasts exactly as long as its
 * animation.
 */
using UnityEngine;

namespace Pankapu
{
    public class FlyingGelathAnimator : DizzyActorAnimator
    {
        public SkeletonAnimation Body;

        public FlyingGelath FlyingGelath { get; protected set; }

        protected override void Awake()
        {
            Skeleton = Body;
            base.Awake();
            // A typed copy of the base Actor reference, used to reach the weapon in the end
            // handler.
            FlyingGelath = Actor as FlyingGelath;
        }

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args) 
        {
            AttackStartEvent _event = args.Event as AttackStartEvent;
            // Every enemy's attack passes through the same global event, so only weapons owned by
            // this actor trigger an animation here.
            if (_event.Weapon.Owner == Actor) 
            {
                PlayBaseAttack(_event.AttackId, _event.Combo);
            }
        }

        #endregion

        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false, 0f);
        }

        protected override void PlayAppropriateAnimationImpl()
        {
            // Run is played without looping; PlayAppropriateAnimationImpl chooses it again after
            // it ends.
            PlayAnimation(RUN, false, 0f);
        }

        protected override void OnAnimationEndEventHandler(Spine.AnimationState state, int trackIndex)
        {
            base.OnAnimationEndEventHandler(state, trackIndex);
            // This runs after any animation ends, not only an attack, so the check keeps a
            // finished attack from being ended twice.
            if (FlyingGelath.Weapon.IsAttacking)
            {
                FlyingGelath.Weapon.EndAttackById(BaseAttackId);
            }
        }
    }
}
