/*
 * Instant action that sends a single AegisUnlockEvent carrying the Aegis field. No target is read,
 * and the parameterless constructor leaves Targets an empty list.
 */
using UnityEngine;

namespace Pankapu
{
	public class AegisUnlockAction : AbstractAction<Actor>
	{
		public AegisUnlockAction () : base()
		{
		}
		
		public EAegisType Aegis;

		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.AegisUnlock;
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
			
			AegisUnlockEvent unlockEvent = new AegisUnlockEvent ();
			unlockEvent.Aegis = Aegis;
			StartEvents.Add (unlockEvent);
		}
	}
}
