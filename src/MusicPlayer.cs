/*
 * Plays one background music clip at a time through an AudioSource, with optional two-second
 * crossfades between clips. PlayMusic either switches clips at once or starts a fade-out and parks
 * the new clip in m_nextAudioClip. Update then lowers the volume each frame; at zero it starts the
 * parked clip and fades it in. The fade flags and m_nextAudioClip are the state shared across
 * these calls. SetMusic events dispatched through EventDispatcher reach the same PlayMusic path.
 */
using UnityEngine;

namespace Pankapu
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicPlayer : UnitySingleton< MusicPlayer >
    {
        public AudioClip Music;
        public bool      Fade;

        public AudioSource MusicAudioSource;

        protected AudioClip m_nextAudioClip;

        protected bool m_isFadingOut;
        protected bool m_isFadingIn;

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
                // Clamps to [0, 1], so 1.3 becomes 1.0 and -0.2 becomes 0.0, and applies the
                // result to the source straight away.
                m_volume = Mathf.Max(0.0f, Mathf.Min(value, 1.0f));
                MusicAudioSource.volume = m_volume;
            }
        }

        protected override void
        Awake()
        {
            // When a static singleton already exists, this object hands its clip and fade choice
            // to that instance before the base Awake runs.
            if( Music != null && MusicPlayer.s_singleton != null )
            {
                MusicPlayer.Singleton.PlayMusic(Music, Fade);
            }

            base.Awake();
        }
        public override void AwakeImpl()
        {
            // Restores the saved "MusicVolume" preference, defaulting to full volume.
            Volume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);

            if( Music != null )
            {
                PlayMusic(Music, false);
            }


            EventDispatcher.Singleton.addEventHandler(EEventType.SetMusic, EventDispatcher.EPriority.Indicator, OnSetMusicEventHandler);
        }
        void OnDestroy()
        {
            // Unregisters with the same event type, priority and handler used at registration, so
            // the dispatcher holds no handler for a destroyed object.
            EventDispatcher.Singleton.removeEventHandler(EEventType.SetMusic, EventDispatcher.EPriority.Indicator, OnSetMusicEventHandler);
        }

        void
        Update()
        {
            // Keeps this object at the main camera's position each frame, when there is one.
            if( Camera.main != null )
            {
                this.transform.position = Camera.main.transform.position;
            }

            if( m_isFadingOut )
            {
                // Fades at half of Volume per second: going from Volume to 0 takes two seconds.
                float newVolume = Mathf.Max(0.0f, MusicAudioSource.volume - 0.5f * Time.deltaTime * Volume);
                MusicAudioSource.volume = newVolume;

                if( newVolume == 0.0f )
                {
                    m_isFadingOut = false;
                    // The incoming clip is started through the non-fading path, which sets volume
                    // to Volume. Volume is then forced back to 0 so FadeIn starts from silence.
                    if( m_nextAudioClip )
                    {
                        this.PlayMusic(m_nextAudioClip);
                        m_nextAudioClip = null;
                        MusicAudioSource.volume = 0.0f;
                        this.FadeIn();
                    }
                    else
                    {
                        MusicAudioSource.clip = null;
                    }

                }
            }
            else if( m_isFadingIn )
            {
                // Rises at the same rate the fade-out falls, capped at Volume. For example, with
                // Volume 0.8 and a 0.02 s frame, each step adds 0.008, reaching 0.8 after about
                // two seconds.
                float newVolume = Mathf.Min(Volume, MusicAudioSource.volume + 0.5f * Time.deltaTime * Volume);
                MusicAudioSource.volume = newVolume;

                if( newVolume == Volume )
                {
                    m_isFadingIn = false;
                }
            }
        }

        public void
        PlayMusic(string music, bool fade = false)
        {
            AudioClip musicClip = Resources.Load<AudioClip>("Sound/Music/" + music);
            this.PlayMusic(musicClip, fade);
        }
        public void
        PlayMusic(AudioClip clip, bool fade = false)
        {
            // Requesting the clip already assigned does nothing, so it does not restart.
            if( clip == MusicAudioSource.clip )
            {
                return;
            }

            // A fade is only possible when something is already assigned. With no current clip,
            // the new one starts at once even if fade is true.
            if( fade == true && MusicAudioSource.clip != null )
            {
                // Passing false keeps m_nextAudioClip from being cleared before it is set on the
                // next line.
                this.FadeOut(false);
                m_nextAudioClip = clip;
            }
            else
            {
                m_isFadingOut = false;
                m_isFadingIn = false;

                MusicAudioSource.clip = clip;
                MusicAudioSource.Play();
                MusicAudioSource.volume = Volume;
            }
        }

        public void
        FadeOut(bool clearNextAudioClip = true)
        {
            m_isFadingOut = true;
            m_isFadingIn = false;
            // A plain FadeOut drops any queued clip, so the music ends silently and the clip is
            // unassigned.
            if( clearNextAudioClip ) m_nextAudioClip = null;
        }
        public void
        FadeIn()
        {
            m_isFadingIn = true;
            m_isFadingOut = false;
        }

        private void OnSetMusicEventHandler(PankapuEventArgs args)
        {
            switch(args.Priority)
            {
                // Only the Indicator priority is handled; events at other priorities are ignored.
                case EventDispatcher.EPriority.Indicator:
                {
                    SetMusicEvent concreteEvent =
                        args.Event as SetMusicEvent;
                    PlayMusic(concreteEvent.Clip, concreteEvent.Fade);
                }
                break;
            }
        }
    } // class MusicPlayer
} // namespace Pankapu
