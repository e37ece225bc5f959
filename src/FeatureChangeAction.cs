using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Changes a feature (life or action points) of each target; the target's feature computes
	/// and applies the change.
	/// </summary>
	public class FeatureChangeAction : AbstractAction<GameElement>
	{
		public FeatureChangeAction (params GameElement[] targets) : base(targets)
		{
			// Set default value
			Operation = EOperationType.Add;
		}
		
		public FeatureChangeAction (List<GameElement> targets) : base(targets)
		{
			// Set default value
			Operation = EOperationType.Add;
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.FeatureChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public EFeatureType FeatureType { get; set; }
		
		public EOperationType Operation { get; set; }
		
		public int BaseModifier { get; set; }
		
		public int MaximumModifier { get; set; }
		
		public GameElement Source { get; set; }
		
		public AbstractWeapon Weapon { get; set; }
		
		public EFeatureChangeReason Reason { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// One event per target, of the type of the changed feature.
			foreach (GameElement target in Targets) {
				AbstractFeatureChangeEvent featureChangeEvent;
				if (FeatureType == EFeatureType.ActionPoints)
					featureChangeEvent = new ActionPointsChangeEvent ();
				else
					featureChangeEvent = new LifePointsChangeEvent ();
				
				featureChangeEvent.Target = target;
				featureChangeEvent.Source = Source;
				featureChangeEvent.Weapon = Weapon;
				featureChangeEvent.Operation = Operation;
				featureChangeEvent.BaseModifier = BaseModifier;
				featureChangeEvent.MaximumModifier = MaximumModifier;
				featureChangeEvent.Reason = Reason;
				
				StartEvents.Add (featureChangeEvent);
			}
		}
	}
}
