/*
 * Payload for EEventType.DizzinessStart: the source element, the actor, a reason that stays
 * Undefined unless set, and whether to push back, with a distance and a duration.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DizzinnessStartEvent : AbstractEvent
	{
		public GameElement Source			{ get; set; }
		public Actor Actor					{ get; set; }
		public EDizzinessReason Reason		{ get; set; }
		public bool CausePushBack			{ get; set; }
		public float PushBackDistance		{ get; set; }
		public float PushBackDuration		{ get; set; }


		public DizzinnessStartEvent()
			: base(EEventType.DizzinessStart)
		{
			Reason = EDizzinessReason.Undefined;
		}
	}
}
