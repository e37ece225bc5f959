using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// End of a pause of the given type.
	/// </summary>
	public class PauseEndEvent : AbstractEvent
	{
		public EPauseType PauseType	{ get; set; }

		public PauseEndEvent() : base(EEventType.PauseEnd)
		{
		}
	}
}
