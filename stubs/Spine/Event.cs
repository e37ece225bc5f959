// Stand-in for the Spine runtime (Spine.Event, Spine.EventData): a named event fired at a time of an animation.
namespace Spine
{
	public class EventData
	{
		internal EventData(string name)
		{
			Name = name;
		}

		public string Name
		{
			get;
			private set;
		}
	}

	public class Event
	{
		/// <summary>
		/// Time of the event in its animation, in seconds.
		/// </summary>
		internal readonly float m_time;

		internal Event(EventData data, float time)
		{
			Data = data;
			m_time = time;
		}

		public EventData Data
		{
			get;
			private set;
		}
	}
}
