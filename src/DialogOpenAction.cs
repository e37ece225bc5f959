using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Opens a dialog. Instant: the dialog then lives on its own (Story, StoryDisplay).
	/// </summary>
	public class DialogOpenAction : AbstractAction<GameElement>
	{
		public DialogOpenAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.DialogOpen;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public string DialogID { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			DialogOpenEvent dialogOpenEvent = new DialogOpenEvent ();
			dialogOpenEvent.DialogID = DialogID;
			StartEvents.Add (dialogOpenEvent);
		}
	}
}
