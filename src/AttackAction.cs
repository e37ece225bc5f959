/*
 * Lasting attack by one or more weapons. For each weapon, Start sends an action-point cost check,
 * then the AttackStartEvent, then the real cost, so a refused check or a cancelled attack stops
 * the chain. Stop sends an AttackEndEvent per weapon. While LockDodge is on, any dodge by a
 * weapon's owner is cancelled for as long as the attack runs.
 */
using UnityEngine;

namespace Pankapu
{
	public class AttackAction : AbstractAction<AbstractWeapon>
	{
		public AttackAction (params AbstractWeapon[] targets) : base(targets)
		{
			// Set default value
			LockDodge = true;
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Attack;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		public int ActionPointsCost { get; set; }
		
		public int ID { get; set; }
		
		public bool InterruptedByCombo { get; set; }
		
		public bool LockDodge { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach(AbstractWeapon target in Targets)
			{
				// ActionPoints changes
				if(ActionPointsCost > 0)
				{
					// Only a positive cost adds events; a cost of 3 gives a BaseModifier of -3,
					// added to the owner's points.
					ActionPointsChangeEvent actionPointsChangeEvent = new ActionPointsChangeEvent();
					
					actionPointsChangeEvent.BaseModifier = -ActionPointsCost;
					actionPointsChangeEvent.Operation = EOperationType.Add;
					actionPointsChangeEvent.Source = target.Owner;
					actionPointsChangeEvent.Target = target.Owner;
					actionPointsChangeEvent.Weapon = target;
					actionPointsChangeEvent.Reason = EFeatureChangeReason.AttackLaunch;
					// Flagged as checking and sent before the attack. If a handler cancels it,
					// Start stops there, and neither the AttackStartEvent nor the unflagged cost
					// below is sent.
					actionPointsChangeEvent.IsChecking = true;
					
					StartEvents.Add(actionPointsChangeEvent);
				}
				
				// Attack event
				AttackStartEvent attackStartEvent = new AttackStartEvent ();
				attackStartEvent.Weapon = target;
				attackStartEvent.AttackId = ID;
				StartEvents.Add (attackStartEvent);
				
				// ActionPoints changes
				if(ActionPointsCost > 0)
				{
					// The unflagged cost is sent only once the attack start for this weapon has
					// gone through.
					ActionPointsChangeEvent actionPointsChangeEvent = new ActionPointsChangeEvent();
					
					actionPointsChangeEvent.BaseModifier = -ActionPointsCost;
					actionPointsChangeEvent.Operation = EOperationType.Add;
					actionPointsChangeEvent.Source = target.Owner;
					actionPointsChangeEvent.Target = target.Owner;
					actionPointsChangeEvent.Weapon = target;
					actionPointsChangeEvent.Reason = EFeatureChangeReason.AttackLaunch;
					
					StartEvents.Add(actionPointsChangeEvent);
				}
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();

			foreach (AbstractWeapon target in Targets) {
				AttackEndEvent attackEndEvent = new AttackEndEvent ();
				attackEndEvent.Weapon = target;
				attackEndEvent.AttackId = ID;
				attackEndEvent.InterruptedByCombo = InterruptedByCombo;
				StopEvents.Add (attackEndEvent);
			}
		}

		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// Can't go elswhere during an attack
			if (LockDodge) {
				// LockDodge is read again in StopImpl, so it must keep its start value until the
				// action stops, for the removal to match this registration.
				EventDispatcher.Singleton.addEventHandler (EEventType.DodgeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnDodgeStartEventHandler));
			}
		}
		
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			if (LockDodge) {
				EventDispatcher.Singleton.removeEventHandler (EEventType.DodgeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnDodgeStartEventHandler));
			}
		}
		
		private void OnDodgeStartEventHandler (PankapuEventArgs args)
		{
			DodgeStartEvent abstractEvent = args.Event as DodgeStartEvent;

			foreach (AbstractWeapon target in Targets) {	
				// Checks every weapon, so one attack with several owners blocks a dodge by any of
				// them.
				if (target.Owner == abstractEvent.Actor) {
					abstractEvent.IsCancelled = true;
				}
			}
		}
	}
}
