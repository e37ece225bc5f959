using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// End of an actor's movement.
	/// </summary>
	public class MovementEndEvent : AbstractEvent
	{
		public MovableActor Target	{ get; set; }

		public MovementEndEvent() : base(EEventType.MovementEnd)
		{
		}
	}
}
