using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Action that stops itself once it has run for Duration seconds. A Duration of zero or less
	/// means no automatic stop: the action runs until Stop is called.
	/// </summary>
	public abstract class TimedAction<T> : AbstractAction<T> where T : GameElement
	{
		public TimedAction (params T[] targets) : base(targets)
		{
		}
		
		public TimedAction (List<T> targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		// In seconds
		public float Duration { get; set; }
		
		private float m_timerProgress;
		
		//////////
		// START
		//////////
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// Every start runs for the whole duration again.
			m_timerProgress = 0.0f;
		}
		
		//////////
		// RUN
		//////////
		public override void Run ()
		{
			base.Run ();
			
			if (Duration > 0.0f) {
				m_timerProgress += Time.deltaTime;
				
				if (m_timerProgress >= Duration)
					Stop ();
			}
		}
	}
}
