/*
 * Payload for EEventType.BurnInfoChange carrying a target element and modifiers for damages,
 * damage interval, duration and chances.
 */
using Pankapu;


namespace Pankapu
{
	public class BurnInfoChangeEvent : AbstractEvent
	{
		public BurnInfoChangeEvent() : base(EEventType.BurnInfoChange)
		{}

		public GameElement Target		{ get; set; }
		public int DamagesModifier		{ get; set; }
		public float DamagesIntervalModifier	{ get; set; }
		public float DurationModifier	{ get; set; }
		public float ChancesModifier	{ get; set; }
	}
}
