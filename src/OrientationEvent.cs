using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change of an actor's facing.
	/// </summary>
	public class OrientationEvent : AbstractEvent
	{
		public Actor Target				{ get; set; }
		public bool LookingToTheRight	{ get; set; }

		public OrientationEvent() : base(EEventType.Orientation)
		{
		}
	}
}
