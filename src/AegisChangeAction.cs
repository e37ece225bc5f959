/*
 * Changes the aegis of one or more actors over a timed window. Start sends an
 * AegisChangeStartEvent per target. Once started, validator handlers cancel any attack, attack
 * preparation, block or dodge started by a target, and a life-points handler stops the action when
 * every target is dead. Run sends the apply events once ApplyAt seconds have passed. Stop sends
 * end events for living targets and removes every handler StartImpl added.
 */
using UnityEngine;

namespace Pankapu
{
	public class AegisChangeAction : TimedAction<Actor>
	{
		public AegisChangeAction (params Actor[] targets) : base(targets)
		{
			Duration = 0.35f;
			// With these defaults, the apply events go out 0.1 second after the start.
			ApplyAt = 0.1f;
		}
		
		public override EActionType Type {
			get {
				return EActionType.AegisChange;
			}
		}
		
		public EAegisType PreviousAegisType { get; set; }
		
		public EAegisType AegisType { get; set; }
		
		public float ApplyAt { get; set; }
		
		/// <summary>
		/// True from StartImpl until the apply events go out, so they are sent once per start.
		/// </summary>
		private bool m_applyTimerEnabled;
		
		private float m_applyTimerProgress;


		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (Actor target in Targets) {
				AegisChangeStartEvent startEvent = new AegisChangeStartEvent ();
				startEvent.Target = target;
				startEvent.PreviousAegisType = PreviousAegisType;
				startEvent.AegisType = AegisType;
				StartEvents.Add (startEvent);
			}
		}
		
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			m_applyTimerEnabled = true;
			m_applyTimerProgress = 0.0f;
			
			// L'utilisation d'une fenêtre ou d'un bouclier lors du changement de posture est interdite
			EventDispatcher.Singleton.addEventHandler (EEventType.AttackStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackStartEventHandler));
			EventDispatcher.Singleton.addEventHandler (EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackPreparationStartEventHandler));
			EventDispatcher.Singleton.addEventHandler (EEventType.BlockStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnBlockStartEventHandler));
			EventDispatcher.Singleton.addEventHandler (EEventType.DodgeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnDodgeStartEventHandler));
			
			// On interrompt le changement de posture s'il n'y a plus de pv
			EventDispatcher.Singleton.addEventHandler (EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler (OnLifePointsChangeEventHandler));
		}

		public override void Run ()
		{
			if (m_applyTimerEnabled) {
				// Frame times add up until they reach ApplyAt. With 0.04 second frames the sum
				// runs 0.04, 0.08, 0.12, so the apply events go out on the third frame.
				m_applyTimerProgress += Time.deltaTime;
				
				if (m_applyTimerProgress >= ApplyAt) {
					foreach (Actor target in Targets) {
						AegisChangeApplyEvent applyEvent = new AegisChangeApplyEvent ();
						applyEvent.PreviousAegisType = PreviousAegisType;
						applyEvent.AegisType = AegisType;
						applyEvent.Target = target;
						// Sent directly rather than through ThrowEvent, so Action is not set and a
						// cancel has no effect on this action.
						EventDispatcher.Singleton.Dispatch (applyEvent);
					}
					
					m_applyTimerEnabled = false;
				}
			}
			
			base.Run ();
		}
		
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			foreach (Actor target in Targets) {
				// Dead targets get no end event.
				if (!target.IsDead) {
					AegisChangeEndEvent endEvent = new AegisChangeEndEvent ();
					
					endEvent.Target = target;
					endEvent.AegisType = AegisType;
					
					StopEvents.Add (endEvent);
				}
			}
		}
		
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			// Mirrors StartImpl's registrations, event type and priority alike, so each one added
			// there is matched here.
			EventDispatcher.Singleton.removeEventHandler (EEventType.AttackStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler (EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackPreparationStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler (EEventType.BlockStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnBlockStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler (EEventType.DodgeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnDodgeStartEventHandler));
			
			EventDispatcher.Singleton.removeEventHandler (EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler (OnLifePointsChangeEventHandler));
		}
		
		private void OnAttackStartEventHandler (PankapuEventArgs args)
		{
			AttackStartEvent abstractEvent = args.Event as AttackStartEvent;
			
			// Cancels only when the weapon's owner is one of the changing actors; other actors
			// attack freely.
			if (Targets.Contains (abstractEvent.Weapon.Owner)) {
				abstractEvent.IsCancelled = true;
			}
		}
		
		private void OnAttackPreparationStartEventHandler (PankapuEventArgs args)
		{
			AttackPreparationStartEvent abstractEvent = args.Event as AttackPreparationStartEvent;
			
			if (Targets.Contains (abstractEvent.Weapon.Owner)) {
				abstractEvent.IsCancelled = true;
			}
		}
		
		private void OnBlockStartEventHandler (PankapuEventArgs args)
		{
			BlockStartEvent abstractEvent = args.Event as BlockStartEvent;
			
			if (Targets.Contains (abstractEvent.Actor)) {
				abstractEvent.IsCancelled = true;
			}
		}
		
		private void OnDodgeStartEventHandler (PankapuEventArgs args)
		{
			DodgeStartEvent abstractEvent = args.Event as DodgeStartEvent;
			
			if (Targets.Contains (abstractEvent.Actor)) {
				abstractEvent.IsCancelled = true;
			}
		}

		private void OnLifePointsChangeEventHandler (PankapuEventArgs args)
		{
			// Returns on the first living target, so Stop runs only when all targets are dead.
			// With an empty Targets the loop never runs, and any life-points change stops the
			// action.
			foreach (Actor target in Targets) {
				if (!target.IsDead)
					return;
			}
			
			// Stopper l'action - Le retour au stand se fera normalement
			Stop ();
		}
	}
}
