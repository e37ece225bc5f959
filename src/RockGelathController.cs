/*
 * Keeps the rock gelath patrolling. In PreRun it starts movement whenever the actor is not moving
 * and reverses facing when a wall is reported, or a blocked hit came, on the facing side. It then
 * clears the block flags and sets a signed speed. The ActorHit handler finds the other actor in a
 * blocked hit and records a left or right block only when that actor lies in the facing direction.
 */
using System;
using UnityEngine;

namespace Pankapu
{
    public class RockGelathController : ActorController
    {
        public RockGelath Actor;
        public GravityActorMovementBehaviour Behaviour;

        public RockGelathController()
        {
            m_hasBeenBlockedAtLeft = false;
            m_hasBeenBlockedAtRight = false;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            EventDispatcher.Singleton.addEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Display, OnActorHitEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Display, OnActorHitEventHandler);
        }

        public override void PreRun()
        {
            base.PreRun();

            if (!Actor.IsMoving)
            {
                Actor.StartMovement();
            }
            
            if (Actor.IsMoving)
            {
                // Face to the correct lateral direction
                if (((m_hasBeenBlockedAtLeft || Behaviour.CollisionAtLeft) && !LookingToTheRight) || 
                    ((m_hasBeenBlockedAtRight || Behaviour.CollisionAtRight) && LookingToTheRight))
                {
                    LookingToTheRight = !LookingToTheRight;
                }

                // The flags are cleared on every moving frame, so a recorded block is used at most
                // once and never kept for later frames.
                m_hasBeenBlockedAtLeft = false;
                m_hasBeenBlockedAtRight = false;
               
                // Set to move in the correct direction
                Behaviour.SpeedFactor = LookingToTheRight ? Actor.Speed : -Actor.Speed;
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
               // Get the blocker
                Actor blocker = null;
                // If several other actors are listed, the last one found becomes the blocker.
                for (int i = 0; i < evt.Actors.Count; ++i)
                {
                    var other = evt.Actors[i]; 
                    if (other != Actor)
                    {
                        blocker = other;
                    }
                }

               // Only a blocker on the side the actor faces counts. For example, a blocker at x =
               // 3 and the actor at x = 5 facing left sets the left flag; a blocker behind the
               // actor is ignored.
               if ((blocker.Position.x < Position.x) && !LookingToTheRight)
               {
                   m_hasBeenBlockedAtLeft = true;
               }
               else if ((blocker.Position.x > Position.x) && LookingToTheRight)
               {
                   m_hasBeenBlockedAtRight = true;
               }
            }
        }

        private bool m_hasBeenBlockedAtLeft;
        private bool m_hasBeenBlockedAtRight;
    }
}
