// Stand-in for the Spine runtime (Spine.TrackEntry): one animation played (or queued) on a track of an AnimationState.
namespace Spine
{
	public class TrackEntry
	{
		public Animation animation;

		/// <summary>
		/// Time played in the animation, in seconds (keeps growing over loops).
		/// </summary>
		public float time;

		internal readonly bool m_loop;

		/// <summary>
		/// Seconds after the end of the previous entry before a queued entry starts.
		/// </summary>
		internal float m_delay;

		/// <summary>
		/// Entry queued after this one.
		/// </summary>
		internal TrackEntry m_next;

		internal bool m_completed;
		internal int m_completeCount;
		internal bool m_ended;

		/// <summary>
		/// Raised each time a loop of this entry ends (once for a non-looping entry).
		/// </summary>
		public event AnimationState.CompleteDelegate Complete;

		internal TrackEntry(Animation animation, bool loop, float delay)
		{
			this.animation = animation;
			m_loop = loop;
			m_delay = delay;
		}

		public Animation Animation
		{
			get { return animation; }
		}

		public float Time
		{
			get { return time; }
			set { time = value; }
		}

		internal void OnComplete(AnimationState state, int trackIndex, int loopCount)
		{
			if (Complete != null)
			{
				Complete(state, trackIndex, loopCount);
			}
		}
	}
}
