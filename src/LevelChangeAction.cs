/*
 * Builds a single LevelChangeEvent with no data into StartEvents; the action is created with no
 * targets, so nothing is done per element.
 */
using UnityEngine;

namespace Pankapu
{
	public class LevelChangeAction : AbstractAction<GameElement>
	{
		public LevelChangeAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LevelChange;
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
			LevelChangeEvent levelChangeEvent = new LevelChangeEvent ();
			StartEvents.Add (levelChangeEvent);
		}
	}
}
