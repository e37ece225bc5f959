/*
 * Plays one-shot sounds for the assigned Player through SoundFXPlayer: the switch sound when an
 * aegis change starts, the hurt sound when dizziness starts and the jump sound when a jump starts.
 * Handlers are added on enable and removed on disable with the same event type and Condition
 * priority, and each ignores events about other actors.
 */
using UnityEngine;

namespace Pankapu
{
    public class PlayerSoundManager : MonoBehaviour
    {
        public Player Player = null;
        public AudioClip HurtSound = null;
        public AudioClip AegisSwitchSound = null;
        public AudioClip JumpSound = null;

        void OnEnable()
        {
            EventDispatcher.Singleton.addEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Condition, onAegisChangeStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Condition, onDizzinnessStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Condition, OnJumpStartEventHandler);
        }

        void OnDisable()
        {
            EventDispatcher.Singleton.removeEventHandler(EEventType.AegisChangeStart, EventDispatcher.EPriority.Condition, onAegisChangeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Condition, onDizzinnessStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Condition, OnJumpStartEventHandler);
        }

        private void onAegisChangeStartEventHandler(PankapuEventArgs args)
        {
            AegisChangeStartEvent e = args.Event as AegisChangeStartEvent;
            // Compares the event's target with the assigned Player by reference, so sounds play
            // only for that player.
            if (e.Target == Player)
            {
                SoundFXPlayer.Singleton.Play(AegisSwitchSound);
            }
        }

        private void onDizzinnessStartEventHandler(PankapuEventArgs args)
        {
            DizzinnessStartEvent e = args.Event as DizzinnessStartEvent;
            if (e.Actor == Player)
            {
                SoundFXPlayer.Singleton.Play(HurtSound);
            }
        }

        private void OnJumpStartEventHandler(PankapuEventArgs args)
        {
            JumpStartEvent e = args.Event as JumpStartEvent;
            if (e.Target == Player)
            {
                SoundFXPlayer.Singleton.Play(JumpSound);
            }
        }
    }
}
