using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Turns the targets to the given side, unless their orientation event is cancelled (e.g.
	/// while dizzy or out of game).
	/// </summary>
	public class OrientationAction : AbstractAction<Actor>
	{
		public OrientationAction (params Actor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Orientation;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public bool LookingToTheRight { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (Actor target in Targets) {
				OrientationEvent orientationEvent = new OrientationEvent ();
				orientationEvent.Target = target;
				orientationEvent.LookingToTheRight = LookingToTheRight;
				StartEvents.Add (orientationEvent);
			}
		}
		
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// Only reached when no orientation event was cancelled.
			foreach (Actor target in Targets) {
				target.LookingToTheRight = LookingToTheRight;
			}
		}
	}
}
