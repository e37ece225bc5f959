using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Start of an actor's movement.
	/// </summary>
	public class MovementStartEvent : AbstractEvent
	{
		public MovableActor Target	{ get; set; }

		public MovementStartEvent() : base(EEventType.MovementStart)
		{
		}
	}
}
