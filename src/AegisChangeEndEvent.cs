/*
 * Payload for EEventType.AegisChangeEnd naming the target actor and its aegis type.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class AegisChangeEndEvent : AbstractEvent
	{
		public Actor Target							{ get; set; }
		public EAegisType AegisType					{ get; set; }

		public AegisChangeEndEvent() : base(EEventType.AegisChangeEnd)
		{}
	}
}
