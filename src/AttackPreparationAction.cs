/*
 * Timed preparation before an attack, for one weapon or more. Start sends, per weapon, a checking
 * action-point event when a cost is set, then an AttackPreparationStartEvent. Stop sends an end
 * event per weapon that reports HasBeenCancelled.
 */
using UnityEngine;

namespace Pankapu
{
	public class AttackPreparationAction : TimedAction<AbstractWeapon>
	{
		public AttackPreparationAction (params AbstractWeapon[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.AttackPreparation;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		public int ActionPointsCost { get; set; }
		
		public bool HasBeenCancelled { get; set; }
		
		//////////
		// START
		//////////
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// Reset only after a successful start, so a value set by outside code during the run
			// reaches the end events.
			HasBeenCancelled = false;
		}
		
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach(AbstractWeapon target in Targets)
			{
				// ActionPoints changes
				if(ActionPointsCost != 0)
				{
					// Any nonzero cost counts, a negative one too: a cost of -2 gives a
					// BaseModifier of +2. Only this checking copy is sent, and it goes before the
					// start event.
					ActionPointsChangeEvent actionPointsChangeEvent = new ActionPointsChangeEvent();
					
					actionPointsChangeEvent.BaseModifier = -ActionPointsCost;
					actionPointsChangeEvent.Operation = EOperationType.Add;
					actionPointsChangeEvent.Source = target.Owner;
					actionPointsChangeEvent.Target = target.Owner;
					actionPointsChangeEvent.Weapon = target;
					actionPointsChangeEvent.Reason = EFeatureChangeReason.AttackLaunch;
					actionPointsChangeEvent.IsChecking = true;
					
					StartEvents.Add(actionPointsChangeEvent);
				}
				
					
				AttackPreparationStartEvent attackPreparationStartEvent = new AttackPreparationStartEvent ();
				attackPreparationStartEvent.Weapon = target;
				StartEvents.Add (attackPreparationStartEvent);
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();

			foreach (AbstractWeapon target in Targets) {
				AttackPreparationEndEvent attackPreparationEndEvent = new AttackPreparationEndEvent ();
				attackPreparationEndEvent.PreparationCanceled = HasBeenCancelled;
				attackPreparationEndEvent.Weapon = target;
				StopEvents.Add (attackPreparationEndEvent);
			}
		}
	}
}
