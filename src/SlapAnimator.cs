/*
 * Plays the Slap enemy's Spine animations: a static pose by default, the base attack when its own
 * weapon starts an attack, and death. When any animation ends, it finishes the despawn if that
 * animation was death. It also ends an attack still in progress by the stored base attack id, so
 * an attack lasts as long as its animation.
 */
using UnityEngine;

namespace Pankapu
{
    public class SlapAnimator : DizzyActorAnimator
    {
        public SkeletonAnimation Body;

        public Slap Slap { get; protected set; }

        protected override void Awake()
        {
            Skeleton = Body;
            base.Awake();
            // A typed copy of the base Actor reference, used to compare against and end this
            // enemy's weapon.
            Slap = Actor as Slap;
        }

        protected override void PlayAppropriateAnimationImpl()
        {
            PlayAnimation(STATIC, false, 0f);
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
            // The check compares the weapon itself, so only this Slap's attacks play its attack
            // animation.
            if (_event.Weapon == Slap.Weapon)
            {
                PlayBaseAttack(_event.AttackId, _event.Combo);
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
            // The name is read from the track's current entry when the end event arrives.
            string animationName = state.GetCurrent(trackIndex).Animation.Name;
            if (animationName == DEATH) 
            {
                Actor.EndDespawn();
            }
            // This runs after any animation ends, so the IsAttacking check keeps an attack from
            // being ended when none is running.
            if (Slap.Weapon.IsAttacking)
            {
                Slap.Weapon.EndAttackById(BaseAttackId);
            }
        }
    }
}
