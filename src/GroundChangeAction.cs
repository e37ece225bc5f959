using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Raised by the Actor.Ground setter. FallDistance is the height between the highest point the
	/// actor reached since it left the ground and the point where it lands (0 when it did not leave
	/// the ground, e.g. when moving from one ground to another). The height is not followed while
	/// the actor is out of game.
	/// </summary>
	public class GroundChangeAction : AbstractAction<Actor>
	{
		public GroundChangeAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.GroundChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public GameObject PreviousGround { get; set; }
		
		public GameObject NewGround { get; set; }
		
		public bool FromSpawnFrame { get; set; }
		
		// One height tracker per actor, running while that actor is in the air.
		private static Dictionary<Actor, HighestPointTracker> s_trackers = new Dictionary<Actor, HighestPointTracker> ();
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (Actor target in Targets) {
				GroundChangeEvent groundChangeEvent = new GroundChangeEvent ();
				groundChangeEvent.Actor = target;
				groundChangeEvent.PreviousGround = PreviousGround;
				groundChangeEvent.NewGround = NewGround;
				groundChangeEvent.FromSpawnFrame = FromSpawnFrame;
				groundChangeEvent.FallDistance = ComputeFallDistance (target);
				StartEvents.Add (groundChangeEvent);
			}
		}
		
		/// <summary>
		/// Starts following the height of an actor leaving the ground, and on landing gives the
		/// height fallen since its highest point.
		/// </summary>
		private float ComputeFallDistance (Actor target)
		{
			HighestPointTracker tracker;
			if (!s_trackers.TryGetValue (target, out tracker)) {
				tracker = new HighestPointTracker (target);
				s_trackers [target] = tracker;
			}
			
			if (NewGround == null) {
				tracker.Start ();
				return 0.0f;
			}
			
			if (!tracker.IsRunning)
				return 0.0f;
			
			tracker.Run ();
			tracker.Stop ();
			
			return tracker.HighestPoint - target.Position.y;
		}
		
		/// <summary>
		/// Keeps the highest height of an airborne actor, once per frame through the ActionManager.
		/// </summary>
		private class HighestPointTracker : AbstractAction<Actor>
		{
			public HighestPointTracker (Actor target) : base(target)
			{
			}
			
			public override EActionType Type {
				get {
					return EActionType.GroundChange;
				}
			}
			
			public override bool IsInstant {
				get {
					return false;
				}
			}
			
			public float HighestPoint { get; private set; }
			
			protected override void StartImpl ()
			{
				base.StartImpl ();
				
				HighestPoint = Targets [0].Position.y;
			}
			
			public override void Run ()
			{
				base.Run ();
				
				Actor target = Targets [0];
				
				// A destroyed actor (e.g. on a scene change) stops being followed.
				if (!target) {
					s_trackers.Remove (target);
					Stop ();
					return;
				}
				
				// Out of game (despawned or spawning) the height is not followed, so a spawn does
				// not count as a fall.
				if (target.IsInGame)
					HighestPoint = Mathf.Max (HighestPoint, target.Position.y);
				else
					HighestPoint = target.Position.y;
			}
		}
	}
}
