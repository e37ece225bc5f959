// Stand-in for the Spine runtime (Spine.Animation): a named animation with a duration and timed events; nothing is posed.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string name;

		/// <summary>
		/// Events of the animation, sorted by time.
		/// </summary>
		internal readonly List<Event> m_events = new List<Event>();

		internal Animation(string name, float duration)
		{
			this.name = name;
			Duration = duration;
		}

		public string Name
		{
			get { return name; }
		}

		public float Duration
		{
			get;
			set;
		}
	}
}
