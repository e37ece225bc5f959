/*
 * Drives a crystal gelath that walks back and forth. Each frame it starts movement whenever the
 * actor is in game, not moving and not dizzy. It then reverses facing when the behaviour reports a
 * collision or a blocked hit was recorded, and writes a signed speed into the movement behaviour.
 * Blocked hits arrive through the ActorHit event, which sets a flag that the next Run consumes,
 * and a timer limits how often a block can be registered.
 */
using System;

namespace Pankapu
{
    public class CrystalGelathController : ActorController
    {
        public CrystalGelath Actor;
        public StuckOnWallActorMovementBehaviour Behaviour;

        public CrystalGelathController()
        {
            m_hasBeenBlocked = false;
            // Starts at infinity so the very first blocked hit passes the 1.2 second gate in the
            // handler.
            m_lastBlockTimer = Single.PositiveInfinity;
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

        public override void Run()
        {
            base.Run();

            m_lastBlockTimer += UnityEngine.Time.deltaTime;
            
            if (Actor.IsInGame && !Actor.IsMoving && !Actor.IsDizzy)
            {
                Actor.StartMovement();
            }
            
            if (Actor.IsMoving)
            {
                // Face to the correct lateral direction
                if (m_hasBeenBlocked || Behaviour.Collision)
                {
                    // The flag is cleared here so that one blocked hit reverses direction only
                    // once.
                    LookingToTheRight = !LookingToTheRight;
                    m_hasBeenBlocked = false;
                }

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
            ActorHitEvent evt = args.Event as ActorHitEvent;
            // A block is accepted at most once per 1.2 seconds of accumulated frame time. For
            // example, a second block 0.5 s after the first is ignored, so the actor does not flip
            // back and forth while still touching the blocker.
            if (evt.IsBlocked && evt.Actors.Contains(Actor) && m_lastBlockTimer > 1.2f)
            {
                m_hasBeenBlocked = true;
                m_lastBlockTimer = 0f;
            }
        }
        
        private bool m_hasBeenBlocked;
        private float m_lastBlockTimer;
    }
}
