using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Start of a pause of the given type.
	/// </summary>
	public class PauseStartEvent : AbstractEvent
	{
		public EPauseType PauseType	{ get; set; }

		public PauseStartEvent() : base(EEventType.PauseStart)
		{
		}
	}
}
