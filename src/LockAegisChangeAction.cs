/*
 * Cancels, through the Validator handler that LockAction registers, each AegisChangeStart event
 * whose actor is one of this action's targets.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot change aegis.
	/// </summary>
	public class LockAegisChangeAction : LockAction
	{
		public LockAegisChangeAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.LockAegisChange;
			}
		}
		
		protected override EEventType LockedEventType {
			get {
				return EEventType.AegisChangeStart;
			}
		}
		
		protected override bool Locks (AbstractEvent e)
		{
			// The event's Target is matched against Targets, so an actor outside the list can
			// still change aegis.
			return Targets.Contains ((e as AegisChangeStartEvent).Target);
		}
	}
}
