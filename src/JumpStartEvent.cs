using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Start of an actor's jump, flagged as an air jump when not taken from the ground.
	/// </summary>
	public class JumpStartEvent : AbstractEvent
	{
		public MovableActor Target	{ get; set; }
		public bool AirJump			{ get; set; }

		public JumpStartEvent() : base(EEventType.JumpStart)
		{
		}
	}
}
