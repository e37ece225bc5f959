using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	/// <summary>
	/// Changes the maximum of a feature of each target. There is no event for maximum changes:
	/// the maximum is only read when displaying a value, so it is changed directly on the
	/// player's feature (action data targets the sender, the player, or one of its aegises,
	/// which have no life or action points and are left unchanged).
	/// </summary>
	public class FeatureMaxValueChangeAction : AbstractAction<GameElement>
	{
		public FeatureMaxValueChangeAction (List<GameElement> targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.FeatureMaxValueChange;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public EFeatureType FeatureType { get; set; }
		
		public EOperationType Operation { get; set; }
		
		public int Modifier { get; set; }
		
		//////////
		// START
		//////////
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			foreach (GameElement target in Targets) {
				Player player = target as Player;
				if (player == null)
					continue;
				
				AbstractFeature feature;
				if (FeatureType == EFeatureType.ActionPoints)
					feature = player.ActionPointsFeature;
				else
					feature = player.LifePointsFeature;
				
				// Same operations as a max combo change (Aegis.OnMaxComboChangeEventHandler).
				switch (Operation) {
				case EOperationType.Add:
					feature.MaxValue += Modifier;
					break;
				case EOperationType.Set:
					feature.MaxValue = Modifier;
					break;
				}
			}
		}
	}
}
