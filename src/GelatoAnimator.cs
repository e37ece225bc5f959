/*
 * Plays a gelato's death animation and ties its clips to gameplay. When the death clip completes,
 * the despawn is ended. Spine events named startMoving and endMoving inside the clips start and
 * stop the actor's movement. Awake assigns the skeleton and a typed reference to the gelato.
 */
using Spine;

namespace Pankapu
{
    public class GelatoAnimator : DizzyActorAnimator
    {
        public Gelato Gelato;
        public GravityActorMovementBehaviour Behaviour;
        public SkeletonAnimation Body;

        public GelatoAnimator()
        {
        }
        
        protected override void Awake()
        {
            base.Awake();
            Skeleton = Body;
            // Actor is read after base.Awake; the cast yields null if the actor is not a Gelato.
            Gelato = Actor as Gelato;
        }

        protected override void PlayDeath()
        {
            PlayAnimation(DEATH, false);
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

        protected override void OnAnimationEvent(AnimationState state, int trackIndex, Spine.Event e)
        {
            base.OnAnimationEvent(state, trackIndex, e);
            
            if (e.Data.Name == "startMoving")
            {
                MovableActor.StartMovement();
            }
            else if (e.Data.Name == "endMoving")
            {
                MovableActor.EndMovement();
            }
        }
    }
}
