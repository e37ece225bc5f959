using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Burns its targets: every TickInterval seconds each target loses Damages life points, until
	/// Duration is over.
	/// </summary>
	public class BurnStateAction : StateAction
	{
		public BurnStateAction (params GameElement[] targets) : base(targets)
		{
		}
		
		public BurnStateAction (List<GameElement> targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.BurnState;
			}
		}
		
		// The state Actor.IsBurning reads
		public override EState State {
			get {
				return EState.Burning;
			}
		}
		
		public int Damages { get; set; }
		
		// In seconds
		public float TickInterval { get; set; }
		
		private float m_tickProgress;
		
		//////////
		// START
		//////////
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			m_tickProgress = 0.0f;
		}
		
		//////////
		// RUN
		//////////
		public override void Run ()
		{
			// Ticks come before the duration check, so a tick falling on the last frame still
			// burns.
			if (TickInterval > 0.0f) {
				m_tickProgress += Time.deltaTime;
				
				while (m_tickProgress >= TickInterval) {
					m_tickProgress -= TickInterval;
					
					// Each target burns itself, so it is the source of its own damages.
					foreach (GameElement target in Targets) {
						new FeatureChangeAction (target)
						{
							FeatureType = EFeatureType.LifePoints,
							Operation = EOperationType.Add,
							BaseModifier = -Damages,
							Reason = EFeatureChangeReason.BurnState,
							Source = target
						}.Start ();
					}
				}
			}
			
			base.Run ();
		}
	}
}
