/*
 * Cancels each MovementStart event, such as those MovementAction raises, whose Target is a target;
 * only start events are cancelled, and end events are left alone.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot start moving.
	/// </summary>
	public class LockMovementAction : LockAction
	{
		public LockMovementAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.LockMovement;
			}
		}
		
		protected override EEventType LockedEventType {
			get {
				return EEventType.MovementStart;
			}
		}
		
		protected override bool Locks (AbstractEvent e)
		{
			return Targets.Contains ((e as MovementStartEvent).Target);
		}
	}
}
