/*
 * Builds one JumpStartEvent per targeted movable actor into StartEvents, after the base call;
 * GravityActorMovementBehaviour gives the jump impulse when it handles such an event at Indicator
 * priority.
 */
using UnityEngine;

namespace Pankapu
{
	public class JumpStartAction : AbstractAction<MovableActor>
	{
		public JumpStartAction (params MovableActor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.JumpStart;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (MovableActor target in Targets) {
				// AirJump stays false here.
				JumpStartEvent jumpStartEvent = new JumpStartEvent ();
				jumpStartEvent.Target = target;
				StartEvents.Add (jumpStartEvent);
			}
		}
	}
}
