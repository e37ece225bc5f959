using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot jump.
	/// </summary>
	public class LockJumpAction : AbstractAction<Actor>
	{
		public LockJumpAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LockJump;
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
			
			EventDispatcher.Singleton.addEventHandler (EEventType.JumpStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnJumpStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.JumpStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnJumpStartEventHandler));
		}
		
		private void OnJumpStartEventHandler (PankapuEventArgs args)
		{
			JumpStartEvent abstractEvent = args.Event as JumpStartEvent;
			
			if (Targets.Contains (abstractEvent.Target)) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
