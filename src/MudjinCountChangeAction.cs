/*
 * Instant action with no targets that raises a single MudjinCountChangeEvent copying Chapter,
 * Operation and Modifier; it changes no count itself, so handlers of that event apply the change.
 */
using UnityEngine;

namespace Pankapu
{
	public class MudjinCountChangeAction : AbstractAction<GameElement>
	{
		public MudjinCountChangeAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.MudjinCountChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public int Chapter { get; set; }
		
		public EOperationType Operation { get; set; }
		
		public int Modifier { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// One event whatever the targets, since the change concerns a chapter and not an
			// element.
			MudjinCountChangeEvent mudjinCountChangeEvent = new MudjinCountChangeEvent ();
			mudjinCountChangeEvent.Chapter = Chapter;
			mudjinCountChangeEvent.Operation = Operation;
			mudjinCountChangeEvent.Modifier = Modifier;
			StartEvents.Add (mudjinCountChangeEvent);
		}
	}
}
