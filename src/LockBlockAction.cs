/*
 * Cancels each BlockStart event whose Actor is one of this action's targets, through the handler
 * LockAction adds at Validator priority on start.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot block.
	/// </summary>
	public class LockBlockAction : LockAction
	{
		public LockBlockAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.LockBlock;
			}
		}
		
		protected override EEventType LockedEventType {
			get {
				return EEventType.BlockStart;
			}
		}
		
		protected override bool Locks (AbstractEvent e)
		{
			return Targets.Contains ((e as BlockStartEvent).Actor);
		}
	}
}
