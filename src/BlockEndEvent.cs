/*
 * Payload for EEventType.BlockEnd naming the Actor involved.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class BlockEndEvent : AbstractEvent
	{
		public Actor Actor	{ get; set; }

		public BlockEndEvent()
			: base(EEventType.BlockEnd)
		{}
	}
}
