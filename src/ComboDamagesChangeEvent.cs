/*
 * Payload for EEventType.ComboDamagesChange: a weapon, a combo index, an operation type and a
 * float modifier.
 */
using Pankapu;


namespace Pankapu
{
	public class ComboDamagesChangeEvent : AbstractEvent
	{
		public AbstractWeapon Weapon			{ get; set; }
		public int ComboIndex					{ get; set; }
		public EOperationType Operation			{ get; set; }
		public float Modifier						{ get; set; }

		public ComboDamagesChangeEvent() : base(EEventType.ComboDamagesChange)
		{
		}
	}
}
