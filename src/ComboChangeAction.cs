/*
 * Changes the combo of target weapons in one instant step: each weapon gets its own
 * ComboChangeEvent, and every event carries the same Operation and Modifier.
 */
using UnityEngine;

namespace Pankapu
{
	public class ComboChangeAction : AbstractAction<AbstractWeapon>
	{
		public ComboChangeAction (params AbstractWeapon[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.ComboChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// Operation and Modifier are only passed on into the events; the action itself does no
		/// arithmetic on them.
		/// </summary>
		public EOperationType Operation { get; set; }
		
		public int Modifier { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// An action built with no weapons adds no events.
			foreach (AbstractWeapon target in Targets) {
				ComboChangeEvent comboChangeEvent = new ComboChangeEvent ();
				comboChangeEvent.Weapon = target;
				comboChangeEvent.Operation = Operation;
				comboChangeEvent.Modifier = Modifier;
				StartEvents.Add (comboChangeEvent);
			}
		}
	}
}
