/*
 * Payload for EEventType.BlockStart naming the Actor involved.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class BlockStartEvent : AbstractEvent
	{
		public Actor Actor	{ get; set; }

		public BlockStartEvent()
			: base(EEventType.BlockStart)
		{}
	}
}
