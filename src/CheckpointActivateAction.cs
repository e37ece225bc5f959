/*
 * Activates checkpoints in one instant step: for each target checkpoint it adds a
 * CheckpointActivateEvent naming it to the start events, after whatever the base action creates.
 */
using UnityEngine;

namespace Pankapu
{
	public class CheckpointActivateAction : AbstractAction<Checkpoint>
	{
		public CheckpointActivateAction (params Checkpoint[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.CheckpointActivate;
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
			
			// One event per target checkpoint; an action built with no checkpoints adds none.
			foreach (Checkpoint target in Targets) {
				CheckpointActivateEvent checkpointActivateEvent = new CheckpointActivateEvent ();
				checkpointActivateEvent.Checkpoint = target;
				StartEvents.Add (checkpointActivateEvent);
			}
		}
	}
}
