/*
 * A ground whose Position setter carries the actors on it along with it. When the move goes
 * upward, it first looks just above its collider for airborne gravity actors that are falling or
 * not moving vertically, and hands each one to its behaviour's moving-platform check so it can be
 * picked up. Then every actor in m_actors is moved by the same delta, and only after that does the
 * ground itself move. Awake must have run before the setter is used, since the setter reads
 * m_collider.
 */
using UnityEngine;

namespace Pankapu
{
    [RequireComponent(typeof(Collider2D))]
    public class MovingGround : Ground
    {
        public override Vector3 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // The delta is taken against the old position, because base.Position only changes
                // at the end.
                Vector3 delta = value - Position;

                if(delta.y > 0)
                {
                    Bounds bounds = m_collider.bounds;
                    Vector3 min = bounds.min;
                    Vector3 max = bounds.max;
                    // The probe rises above the collider's top by the full rise or by 0.15,
                    // whichever is larger: a rise of 0.4 extends it 0.4, and a rise of 0.02
                    // extends it 0.15.
                    max.y += Mathf.Max(0.15f, delta.y);
                    min.x += delta.x;
                    max.x += delta.x;


                    // The shared buffer holds 20 entries, so any colliders beyond that are not
                    // examined.
                    int collider_count = Physics2D.OverlapAreaNonAlloc(min, max, m_movingUpColliders);

                    for (int i = 0; i < collider_count; i++)
                    {
                        Collider2D collider = m_movingUpColliders[i];

                        if (collider.tag == "ActorCollider")
                        {
                            ActorCollider actor_collider = collider.GetComponent<ActorCollider>();

                            if (actor_collider.MovableActor && actor_collider.MovableActor.Behaviour.Type == AbstractActorMovementBehaviour.EType.Gravity && !actor_collider.MovableActor.IsGrounded)
                            {
                                GravityActorMovementBehaviour behaviour = actor_collider.MovableActor.Behaviour as GravityActorMovementBehaviour;
                                // Actors still moving upward, such as mid-jump, are left alone.
                                if (behaviour.Velocity.y <= 0)
                                {
                                    behaviour.CheckMovingPlatform(m_collider, delta);
                                }
                            }
                        }

                    }
                }

                for (int i = 0; i < m_actors.Count; i++)
                {
                    Actor actor = m_actors[i];
                    MovableActor movable_actor = actor as MovableActor;
                    if (movable_actor && movable_actor.Behaviour.Type == AbstractActorMovementBehaviour.EType.Gravity)
                    {
                        GravityActorMovementBehaviour behaviour = movable_actor.Behaviour as GravityActorMovementBehaviour;
                        Vector3 desired_move = new Vector3(delta.x, 0, 0);
                        
                        // Only the horizontal share goes through the actor's collision check,
                        // which may shorten desired_move.x; the vertical share is applied
                        // unchanged.
                        behaviour.CheckCollisions(ref desired_move);

                        Vector3 new_position = actor.Position;
                        new_position.x += desired_move.x;
                        new_position.y += delta.y;
                        actor.Position = new_position;
                    }
                    else
                    {
                        actor.Position += delta;
                    }


                }
                base.Position = value;

            }
        }

        private Collider2D m_collider;
        private Collider2D[] m_movingUpColliders = new Collider2D[20];


        protected override void Awake()
        {
            base.Awake();
            // Cached here for the Position setter.
            m_collider = GetComponent<Collider2D>();
        }
    }
}
