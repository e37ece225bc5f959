using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// While running, the targets cannot prepare an attack.
	/// </summary>
	public class LockAttackPreparationAction : AbstractAction<Actor>
	{
		public LockAttackPreparationAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LockAttackPreparation;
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
			
			EventDispatcher.Singleton.addEventHandler (EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackPreparationStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackPreparationStartEventHandler));
		}
		
		private void OnAttackPreparationStartEventHandler (PankapuEventArgs args)
		{
			AttackPreparationStartEvent abstractEvent = args.Event as AttackPreparationStartEvent;
			
			if (Targets.Contains (abstractEvent.Weapon.Owner)) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
