/*
 * Instant action that sends one ActorHitEvent listing every target actor, then stops inside Start;
 * a cancelled event only makes Start return false.
 */
using UnityEngine;

namespace Pankapu
{
	public class ActorHitAction : AbstractAction<Actor>
	{
		public ActorHitAction (params Actor[] targets) : base(targets)
		{
		}

		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.ActorHit;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			ActorHitEvent hitEvent = new ActorHitEvent ();
			hitEvent.Actors = new CustomList<Actor> (Targets);
			StartEvents.Add (hitEvent);
		}
	}
}
