/*
 * Non-instant action with no targets that raises a PauseStartEvent on start and a PauseEndEvent on
 * stop; nothing here stops it, so it runs until Stop is called.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Pauses the elements affected by PauseType while running.
	/// </summary>
	public class PauseAction : AbstractAction<GameElement>
	{
		public PauseAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Pause;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Read as each event is built, so changing it between start and stop gives the end event a
		/// different type from the start event.
		/// </summary>
		public EPauseType PauseType { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			PauseStartEvent pauseStartEvent = new PauseStartEvent ();
			pauseStartEvent.PauseType = PauseType;
			StartEvents.Add (pauseStartEvent);
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			PauseEndEvent pauseEndEvent = new PauseEndEvent ();
			pauseEndEvent.PauseType = PauseType;
			StopEvents.Add (pauseEndEvent);
		}
	}
}
