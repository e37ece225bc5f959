/*
 * Animates the zoldate and keeps its weapon's attack in step with its clips. Attack-start events
 * for the zoldate's own weapon play the base attack and raise a blocking-animation count, and
 * attack-end events lower it. When any animation ends while the weapon is still attacking, the
 * attack is ended by the base attack id. Completing the death clip ends the despawn.
 */
using Spine;

namespace Pankapu
{
    public class ZoldateAnimator : GravityActorAnimator
    {
        public SkeletonAnimation Body;
        
        public ZoldateAnimator()
        {    
        }

        public Zoldate Zoldate { get; protected set; }

        protected override void Awake()
        {
            Skeleton = Body;
            base.Awake();

            Zoldate = Actor as Zoldate;
            
            // These handlers are registered in Awake and removed in OnDestroy, so they stay active
            // while the component is disabled.
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
        }

        protected override void OnAnimationEndEventHandler(Spine.AnimationState state, int trackIndex)
        {
            base.OnAnimationEndEventHandler(state, trackIndex);
            // Any animation ending, not only the attack clip, closes an attack still in progress.
            if (Zoldate.Weapon.IsAttacking)
            {
                Zoldate.Weapon.EndAttackById(BaseAttackId);
            }
        }

        protected override void OnAnimationCompleteEventHandler(AnimationState state, int trackIndex, int loopCount)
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
        
        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as AttackStartEvent;
            
            if (evt.Weapon.Owner == Actor)
            {
                // The switch acts only at Display priority, the priority this handler is
                // registered with.
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:
                        // Each start increments the count and each matching end decrements it, so
                        // the count stays balanced only if every started attack gets an AttackEnd
                        // event for this weapon.
                        BlockingAnimationCount++;
                        PlayBaseAttack(evt.AttackId, evt.Combo);
                    break;
                }
            }
        }

        private void OnAttackEndEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as AttackEndEvent;
            
            if (evt.Weapon.Owner == Actor)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:
                        BlockingAnimationCount--;
                        break;
                }
            }
        }
        
        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false);
        }
    }
}
