/*
 * Plays sound effects for one actor by listening to the shared event dispatcher at Condition
 * priority. An attack sound starts when an attack starts and is stopped when it ends. A hurt sound
 * plays on weapon hits, and a death sound plays when a life point change leaves the actor dead.
 * Handlers are added in OnEnable and removed in OnDisable. Each handler ignores events about other
 * actors by comparing against the Zoldate reference.
 */
using UnityEngine;

namespace Pankapu {
    public class ZoldateSoundManager : MonoBehaviour
    {
        /// <summary>
        /// The actor these sounds belong to; every handler compares incoming events against this
        /// reference with ==.
        /// </summary>
        public Actor Zoldate;               // The Zoldate Actor

        // Sons
        public AudioClip AttackSound;             // Attack Sound

        public AudioClip HurtSound;                   // Hurt Sound

        public AudioClip DeathSound;


        // Local variables

        private AudioSource m_attackAudioSource;


        private void OnEnable()
        {
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onAttackStartEventHandler));
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onAttackEndEventHandler));
            EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onLifePointsChangeEventHandler));

            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onWeaponHitEventHandler));

        }

        private void OnDisable()
        {
            // Removal builds new delegates over the same methods, which match the registered ones
            // by target and method.
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onAttackStartEventHandler));
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onAttackEndEventHandler));
            EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onLifePointsChangeEventHandler));

            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, new PankapuEventHandler(onWeaponHitEventHandler));
        }


        private void onAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent evt = args.Event as AttackStartEvent;

            // The source returned by Play is kept so the matching AttackEnd can stop it. A second
            // attack before the first ends replaces the stored source.
            if (evt.Weapon.Owner == Zoldate)
            {
                // Launch attack Audio
                m_attackAudioSource = SoundFXPlayer.Singleton.Play(AttackSound);
            }
        }

        private void onAttackEndEventHandler(PankapuEventArgs args)
        {
            
            AttackEndEvent evt = args.Event as AttackEndEvent;

            // Stops the source stored at attack start, passing the same clip along with it.
            if (evt.Weapon.Owner == Zoldate)
            {
                // Stop audio
                SoundFXPlayer.Singleton.Stop(m_attackAudioSource, AttackSound);
            }
        }

        private void onLifePointsChangeEventHandler(PankapuEventArgs args)
        {
            LifePointsChangeEvent evt = args.Event as LifePointsChangeEvent;

            // Death is detected by checking IsDead after the change, not from the event's values.
            if (evt.Target == Zoldate && Zoldate.IsDead)
            {
                SoundFXPlayer.Singleton.Play(DeathSound);             
            }

        }

        private void onWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent evt = args.Event as WeaponHitEvent;
            // The hurt sound plays on every weapon hit on this actor, whatever the damage.
            if (evt.Target == Zoldate)
            {
                SoundFXPlayer.Singleton.Play(HurtSound);                  
            }
        }

    }

}
