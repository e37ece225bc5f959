using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot start moving.
	/// </summary>
	public class LockMovementAction : AbstractAction<Actor>
	{
		public LockMovementAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LockMovement;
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
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			EventDispatcher.Singleton.addEventHandler (EEventType.MovementStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnMovementStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.MovementStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnMovementStartEventHandler));
		}
		
		private void OnMovementStartEventHandler (PankapuEventArgs args)
		{
			MovementStartEvent abstractEvent = args.Event as MovementStartEvent;
			
			if (Targets.Contains (abstractEvent.Target)) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
