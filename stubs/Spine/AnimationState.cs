// Stand-in for the Spine runtime (Spine.AnimationState): plays track entries in time and raises Start, Event, Complete and End; nothing is posed.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		/// <summary>
		/// Raised when an entry becomes the current one of its track.
		/// </summary>
		public event StartEndDelegate Start;

		/// <summary>
		/// Raised when the current entry is replaced or cleared; GetCurrent still returns it meanwhile.
		/// </summary>
		public event StartEndDelegate End;

		/// <summary>
		/// Raised each time a loop of the current entry ends (once for a non-looping entry).
		/// </summary>
		public event CompleteDelegate Complete;

		/// <summary>
		/// Raised for each animation event whose time is crossed.
		/// </summary>
		public event EventDelegate Event;

		private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

		public AnimationState(AnimationStateData data)
		{
			Data = data;
			TimeScale = 1;
		}

		public AnimationStateData Data
		{
			get;
			private set;
		}

		public float TimeScale
		{
			get;
			set;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
		}

		/// <summary>
		/// Replaces the current entry of the track (dropping the queued ones) and starts the animation now.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current != null)
			{
				current.m_next = null;
			}

			TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop, 0f);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>
		/// Queues the animation after the last entry of the track, to start delay seconds after that
		/// entry's end; starts it now if the track is empty.
		/// </summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop, delay);
			TrackEntry last = GetCurrent(trackIndex);

			if (last == null)
			{
				SetCurrent(trackIndex, entry);
			}
			else
			{
				while (last.m_next != null)
				{
					last = last.m_next;
				}
				last.m_next = entry;
			}

			return entry;
		}

		public void ClearTracks()
		{
			for (int i = 0; i < m_tracks.Count; i++)
			{
				ClearTrack(i);
			}
		}

		/// <summary>
		/// Advances every track by delta seconds (scaled by TimeScale).
		/// </summary>
		public void Update(float delta)
		{
			delta *= TimeScale;
			if (delta == 0)
			{
				return;
			}

			for (int i = 0; i < m_tracks.Count; i++)
			{
				TrackEntry entry = m_tracks[i];
				if (entry == null)
				{
					continue;
				}

				float lastTime = entry.time;
				float time = lastTime + delta;
				float duration = entry.animation.Duration;
				entry.time = time;

				if (!RaiseEvents(i, entry, lastTime, time))
				{
					continue;
				}

				bool complete;
				if (entry.m_loop)
				{
					complete = duration > 0 ? (int)(time / duration) > (int)(lastTime / duration) : true;
				}
				else
				{
					complete = !entry.m_completed && time >= duration;
				}

				if (complete)
				{
					entry.m_completed = true;
					entry.m_completeCount++;
					entry.OnComplete(this, i, entry.m_completeCount);
					if (Complete != null)
					{
						Complete(this, i, entry.m_completeCount);
					}
					if (m_tracks[i] != entry)
					{
						continue;
					}
				}

				if (entry.m_next != null)
				{
					if (time >= duration + entry.m_next.m_delay)
					{
						SetCurrent(i, entry.m_next);
					}
				}
				else if (!entry.m_loop && entry.m_completed)
				{
					ClearTrack(i);
				}
			}
		}

		/// <summary>
		/// Raises the events of the entry's animation met between lastTime (included) and time.
		/// Returns false when a handler replaced the entry.
		/// </summary>
		private bool RaiseEvents(int trackIndex, TrackEntry entry, float lastTime, float time)
		{
			List<Spine.Event> events = entry.animation.m_events;
			if (events.Count == 0)
			{
				return true;
			}

			float duration = entry.animation.Duration;
			if (!entry.m_loop || duration <= 0)
			{
				return RaiseEvents(trackIndex, entry, lastTime, time, time >= duration);
			}

			int firstLoop = (int)(lastTime / duration);
			int lastLoop = (int)(time / duration);
			for (int loop = firstLoop; loop <= lastLoop; loop++)
			{
				float from = loop == firstLoop ? lastTime - loop * duration : 0f;
				float to = loop == lastLoop ? time - loop * duration : duration;
				if (!RaiseEvents(trackIndex, entry, from, to, loop < lastLoop))
				{
					return false;
				}
			}
			return true;
		}

		private bool RaiseEvents(int trackIndex, TrackEntry entry, float from, float to, bool toIncluded)
		{
			List<Spine.Event> events = entry.animation.m_events;
			for (int i = 0; i < events.Count; i++)
			{
				float eventTime = events[i].m_time;
				if (eventTime >= from && (eventTime < to || (toIncluded && eventTime == to)))
				{
					if (Event != null)
					{
						Event(this, trackIndex, events[i]);
					}
					if (GetCurrent(trackIndex) != entry)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// An animation unknown to the data plays with duration 0 and no events.
		/// </summary>
		private Animation FindAnimation(string animationName)
		{
			Animation animation = Data.skeletonData.FindAnimation(animationName);
			return animation ?? new Animation(animationName, 0f);
		}

		/// <summary>
		/// Ends the current entry of the track (End is raised while it is still current), then
		/// makes entry current and raises Start.
		/// </summary>
		private void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (m_tracks.Count <= trackIndex)
			{
				m_tracks.Add(null);
			}

			EndCurrent(trackIndex);
			m_tracks[trackIndex] = entry;

			if (Start != null)
			{
				Start(this, trackIndex);
			}
		}

		private void ClearTrack(int trackIndex)
		{
			TrackEntry current = m_tracks[trackIndex];
			EndCurrent(trackIndex);

			// A handler of End may have set a new entry, which stays.
			if (m_tracks[trackIndex] == current)
			{
				m_tracks[trackIndex] = null;
			}
		}

		private void EndCurrent(int trackIndex)
		{
			TrackEntry current = m_tracks[trackIndex];
			if (current != null && !current.m_ended)
			{
				current.m_ended = true;
				if (End != null)
				{
					End(this, trackIndex);
				}
			}
		}
	}
}
