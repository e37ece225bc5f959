using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Despawns the targets; it lasts until Actor.EndDespawn stops it, usually at the end of the
	/// despawn animation.
	/// </summary>
	public class DespawnAction : AbstractAction<Actor>
	{
		public DespawnAction (params Actor[] targets) : base(targets)
		{
			m_startEvents = new List<DespawnStartEvent> ();
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Despawn;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		// The start events are kept, because handlers change their despawn type (e.g. Death) and
		// the end events must carry it.
		private List<DespawnStartEvent> m_startEvents;
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			m_startEvents.Clear ();
			
			foreach (Actor target in Targets) {
				DespawnStartEvent despawnStartEvent = new DespawnStartEvent ();
				despawnStartEvent.Target = target;
				m_startEvents.Add (despawnStartEvent);
				StartEvents.Add (despawnStartEvent);
			}
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			foreach (DespawnStartEvent despawnStartEvent in m_startEvents) {
				DespawnEndEvent despawnEndEvent = new DespawnEndEvent ();
				despawnEndEvent.Target = despawnStartEvent.Target;
				despawnEndEvent.DespawnType = despawnStartEvent.DespawnType;
				StopEvents.Add (despawnEndEvent);
			}
		}
	}
}
