/*
 * Builds a single LevelEndEvent into StartEvents, copying NextScene, EntryPoint and Reason from
 * the action; the action takes no targets.
 */
using UnityEngine;

namespace Pankapu
{
	public class LevelEndAction : AbstractAction<GameElement>
	{
		public LevelEndAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.LevelEnd;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public string NextScene { get; set; }
		
		public string EntryPoint { get; set; }
		
		public ELevelEndReason Reason { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// The properties are read here, so set them before the start events are created.
			LevelEndEvent levelEndEvent = new LevelEndEvent ();
			levelEndEvent.NextScene = NextScene;
			levelEndEvent.EntryPoint = EntryPoint;
			levelEndEvent.Reason = Reason;
			StartEvents.Add (levelEndEvent);
		}
	}
}
