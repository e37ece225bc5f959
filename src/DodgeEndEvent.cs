/*
 * Payload for EEventType.DodgeEnd naming the Actor involved.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DodgeEndEvent : AbstractEvent
	{
		public Actor Actor	{ get; set; }
		
		public DodgeEndEvent()
			: base(EEventType.DodgeEnd)
		{ }
	}
}
