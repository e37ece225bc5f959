/*
 * Enables and disables a group of actors as the main camera approaches and leaves them, and spawns
 * them when they come into view. Actors, Animators, Behaviours and Controllers are parallel lists,
 * so entry i of each belongs to the same actor. Each LateRun builds the camera's rectangle and
 * passes it to CheckActivation, which compares it with a small activation zone and a larger
 * deactivation zone placed relative to Transform. The gap between the two zones stops the group
 * from toggling on and off at the edge. Activation enables the components and starts a SpawnAction
 * for each actor that has neither spawned nor started spawning.
 */
using UnityEngine;
using Pankapu;
using System.Collections.Generic;
using System;

namespace Pankapu
{
    public class ActorActivator : GameElement
    {
        /// <summary>
        /// Given in Transform's local space. The camera must touch this zone to turn the group on.
        /// </summary>
        public Rect ActivationZone = new Rect(0, 0, 10, 10);

        /// <summary>
        /// Larger than the activation zone, so the camera must move well away before the group
        /// turns off.
        /// </summary>
        public Rect DeactivationZone = new Rect(0, 0, 60, 40);

        public Transform Transform;

        public List<Actor> Actors = new List<Actor>();

        public bool ActivateBehaviour = true;

        public List<AbstractActorMovementBehaviour> Behaviours = new List<AbstractActorMovementBehaviour>();

        public List<ActorAnimator> Animators = new List<ActorAnimator>();

        public bool ActivateController = true;

        public List<ActorController> Controllers = new List<ActorController>();

        /// <summary>
        /// Reads the first actor's position, so the getter throws on an empty Actors list. The
        /// setter moves every actor but keeps each one's own z.
        /// </summary>
        public Vector3 SpawnPosition
        {
            get
            {
                return Actors[0].Position;
            }
            set
            {
                for (int i = 0; i < Actors.Count; i++)
                {
                    Actors[i].Position = new Vector3(value.x, value.y, Actors[i].Position.z);
                }
            }
        }

        public bool WarpToGround = true;

        /// <summary>
        /// Not saved by Unity serialization, so it starts as Instant on every load unless code sets
        /// it.
        /// </summary>
        [NonSerialized]
        public ESpawnType SpawnType = ESpawnType.Instant;

        private bool m_activated;

        /// <summary>
        /// Clears the flag without disabling the actors, so the next check after re-enabling treats
        /// the group as inactive.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            m_activated = false;
        }

        public override void LateRun()
        {
            base.LateRun();

            // orthographicSize is half the visible height, so doubling it gives the full height.
            // For example, a size of 5 with a 16:9 aspect gives a view about 10 by 17.8.
            float cameraOrthographicSize = Camera.main.orthographicSize * 2f;
            float cameraOrthographicWidth = cameraOrthographicSize * Camera.main.aspect;

            // Warning: not taking camera rotation into account
            Rect cameraRect = new Rect(Camera.main.transform.position.x - cameraOrthographicWidth / 2, Camera.main.transform.position.y - cameraOrthographicSize / 2, cameraOrthographicWidth, cameraOrthographicSize);

            // The rectangle ignores camera rotation, so a rotated camera gives a wrong test.
            CheckActivation(cameraRect);
        }

        public void CheckActivation(Rect cameraRect)
        {
            // Frame 0 is skipped.
            if (Time.frameCount != 0)
            {
                if (!m_activated)
                {
                    if (Helper.Math.ConvertFromLocalToWorldSpace(Transform, ActivationZone).Overlaps(cameraRect))
                    {
                        ActorActivated = true;
                    }
                }
                else
                {
                    if (!Helper.Math.ConvertFromLocalToWorldSpace(Transform, DeactivationZone).Overlaps(cameraRect))
                    {
                        ActorActivated = false;
                    }
                }
            }
        }

        /// <summary>
        /// Setting this applies the value to every actor's components, even when it matches the
        /// current value.
        /// </summary>
        private bool ActorActivated
        {
            get
            {
                return m_activated;
            }
            set
            {
                for (int i = 0; i < Actors.Count; i++)
                {
                    Actors[i].enabled = value;
                    // Animators, and Behaviours or Controllers when their flags are set, must be
                    // at least as long as Actors or indexing throws.
                    Animators[i].enabled = value;

                    if (ActivateBehaviour)
                    {
                        Behaviours[i].enabled = value;
                    }

                    if (ActivateController)
                    {
                        Controllers[i].enabled = value;
                    }

                    // Set inside the loop, so with an empty Actors list the flag never changes and
                    // the same check repeats every frame.
                    m_activated = value;

                    if (value)
                    {
                        if (!Actors[i].HasSpawned && !Actors[i].IsSpawning)
                        {
                            // Every actor spawns at the first actor's current position. For
                            // example, if actor 0 stands at (3, 1), the others spawn at x 3 and y
                            // 1 as well.
                            new SpawnAction()
                            {
                                Target = Actors[i],
                                SpawnType = SpawnType,
                                WarpToGround = WarpToGround,
                                Position = SpawnPosition
                            }.Start();
                        }
                    }
                }
            }
        }
    }
}
