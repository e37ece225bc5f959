using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Enables the targets again. There is no enable event type, so nothing is raised.
	/// </summary>
	public class GameElementEnableAction : AbstractAction<GameElement>
	{
		public GameElementEnableAction (params GameElement[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.GameElementEnable;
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
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			foreach (GameElement target in Targets) {
				target.enabled = true;
			}
		}
	}
}
