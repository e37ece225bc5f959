/*
 * Drives a gelato that keeps running back and forth while alive and not dizzy. Each frame it
 * chooses a facing: toward the player after a weapon hit, away from the player after a blocked
 * hit, and otherwise back at walls or ledges. It then requests the run clip whenever no run is in
 * progress, and the animator's movement events start the motion. The AnimationEnded callback
 * clears the running flag so the next run can begin. The behaviour gets the facing as speed only
 * while the actor is moving.
 */
using System;
using Spine;

namespace Pankapu
{
    public class GelatoController : ActorController
    {
        public Gelato Actor;
        public GravityActorMovementBehaviour Behaviour;
        public GelatoAnimator Animator;
        
        public GelatoController()
        {
            m_turnToTarget = false;
            m_actorHitBlocked = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // The callback is added here and removed in OnDisable, so it is active only while the
            // component is enabled.
            Animator.AnimationEnded += OnAnimationEnded;
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Condition, OnActorHitEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            
            Animator.AnimationEnded -= OnAnimationEnded;
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Condition, OnActorHitEventHandler);
        }
        
        public override void Run()
        {
            base.Run();
            
            // Stays zero when the actor is dead or dizzy, so any movement still in progress gets
            // no speed.
            float xSpeed = 0;
            if(!Actor.IsDead && !Actor.IsDizzy)
            {
                // A pending weapon-hit turn waits until the current run clip ends. Clearing the
                // blocked flag too means the hit turn wins over a blocked-hit turn.
                if (m_turnToTarget && !m_isRunning)
                {
                    LookingToTheRight = GameManager.Singleton.Player.Position.x > Position.x;
                    m_turnToTarget = false;
                    m_actorHitBlocked = false;
                }
                else if (m_actorHitBlocked)
                {
                    LookingToTheRight = GameManager.Singleton.Player.Position.x < Position.x;
                    m_actorHitBlocked = false;
                    m_turnToTarget = false;
                }
                else if ((!LookingToTheRight && (Behaviour.CollisionAtLeft || (Actor.IsGrounded && Behaviour.WillFallAtLeft))) ||
                   (LookingToTheRight && (Behaviour.CollisionAtRight || (Actor.IsGrounded && Behaviour.WillFallAtRight))))
                {
                    // Ledges are only checked while grounded; for example, an airborne gelato
                    // facing left is turned only by a collision on its left.
                    LookingToTheRight = !LookingToTheRight;
                }
              
                xSpeed = (LookingToTheRight ? 1 : -1);

                // If CanMove refuses, no run starts and the check repeats next frame.
                if (!m_isRunning && Actor.CanMove())
                {
                    LookingToTheRight = xSpeed > 0;
                    Animator.PlayAnimation(ActorAnimator.RUN, false); 
                    m_isRunning = true;
                }
            }
            
            if (Actor.IsMoving)
            {
                Behaviour.SpeedFactor = xSpeed;
            }
            else
            {
                Behaviour.SpeedFactor = 0;
            }
        }
        
        private void OnActorHitEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as ActorHitEvent;
            if (evt.IsBlocked && evt.Actors.Contains(Actor))
            {
                m_actorHitBlocked = true;
            }
        }
        
        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as WeaponHitEvent;
            if (evt.Target == Actor)
            {
                m_turnToTarget = true;
            }
        }

        private void OnAnimationEnded(Spine.AnimationState state, int trackIndex)
        {
            var anim = state.GetCurrent(trackIndex).Animation.Name;
            if (anim == ActorAnimator.RUN)
            {
                m_isRunning = false;
            }
        }
        
        protected bool m_isRunning;
        private bool m_turnToTarget;
        private bool m_actorHitBlocked;
    }
}
