using UnityEngine;

namespace Pankapu
{
	public class GameElementDisableAction : AbstractAction<GameElement>
	{
		public GameElementDisableAction (params GameElement[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.GameElementDisable;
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
			
			foreach (GameElement target in Targets) {
				GameElementDisableEvent disableEvent = new GameElementDisableEvent ();
				disableEvent.Target = target;
				StartEvents.Add (disableEvent);
			}
		}
		
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// The targets are disabled once their events went out, so their own handlers still
			// heard them; GameManager then skips them.
			foreach (GameElement target in Targets) {
				target.enabled = false;
			}
		}
	}
}
