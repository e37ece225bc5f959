/*
 * Cancels each AttackPreparationStart event whose weapon belongs to a target, using the Validator
 * handler LockAction registers while running.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot prepare an attack.
	/// </summary>
	public class LockAttackPreparationAction : LockAction
	{
		public LockAttackPreparationAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.LockAttackPreparation;
			}
		}
		
		protected override EEventType LockedEventType {
			get {
				return EEventType.AttackPreparationStart;
			}
		}
		
		protected override bool Locks (AbstractEvent e)
		{
			// The weapon's Owner is matched, and unlike LockAttackAction, no
			// AttackLockableByAttack check applies, so every weapon of a target is locked.
			return Targets.Contains ((e as AttackPreparationStartEvent).Weapon.Owner);
		}
	}
}
