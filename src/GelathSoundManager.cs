/*
 * Plays sound effects for one assigned actor by listening to global events at Condition priority.
 * A weapon hit on the actor plays the hurt clip, and a life-points change that leaves the actor
 * dead plays the death clip. Both handlers compare the event target with the assigned actor, so
 * events about other actors are ignored.
 */
using UnityEngine;

namespace Pankapu
{
    public class GelathSoundManager : MonoBehaviour
    {
        public Actor Gelath;
        public AudioClip HurtSound;
        public AudioClip DeathSound;

        public GelathSoundManager()
        {
        }

        private void OnEnable()
        {
            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, onLifePointsChangeEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, onWeaponHitEventHandler);
        }

        private void OnDisable()
        {
            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, onLifePointsChangeEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, onWeaponHitEventHandler);
        }

        private void onLifePointsChangeEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as LifePointsChangeEvent;
            if (evt.Target == Gelath)
            {
                // Checked on every life change of this actor, so a fatal weapon hit can play both
                // the hurt clip and the death clip.
                if (Gelath.IsDead)
                {
                    SoundFXPlayer.Singleton.Play(DeathSound, 0f, 1f, false);
                }
            }
        }

        private void onWeaponHitEventHandler(PankapuEventArgs args)
        {
            var evt = args.Event as WeaponHitEvent;
            if (evt.Target == Gelath)
            {
                SoundFXPlayer.Singleton.Play(HurtSound, 0f, 1f, false);
            }
        }
    }
}
