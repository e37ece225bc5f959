/*
 * Each target actor gets a start event with the source, reason and push-back settings, and a
 * matching end event when the action stops.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Makes the targets dizzy; it lasts until Actor.EndDizziness stops it, at the end of the hit
	/// animation, or until a newer dizziness replaces it.
	/// </summary>
	public class DizzinessAction : AbstractAction<Actor>
	{
		public DizzinessAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Dizziness;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Source and CausePushBack go into both events; Reason, PushBackDistance and
		/// PushBackDuration go into the start events only.
		/// </summary>
		public GameElement Source { get; set; }
		
		public EDizzinessReason Reason { get; set; }
		
		public bool CausePushBack { get; set; }
		
		public float PushBackDistance { get; set; }
		
		public float PushBackDuration { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// Every start event carries the same settings; only Actor differs.
			foreach (Actor target in Targets) {
				DizzinnessStartEvent dizzinessStartEvent = new DizzinnessStartEvent ();
				dizzinessStartEvent.Actor = target;
				dizzinessStartEvent.Source = Source;
				dizzinessStartEvent.Reason = Reason;
				dizzinessStartEvent.CausePushBack = CausePushBack;
				dizzinessStartEvent.PushBackDistance = PushBackDistance;
				dizzinessStartEvent.PushBackDuration = PushBackDuration;
				StartEvents.Add (dizzinessStartEvent);
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			// End events are rebuilt from Targets when the action stops instead of being kept from
			// the start, as DespawnAction does. So they carry only the values set on this action,
			// not anything a handler changed on the start events.
			foreach (Actor target in Targets) {
				DizzinnessEndEvent dizzinessEndEvent = new DizzinnessEndEvent ();
				dizzinessEndEvent.Actor = target;
				dizzinessEndEvent.Source = Source;
				dizzinessEndEvent.CausePushBack = CausePushBack;
				StopEvents.Add (dizzinessEndEvent);
			}
		}
	}
}
