/*
 * Payload for EEventType.ActorHit listing the actors hit and whether the hit was blocked.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class ActorHitEvent : AbstractEvent
	{
		public CustomList<Actor> Actors		{ get; set; }
		public bool IsBlocked				{ get; set; }

		public ActorHitEvent() : base(EEventType.ActorHit)
		{
			Actors = new CustomList<Actor>();
		}
	}
}
