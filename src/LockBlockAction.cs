using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot block.
	/// </summary>
	public class LockBlockAction : AbstractAction<Actor>
	{
		public LockBlockAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LockBlock;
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
			
			EventDispatcher.Singleton.addEventHandler (EEventType.BlockStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnBlockStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.BlockStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnBlockStartEventHandler));
		}
		
		private void OnBlockStartEventHandler (PankapuEventArgs args)
		{
			BlockStartEvent abstractEvent = args.Event as BlockStartEvent;
			
			if (Targets.Contains (abstractEvent.Actor)) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
