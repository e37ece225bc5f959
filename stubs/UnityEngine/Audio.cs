// Stand-in for the Unity engine (UnityEngine): audio clips and sources that remember their state and play nothing; a started clip is reported to the host.
namespace UnityEngine
{
	/// <summary>
	/// A blank sound, known only by its name.
	/// </summary>
	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Remembers clip, volume, loop and play state. Clips have no length: a looping source plays
	/// until Stop, a one-shot source counts as playing only during the frame it was started in.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private bool m_playing;
		private int m_startFrame;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return m_playing && (loop || Time.frameCount == m_startFrame); }
		}

		/// <summary>Starts the clip, reported to the host (Host.SoundPlayed).</summary>
		public void Play()
		{
			m_playing = true;
			m_startFrame = Time.frameCount;
			if (clip != null)
			{
				EngineHost.Host.OnSoundPlayed(clip.name);
			}
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void Stop()
		{
			m_playing = false;
		}
	}
}
