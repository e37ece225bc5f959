/*
 * Ends the level when the player touches it, but only between the player's SpawnEnd and
 * DespawnStart. On entry it starts a LevelEndAction with its NextScene and EntryPoint and the
 * EndReached reason, and can also fade out the music. DespawnStart is handled at two priorities by
 * one method. At Modifier priority it applies this endpoint's DespawnType if this endpoint was the
 * one touched. At Condition priority it deactivates the endpoint. Handlers are added in Awake and
 * removed in OnDestroy.
 */
using UnityEngine;

namespace Pankapu
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class EndPoint : GameElement
    {
        public EDespawnType DespawnType;
        public string NextScene;
        public string EntryPoint;
        public bool FadeOutMusic;

        /// <summary>
        /// True only while the player is spawned, so touches during spawn or despawn are ignored.
        /// </summary>
        protected bool m_isActive;
        /// <summary>
        /// Marks this endpoint as the one the player used, so only it sets the player's despawn
        /// type.
        /// </summary>
        protected bool m_hasBeenTriggered;

        protected override void Awake()
        {
            base.Awake();

            EventDispatcher.Singleton.addEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Condition, OnSpawnEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Modifier, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Condition, OnDespawnStartEventHandler);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Condition, OnSpawnEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Modifier, OnDespawnStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Condition, OnDespawnStartEventHandler);
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (m_isActive)
            {
                Player player = collider.gameObject.GetComponent<Player>();
                if (player != null)
                {
                    // Set before Start, so any DespawnStart raised during the level end already
                    // sees it.
                    m_hasBeenTriggered = true;
                    LevelEndAction levelEndAction = new LevelEndAction()
                    {
                        NextScene = NextScene,
                        EntryPoint = EntryPoint,
                        Reason = ELevelEndReason.EndReached
                    };
                    levelEndAction.Start();

                    if (FadeOutMusic)
                    {
                        UnitySingleton<MusicPlayer>.Singleton.FadeOut(true);
                    }
                }
            }
        }

        private void OnSpawnEndEventHandler(PankapuEventArgs args)
        {
            // Only the Condition registration exists, so the switch handles just that case.
            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Condition:
                    SpawnEndEvent e = (SpawnEndEvent)args.Event;

                    Player player = e.Target as Player;
                    if (player != null)
                    {
                        m_isActive = true;
                    }
                    break;
            }
        }

        private void OnDespawnStartEventHandler(PankapuEventArgs args)
        {
            switch (args.Priority)
            {
                case EventDispatcher.EPriority.Modifier:
                    {
                        DespawnStartEvent e = (DespawnStartEvent)args.Event;

                        Player player = e.Target as Player;
                        if (player != null)
                        {
                            if (m_hasBeenTriggered)
                            {
                                // Other endpoints leave the despawn type unchanged because their
                                // flag is still false.
                                e.DespawnType = DespawnType;
                            }
                        }
                        break;
                    }
                case EventDispatcher.EPriority.Condition:
                    {
                        DespawnStartEvent e = (DespawnStartEvent)args.Event;

                        Player player = e.Target as Player;
                        if (player != null)
                        {
                            // Deactivating on despawn stops a second trigger while the player
                            // leaves.
                            m_isActive = false;
                        }
                        break;
                    }
            }
        }
    }
}
