/*
 * Plays short sound effects on a fixed pool of AudioSources. Play hands each clip to the first
 * idle source and returns that source as a handle. A per-source volume scale lets the shared
 * Volume be changed later without losing each effect's relative loudness.
 */
using UnityEngine;

namespace Pankapu
{
    public class SoundFXPlayer : MonoBehaviour
    {
        // Singleton Class: Get Accessor
        protected static SoundFXPlayer s_singleton;
        static public SoundFXPlayer
        Singleton
        {
            get
            {
                // Found lazily with FindObjectOfType on first access, then cached.
                if (s_singleton == null)
                {
                    s_singleton = GameObject.FindObjectOfType<SoundFXPlayer>();
                }
                return s_singleton;
            }
        }

        public enum EGroundType
        {
            Grass,
            Hard
        }

        public EGroundType GroundType;
        public AudioSource[] AudioSources;

        private float[] m_volumeScales;

        private float m_volume = 1.0f;

        public float
        Volume
        {
            get
            {
                return m_volume;
            }
            set
            {
                m_volume = Mathf.Max(0.0f, Mathf.Min(value, 1.0f));
                
                for (int index = 0; index < AudioSources.Length; ++index)
                {
                    // Each source plays at master volume times its own scale. For example, Volume
                    // 0.1 with scale 0.5 gives 0.05.
                    AudioSources[index].volume = m_volume * m_volumeScales[index];
                }
            }
        }


        void Awake()
        {
            // Scales start at 1 for every source before the setter below reads them.
            m_volumeScales = new float[AudioSources.Length];
            for (int index = 0; index < m_volumeScales.Length; ++index)
            {
                m_volumeScales[index] = 1.0f;
            }
            
            // Set default volume
            Volume = 0.1f;
        }

        void
        Update()
        {
            if( Camera.main != null )
            {
                transform.position = Camera.main.transform.position;
            }
        }

        public AudioSource
        Play(AudioClip soundFX, float delay = 0.0f, float volumeScale = 1.0f, bool loop = false)
        {
            for (int index = 0; index < AudioSources.Length; ++index)
            {
                AudioSource audioSource = AudioSources[index];
                // Takes the first source that is not playing. When every source is busy, nothing
                // plays and null is returned.
                if (!audioSource.isPlaying)
                {
                    audioSource.clip = soundFX;
                    audioSource.loop = loop;
                    audioSource.volume = Volume * volumeScale;
                    // The scale is recorded so a later change to Volume keeps this effect's
                    // relative loudness.
                    m_volumeScales[index] = volumeScale;
                    audioSource.PlayDelayed(delay);
                    return audioSource;
                }
            }
            return null;
        }

        public void
        Stop(AudioSource audioSource, AudioClip soundFX)
        {
            // Sources are reused, so a held handle may now be playing another clip. It is only
            // stopped while it still holds the given clip.
            if( audioSource && audioSource.clip == soundFX )
            {
                audioSource.Stop();
            }
        }
    } // class SoundFXPlayer
} // namespace Pankapu
