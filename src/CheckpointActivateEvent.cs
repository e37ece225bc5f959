/*
 * Payload for EEventType.CheckpointActivate naming the Checkpoint involved.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class CheckpointActivateEvent : AbstractEvent
	{
		public Checkpoint Checkpoint		{ get; set; }

		public CheckpointActivateEvent() : base(EEventType.CheckpointActivate)
		{
		}
	}
}
