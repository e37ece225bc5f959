/*
 * Payload for EEventType.MaxComboChange: an aegis type, an operation type and an integer modifier.
 */
using Pankapu;


namespace Pankapu
{
	public class MaxComboChangeEvent : AbstractEvent
	{
		public EAegisType Aegis				{ get; set; }
		public EOperationType Operation		{ get; set; }
		public int Modifier					{ get; set; }

		public MaxComboChangeEvent() : base(EEventType.MaxComboChange)
		{
		}
	}
}
