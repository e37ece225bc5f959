/*
 * Payload for EEventType.DodgeStart naming the Actor involved.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DodgeStartEvent : AbstractEvent
	{
		public Actor Actor	{ get; set; }
		
		public DodgeStartEvent()
			: base(EEventType.DodgeStart)
		{}
	}
}
