/*
 * Changes the maximum combo of an aegis in one instant step: the action is built with no targets
 * and sends a single MaxComboChangeEvent naming the aegis.
 */
using UnityEngine;

namespace Pankapu
{
	public class ComboMaxChangeAction : AbstractAction<GameElement>
	{
		public ComboMaxChangeAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.ComboMaxChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public EAegisType Aegis { get; set; }
		
		public EOperationType Operation { get; set; }
		
		public int Modifier { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// Exactly one event, whatever Targets holds; if Aegis is never set it stays None, the
			// enum's first value.
			MaxComboChangeEvent maxComboChangeEvent = new MaxComboChangeEvent ();
			maxComboChangeEvent.Aegis = Aegis;
			maxComboChangeEvent.Operation = Operation;
			maxComboChangeEvent.Modifier = Modifier;
			StartEvents.Add (maxComboChangeEvent);
		}
	}
}
