using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Application of a jump impulse to an actor, with its reason.
	/// </summary>
	public class JumpApplyEvent : AbstractEvent
	{
		public MovableActor Target	{ get; set; }
		public bool AirJump			{ get; set; }
		public EJumpReason Reason	{ get; set; }

		public JumpApplyEvent() : base(EEventType.JumpApply)
		{
		}
	}
}
