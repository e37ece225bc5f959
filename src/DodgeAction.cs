/*
 * Makes target actors dodge for as long as the action lasts: a DodgeStartEvent per actor when it
 * starts and a DodgeEndEvent per actor when it stops, each carrying only the actor.
 */
using UnityEngine;

namespace Pankapu
{
	public class DodgeAction : AbstractAction<Actor>
	{
		public DodgeAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Dodge;
			}
		}
		
		/// <summary>
		/// Not instant, so the dodge lasts until the action is stopped.
		/// </summary>
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (Actor target in Targets) {
				DodgeStartEvent dodgeStartEvent = new DodgeStartEvent ();
				dodgeStartEvent.Actor = target;
				StartEvents.Add (dodgeStartEvent);
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			// The end events are built again from Targets, so every actor that received a start
			// event also receives an end event.
			foreach (Actor target in Targets) {
				DodgeEndEvent dodgeEndEvent = new DodgeEndEvent ();
				dodgeEndEvent.Actor = target;
				StopEvents.Add (dodgeEndEvent);
			}
		}
	}
}
