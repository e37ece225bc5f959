/*
 * Builds one JumpEndEvent per targeted movable actor into StartEvents, after the base call; an
 * action with no targets adds no event.
 */
using UnityEngine;

namespace Pankapu
{
	public class JumpEndAction : AbstractAction<MovableActor>
	{
		public JumpEndAction (params MovableActor[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.JumpEnd;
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
			
			// Separate events let each handler match its own Target.
			foreach (MovableActor target in Targets) {
				JumpEndEvent jumpEndEvent = new JumpEndEvent ();
				jumpEndEvent.Target = target;
				StartEvents.Add (jumpEndEvent);
			}
		}
	}
}
