using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Puts its targets in State for Duration seconds: a StateChange adding the state when it
	/// starts, and one removing it when it stops.
	/// </summary>
	public abstract class StateAction : TimedAction<GameElement>
	{
		public StateAction (params GameElement[] targets) : base(targets)
		{
		}
		
		public StateAction (List<GameElement> targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public abstract EState State { get; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (GameElement target in Targets) {
				StateChangeEvent stateChangeEvent = new StateChangeEvent ();
				stateChangeEvent.Target = target;
				stateChangeEvent.State = State;
				stateChangeEvent.Add = true;
				StartEvents.Add (stateChangeEvent);
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			foreach (GameElement target in Targets) {
				StateChangeEvent stateChangeEvent = new StateChangeEvent ();
				stateChangeEvent.Target = target;
				stateChangeEvent.State = State;
				stateChangeEvent.Add = false;
				StopEvents.Add (stateChangeEvent);
			}
		}
	}
}
