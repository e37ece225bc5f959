/*
 * Cancels each JumpStart event raised for one of the targets, and LockAction removes the handler
 * on stop, after which jumps go through again.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot jump.
	/// </summary>
	public class LockJumpAction : LockAction
	{
		public LockJumpAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.LockJump;
			}
		}
		
		protected override EEventType LockedEventType {
			get {
				return EEventType.JumpStart;
			}
		}
		
		protected override bool Locks (AbstractEvent e)
		{
			return Targets.Contains ((e as JumpStartEvent).Target);
		}
	}
}
