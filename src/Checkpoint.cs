/*
 * Marks where the player respawns after dying. When the player enters its trigger, it starts a
 * CheckpointActivateAction for itself. If it has a Body, every CheckpointActivate event switches
 * the named checkpoint's animation to on and switches any other checkpoint that was on back to
 * off, so at most one shows as active. When the level ends by death and the GameManager's last
 * checkpoint is this one, it rewrites the event to reload the current scene at this Identifier.
 */
using UnityEngine;

namespace Pankapu
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Checkpoint : GameElement
    {
        public string Identifier;
        public ESpawnType SpawnType;

        public bool Default = false;

        public SkeletonAnimation Body;
        /// <summary>
        /// Tracks the shown animation state, so each on or off animation plays only on a change.
        /// </summary>
        bool m_activated = false;

        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Modifier, OnLevelEndEventHandler);
            // The activate handler animates Body, so it is only registered when a Body is
            // assigned.
            if(Body)
                EventDispatcher.Singleton.addEventHandler(EEventType.CheckpointActivate, EventDispatcher.EPriority.Condition, OnCheckpointActivateEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Modifier, OnLevelEndEventHandler);
            if(Body)
                EventDispatcher.Singleton.removeEventHandler(EEventType.CheckpointActivate, EventDispatcher.EPriority.Condition, OnCheckpointActivateEventHandler);
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            Player player = collider.gameObject.GetComponent<Player>();
            if (player != null)
            {
                CheckpointActivateAction action = new CheckpointActivateAction(new Checkpoint[] { this });
                action.Start();
            }
        }

        private void OnCheckpointActivateEventHandler(PankapuEventArgs args)
        {
            CheckpointActivateEvent e = args.Event as CheckpointActivateEvent;

            if (e.Checkpoint == this)
            {
                // Re-entering an active checkpoint does not replay the activation animation.
                if (!m_activated)
                {
                    m_activated = true;
                    Body.state.SetAnimation(0, "activate", false);
                    //end is going to be looping
                    Body.state.AddAnimation(0, "static_on", true, 0.0f);
                }
            }
            else if (m_activated)
            {
                m_activated = false;
                Body.state.SetAnimation(0, "static_off", true);
            }
        }

        private void OnLevelEndEventHandler(PankapuEventArgs args)
        {
            LevelEndEvent e = (LevelEndEvent)args.Event;

            if (e.Reason == ELevelEndReason.Death && UnitySingleton<GameManager>.Singleton.LastCheckPoint == this)
            {
                // Registered at Modifier priority so it can rewrite the event's destination before
                // the level change uses it.
                e.NextScene = Application.loadedLevelName;
                e.EntryPoint = Identifier;
            }
        }
    }
}
