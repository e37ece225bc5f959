/*
 * Lasting change of burn settings on each target. Start sends one BurnInfoChangeEvent per target
 * carrying the four modifiers, and Stop sends the same events with every modifier negated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	public class BurnInfoChangeAction : AbstractAction<GameElement>
	{
		public BurnInfoChangeAction (params GameElement[] targets) : base(targets)
		{
		}
		
		public BurnInfoChangeAction (List<GameElement> targets) : base(targets)
		{
		}
		
		public override EActionType Type {
			get {
				return EActionType.BurnInfoChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		public int DamagesModifier { get; set; }
		
		public float DamagesIntervalModifier { get; set; }
		
		public float DurationModifier { get; set; }
		
		public float ChanceModifier { get; set; }

		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			for (int i=0; i<Targets.Count; ++i) {
				BurnInfoChangeEvent burnEvent = new BurnInfoChangeEvent ();
				
				burnEvent.DamagesModifier = DamagesModifier;
				burnEvent.DamagesIntervalModifier = DamagesIntervalModifier;
				
				burnEvent.DurationModifier = DurationModifier;
				burnEvent.ChancesModifier = ChanceModifier;
				
				burnEvent.Target = Targets [i];
				
				StartEvents.Add (burnEvent);
			}
		}
		
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			for (int i=0; i<Targets.Count; ++i) {
				BurnInfoChangeEvent burnEvent = new BurnInfoChangeEvent ();
				
				// The negation reads the properties at stop time, so they must stay unchanged
				// while the action runs; for example, a DamagesModifier of 5 goes out as 5 at
				// start and -5 at stop.
				burnEvent.DamagesModifier = -DamagesModifier;
				burnEvent.DamagesIntervalModifier = -DamagesIntervalModifier;
				
				burnEvent.DurationModifier = -DurationModifier;
				burnEvent.ChancesModifier = -ChanceModifier;
				
				burnEvent.Target = Targets [i];
				
				StopEvents.Add (burnEvent);
			}
		}
	}
}
