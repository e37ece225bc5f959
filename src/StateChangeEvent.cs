using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Addition or removal of a state on an element.
	/// </summary>
	public class StateChangeEvent : AbstractEvent
	{
		public GameElement Target	{ get; set; }
		public EState State			{ get; set; }
		public bool Add				{ get; set; }

		public StateChangeEvent() : base(EEventType.StateChange)
		{
		}
	}
}
