using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot attack with a weapon that can be locked by an attack.
	/// </summary>
	public class LockAttackAction : LockAction
	{
		public LockAttackAction (params Actor[] targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.LockAttack;
			}
		}
		
		protected override EEventType LockedEventType {
			get {
				return EEventType.AttackStart;
			}
		}
		
		protected override bool Locks (AbstractEvent e)
		{
			AbstractWeapon weapon = (e as AttackStartEvent).Weapon;
			
			// Weapons not lockable by an attack (AttackLockableByAttack off) can still attack.
			return Targets.Contains (weapon.Owner) && weapon.AttackLockableByAttack;
		}
	}
}
