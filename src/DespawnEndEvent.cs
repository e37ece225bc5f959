/*
 * Payload for EEventType.DespawnEnd; DeathEnded reacts only when DespawnType is Death.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DespawnEndEvent : AbstractEvent
	{
		public Actor Target					{ get; set; }
		public EDespawnType DespawnType		{ get; set; }

		public DespawnEndEvent() : base(EEventType.DespawnEnd)
		{}
	}
}
