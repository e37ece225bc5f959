/*
 * Payload for EEventType.DespawnStart; DespawnType defaults to Teleport unless the sender sets it.
 */
using Pankapu;

namespace Pankapu
{
	public class DespawnStartEvent : AbstractEvent
	{
		public Actor Target					{ get; set; }
		public EDespawnType DespawnType		{ get; set; }

		public DespawnStartEvent() : base(EEventType.DespawnStart)
		{
			DespawnType = EDespawnType.Teleport;
		}
	}
}
