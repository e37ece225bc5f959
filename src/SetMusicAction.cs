/*
 * Instant action with no targets, made by the PlayMaker SetMusic action through
 * AbstractAction.Factory, that raises one SetMusicEvent carrying Clip and Fade for its handlers.
 */
using UnityEngine;

namespace Pankapu
{
	public class SetMusicAction : AbstractAction<GameElement>
	{
		public SetMusicAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.SetMusic;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// Copied into the event at start.
		/// </summary>
		public AudioClip Clip { get; set; }
		
		public bool Fade { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			SetMusicEvent setMusicEvent = new SetMusicEvent ();
			setMusicEvent.Clip = Clip;
			setMusicEvent.Fade = Fade;
			StartEvents.Add (setMusicEvent);
		}
	}
}
