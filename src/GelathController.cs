/*
 * Runs the gelath's decision loop. While in game and not dizzy it picks a facing; when neither
 * running nor jumping, it randomly chooses between a jump and a run and requests the matching
 * animation, whose animator events start the real motion. Facing turns toward the player after a
 * weapon hit, away from the player after a blocked hit, and otherwise back at walls or ledges.
 * While spawning in the air it steers the spawn jump by spawn type. The run and jump flags are set
 * when an animation is requested and cleared by the AnimationEnded callback.
 */
using System;
using Spine;
using UnityEngine;
using Event = Spine.Event;

namespace Pankapu
{
    public class GelathController : ActorController
    {
        public Gelath Actor;
        public GravityActorMovementBehaviour Behaviour;
        public GelathAnimator Animator;

        public GelathController()
        {
            m_isRunning = false;
            m_isJumping = false;
            m_turnToTarget = false;
            m_actorHitBlocked = false;
        }

        /// <summary>
        /// True while a requested jump cycle is in progress or the actor is airborne, so a gelath
        /// off the ground counts as jumping even without a requested jump.
        /// </summary>
        public bool IsJumping
        {
            get
            {
                if (m_isJumping)
                {
                    return true;
                }
                return !Actor.IsGrounded;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The run and jump flags are cleared only through this callback, so without it no new
            // decision would ever be made.
            Animator.AnimationEnded += OnAnimationEnded;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            EventDispatcher.Singleton.addEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Display, OnActorHitEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Display, OnSpawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActorHit, EventDispatcher.EPriority.Display, OnActorHitEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Display, OnSpawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }
        
        public override void Run()
        {
            base.Run();
            
            if (!Actor.IsInGame || Actor.IsDizzy)
            {
                // An airborne spawn keeps the jump held. FromEnemy1 gets no horizontal speed,
                // while FromEnemy2 moves at unit speed opposite its facing (facing right gives
                // -1), so two gelaths spawned together move apart.
                if (Actor.IsSpawning && !Actor.IsGrounded)
                {
                    switch (Actor.SpawnType)
                    {
                        case ESpawnType.FromEnemy1:
                            Behaviour.SpeedFactor = 0;
                            Behaviour.HoldJump = true;
                            break;
                        case ESpawnType.FromEnemy2:
                            Behaviour.SpeedFactor = (Actor.LookingToTheRight ? -1 : 1);
                            Behaviour.HoldJump = true;
                            break;
                    }
                }
                else
                {
                    Behaviour.SpeedFactor = 0;
                }
            }
            else
            {
                float xSpeed = 0;
                
                // A weapon-hit turn takes priority but waits until the actor is neither jumping
                // nor mid-run. Clearing both flags keeps a pending blocked-hit turn from undoing
                // it on the next frame.
                if (m_turnToTarget && !IsJumping && !m_isRunning)
                {
                    LookingToTheRight = GameManager.Singleton.Player.Position.x > Position.x;
                    m_turnToTarget = false;
                    m_actorHitBlocked = false;
                }
                else if (m_actorHitBlocked)
                {
                    // The comparison is reversed compared with the weapon-hit case: after a
                    // blocked hit the gelath faces away from the player.
                    LookingToTheRight = GameManager.Singleton.Player.Position.x < Position.x;
                    m_actorHitBlocked = false;
                    m_turnToTarget = false;
                }
                else if ((!LookingToTheRight && (Behaviour.CollisionAtLeft || (Actor.IsGrounded && Behaviour.WillFallAtLeft))) ||
                   (LookingToTheRight && (Behaviour.CollisionAtRight || (Actor.IsGrounded && Behaviour.WillFallAtRight))))
                {
                    // Turns back at a wall on the facing side, or at a ledge only while grounded,
                    // so the ledge probe never flips an airborne gelath.
                    LookingToTheRight = !LookingToTheRight;
                }

                // Unit direction; the behaviour receives it as a speed factor only while
                // Actor.IsMoving.
                xSpeed = (LookingToTheRight ? 1 : -1);
                    
                if (!IsJumping && !m_isRunning)
                {
                    // Make a random decision between running or jump
                    var option = UnityEngine.Random.Range(0f, 1f);

                    if (option >= 0.75f && Actor.CanJump())
                    {
                        LookingToTheRight = xSpeed > 0;
                        Animator.PlayAnimation(ActorAnimator.JUMP_STARTUP, false);
                        // The flag is set before the actor leaves the ground, so IsJumping stays
                        // true through the startup clip and no second decision is made.
                        m_isJumping = true;
                    }
                    else if (Actor.CanMove())
                    {
                        LookingToTheRight = xSpeed > 0;
                        Animator.PlayAnimation(ActorAnimator.RUN, false);
                        m_isRunning = true;
                    }
                }
                else if(Actor.IsJumping)
                {
                    // Set every frame during the jump; this class never clears HoldJump itself.
                    Behaviour.HoldJump = true;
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
        }
        
        private void OnActorHitEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as ActorHitEvent;
            if (evt.IsBlocked && evt.Actors.Contains(Actor))
            {
                m_actorHitBlocked = true;
            }
        }
        
        private void OnSpawnStartEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as SpawnStartEvent;
            if (evt.Target == Actor)
            {
                // A spawn resets all decision flags so that no turn or run from before the spawn
                // carries over.
                m_turnToTarget = false;
                m_actorHitBlocked = false;
                m_isRunning = false;

                switch (evt.SpawnType)
                {
                    case ESpawnType.FromEnemy1:
                    case ESpawnType.FromEnemy2:
                        // Force the controller to do the jump
                        Behaviour.ApplyJump(Behaviour.JumpHeight);
                        m_isJumping = true;
                        break;
                    default:
                        m_isJumping = false;
                        break;
                }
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

            if (m_isJumping)
            {
                // A jump cycle ends on the recover clip, or on a hit clip only if the actor has
                // landed, so a hit taken in mid-air does not end it early.
                if (anim == ActorAnimator.JUMP_RECOVER ||
                    (anim == ActorAnimator.HIT && Actor.IsGrounded))
                {
                    m_isJumping = false;

                    if (Actor.IsSpawning)
                    {
                        // Spawning from an enemy ends here, after landing from the launch jump.
                        // Other spawn types start with m_isJumping false, so this path does not
                        // end their spawn.
                        Actor.EndSpawn();
                    }
                }
            }
        }
        
        private bool m_isRunning;
        private bool m_isJumping;
        private bool m_turnToTarget;
        private bool m_actorHitBlocked;
    }
}
