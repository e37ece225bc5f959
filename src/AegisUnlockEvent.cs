/*
 * Payload for EEventType.AegisUnlock naming the aegis type in a public field.
 */
using UnityEngine;


namespace Pankapu
{
	public class AegisUnlockEvent : AbstractEvent
	{
		public EAegisType Aegis;

		public AegisUnlockEvent() : base(EEventType.AegisUnlock)
		{
		}
	}
}
