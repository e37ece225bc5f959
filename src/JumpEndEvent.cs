using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// End of an actor's jump.
	/// </summary>
	public class JumpEndEvent : AbstractEvent
	{
		public MovableActor Target	{ get; set; }

		public JumpEndEvent() : base(EEventType.JumpEnd)
		{
		}
	}
}
