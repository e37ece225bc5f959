/*
 * Plays the sound effects for the player's sword, charged explosion, blocked hits and footsteps.
 * While enabled, it listens at Condition priority to attack and hit events. It also listens to the
 * Spine skeleton's animation events, hooking them at once if the animation state exists or else
 * when StateCreated fires. For the explosion charge, the start sound's AudioSource is kept, Update
 * replaces it with a looping sound once it stops while the explosion is still preparing, and
 * preparation end stops both clips. Sword sounds are indexed by combo step, and each step keeps
 * its own source so the attack end can stop it.
 */
using UnityEngine;
using System;

namespace Pankapu
{
    public class BraverySoundManager : MonoBehaviour
    {
        public Player Player;
        public SkeletonAnimation Skeleton;

        public MeleeWeapon Sword;
        public AudioClip[] SwordSounds;
        public AudioClip[] BlockHitSounds;

        public AudioClip[] GrassFootSoundFX;
        public AudioClip[] HardGroundFootSoundFX;

        public MeleeWeapon Explosion;
        public AudioClip ExplosionChargeStartSound;
        public AudioClip ExplosionChargeLoopSound;
        public AudioClip ExplosionSound;


        /// <summary>
        /// One slot per sword sound, indexed by the event's Combo value, which must lie within
        /// SwordSounds.
        /// </summary>
        private AudioSource[] m_swordAudioSources;
        /// <summary>
        /// Next footstep clip to play; the same counter is used for whichever ground array is
        /// chosen.
        /// </summary>
        private int m_footSoundFXIndex;
        private AudioSource m_explosionChargeAudioSource;

        private void Awake()
        {
            m_swordAudioSources = new AudioSource[SwordSounds.Length];
        }

        private void OnEnable()
        {
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, onAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Condition, onAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, onAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, onAttackEndEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, onWeaponHitEventHandler);

            // Spine creates the state lazily, so subscribing to state.Event may have to wait for
            // StateCreated.
            if (Skeleton.state != null)
            {
                AddSkeletonEventHandler();
            }
            else
            {
                Skeleton.StateCreated += OnSkeletonStateCreatedEventHandler;
            }

        }
        private void OnDisable()
        {
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, onAttackPreparationStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Condition, onAttackPreparationEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, onAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, onAttackEndEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, onWeaponHitEventHandler);

            // The state may not exist yet: the handler may still be waiting for StateCreated.
            Skeleton.StateCreated -= OnSkeletonStateCreatedEventHandler;
            if (Skeleton.state != null)
            {
                Skeleton.state.Event -= OnSkeletonAnimationEvent;
            }
        }

        private void Update()
        {
            // The && short-circuits, so the stored source is only read while preparing; this
            // relies on the preparation start handler having assigned it first.
            if (Explosion.IsPreparing && !m_explosionChargeAudioSource.isPlaying)
            {
                // Replaces the stored source so that the preparation end handler stops the loop
                // rather than the finished start sound.
                m_explosionChargeAudioSource = SoundFXPlayer.Singleton.Play(ExplosionChargeLoopSound, 0f, 1f, true);
            }
        }

        private void AddSkeletonEventHandler()
        {
            Skeleton.state.Event += OnSkeletonAnimationEvent;
        }

        #region EventHandlers

        private void OnSkeletonStateCreatedEventHandler(object sender, EventArgs e)
        {
            // Unsubscribes first so the skeleton hook is added only once per creation.
            Skeleton.StateCreated -= OnSkeletonStateCreatedEventHandler;

            AddSkeletonEventHandler();
        }

        private void OnSkeletonAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
        {
            if (e.Data.Name == "footSoundFX")
            {
                // Any ground type other than Hard uses the grass clips.
                AudioClip[] sounds = SoundFXPlayer.Singleton.GroundType == SoundFXPlayer.EGroundType.Hard ? HardGroundFootSoundFX : GrassFootSoundFX;
                SoundFXPlayer.Singleton.Play(sounds[m_footSoundFXIndex++], 0f, 1f, false);

                // If we played all sounds, start over.
                if (m_footSoundFXIndex == sounds.Length)
                {
                    m_footSoundFXIndex = 0;
                }
            }
        }

        private void onAttackPreparationStartEventHandler(PankapuEventArgs args)
        {
            AttackPreparationStartEvent e = (AttackPreparationStartEvent)args.Event;

            if (e.Weapon == Explosion)
            {
                m_explosionChargeAudioSource = SoundFXPlayer.Singleton.Play(ExplosionChargeStartSound);
            }
        }

        private void onAttackPreparationEndEventHandler(PankapuEventArgs args)
        {
            AttackPreparationEndEvent e = (AttackPreparationEndEvent)args.Event;

            if (e.Weapon == Explosion)
            {
                // Stops with both clips because the stored source may be playing either the start
                // sound or the loop.
                SoundFXPlayer.Singleton.Stop(m_explosionChargeAudioSource, ExplosionChargeStartSound);
                SoundFXPlayer.Singleton.Stop(m_explosionChargeAudioSource, ExplosionChargeLoopSound);
            }
        }

        private void onAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = (AttackStartEvent)args.Event;
            if (e.Weapon == Sword)
            {
                // The source is stored per combo step so that ending one step's attack stops only
                // its own sound.
                m_swordAudioSources[e.Combo] = SoundFXPlayer.Singleton.Play(SwordSounds[e.Combo]);
            }
            else if (e.Weapon == Explosion)
            {
                SoundFXPlayer.Singleton.Play(ExplosionSound);
            }
        }

        private void onAttackEndEventHandler(PankapuEventArgs args)
        {
            AttackEndEvent e = (AttackEndEvent)args.Event;
            if (e.Weapon == Sword)
            {
                SoundFXPlayer.Singleton.Stop(m_swordAudioSources[e.Combo], SwordSounds[e.Combo]);
            }
        }

        private void onWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent e = (WeaponHitEvent)args.Event;

            // Random.Range with ints excludes the upper bound, so any index of BlockHitSounds can
            // be picked.
            if (e.Target == Player && e.IsBlocked)
            {
                SoundFXPlayer.Singleton.Play(BlockHitSounds[UnityEngine.Random.Range(0, BlockHitSounds.Length)]);
            }
        }

        #endregion
    }
}
