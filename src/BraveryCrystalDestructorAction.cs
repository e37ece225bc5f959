/*
 * Instant action that sends one BraveryCrystalDestructorEvent with no data set on it. Targets is
 * never read, and a cancelled event only makes Start return false.
 */
using UnityEngine;

namespace Pankapu
{
	public class BraveryCrystalDestructorAction : AbstractAction<GameElement>
	{
		public BraveryCrystalDestructorAction () : base()
		{
		}

		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.BraveryCrystalDestructor;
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
			
			BraveryCrystalDestructorEvent abstractEvent = new BraveryCrystalDestructorEvent ();
			StartEvents.Add (abstractEvent);
		}
	}
}
