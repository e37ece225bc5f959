using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the events of LockedEventType that Locks picks for the targets are
	/// cancelled at Validator. Lock actions raise no event of their own.
	/// </summary>
	public abstract class LockAction : AbstractAction<Actor>
	{
		public LockAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		protected abstract EEventType LockedEventType { get; }
		
		protected abstract bool Locks (AbstractEvent e);
		
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			EventDispatcher.Singleton.addEventHandler (LockedEventType, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnLockedEventHandler));
		}
		
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (LockedEventType, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnLockedEventHandler));
		}
		
		private void OnLockedEventHandler (PankapuEventArgs args)
		{
			if (Locks (args.Event)) {
				args.Event.IsCancelled = true;
			}
		}
	}
}
