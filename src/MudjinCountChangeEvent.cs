using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change to a chapter's mudjin count by an operation and modifier amount.
	/// </summary>
	public class MudjinCountChangeEvent : AbstractEvent
	{
		public int Chapter				{ get; set; }
		public EOperationType Operation	{ get; set; }
		public int Modifier				{ get; set; }

		public MudjinCountChangeEvent() : base(EEventType.MudjinCountChange)
		{
		}
	}
}
