using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot change aegis.
	/// </summary>
	public class LockAegisChangeAction : AbstractAction<Actor>
	{
		public LockAegisChangeAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LockAegisChange;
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
			
			EventDispatcher.Singleton.addEventHandler (EEventType.AegisChangeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAegisChangeStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.AegisChangeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAegisChangeStartEventHandler));
		}
		
		private void OnAegisChangeStartEventHandler (PankapuEventArgs args)
		{
			AegisChangeStartEvent abstractEvent = args.Event as AegisChangeStartEvent;
			
			if (Targets.Contains (abstractEvent.Target)) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
