/*
 * Payload for EEventType.ComboChange: a weapon, an operation type and an integer modifier.
 */
using Pankapu;


namespace Pankapu
{
	public class ComboChangeEvent : AbstractEvent
	{
		public AbstractWeapon Weapon		{ get; set; }
		public EOperationType Operation		{ get; set; }
		public int Modifier					{ get; set; }

		public ComboChangeEvent() : base(EEventType.ComboChange)
		{
		}
	}
}
