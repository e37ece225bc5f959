/*
 * Builds a single LevelStartEvent with no data into StartEvents; the action is created with no
 * targets and is instant.
 */
using UnityEngine;

namespace Pankapu
{
	public class LevelStartAction : AbstractAction<GameElement>
	{
		public LevelStartAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LevelStart;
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
			
			// Only one event is added, whatever the targets.
			LevelStartEvent levelStartEvent = new LevelStartEvent ();
			StartEvents.Add (levelStartEvent);
		}
	}
}
