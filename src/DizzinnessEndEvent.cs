/*
 * Payload for EEventType.DizzinessEnd with the source element, the actor and a push-back flag.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DizzinnessEndEvent : AbstractEvent
	{
		public GameElement Source	{ get; set; }
		public Actor Actor			{ get; set; }
		public bool CausePushBack	{ get; set; }

		public DizzinnessEndEvent()
			: base(EEventType.DizzinessEnd)
		{}
	}
}
