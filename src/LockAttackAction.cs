using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot attack with a weapon that can be locked by an attack.
	/// </summary>
	public class LockAttackAction : AbstractAction<Actor>
	{
		public LockAttackAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LockAttack;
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
			
			EventDispatcher.Singleton.addEventHandler (EEventType.AttackStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.AttackStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackStartEventHandler));
		}
		
		private void OnAttackStartEventHandler (PankapuEventArgs args)
		{
			AttackStartEvent abstractEvent = args.Event as AttackStartEvent;
			
			// Weapons not lockable by an attack (AttackLockableByAttack off) can still attack.
			if (Targets.Contains (abstractEvent.Weapon.Owner) && abstractEvent.Weapon.AttackLockableByAttack) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
