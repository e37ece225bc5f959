/*
 * Non-instant action that brackets a movement with events: one MovementStartEvent per target on
 * start, one MovementEndEvent per target on stop. LockMovementAction can cancel the start events
 * at Validator.
 */
using UnityEngine;

namespace Pankapu
{
	public class MovementAction : AbstractAction<MovableActor>
	{
		public MovementAction (params MovableActor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Movement;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (MovableActor target in Targets) {
				MovementStartEvent movementStartEvent = new MovementStartEvent ();
				movementStartEvent.Target = target;
				StartEvents.Add (movementStartEvent);
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			// Built from Targets at stop, so each target gets its own end event.
			foreach (MovableActor target in Targets) {
				MovementEndEvent movementEndEvent = new MovementEndEvent ();
				movementEndEvent.Target = target;
				StopEvents.Add (movementEndEvent);
			}
		}
	}
}
