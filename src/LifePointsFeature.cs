using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Life points of an element.
	/// </summary>
	public class LifePointsFeature : AbstractFeature
	{
		/// <summary>
		/// Life points per unit: every change is a whole number of units, a part of a unit
		/// counting as a whole one (the player's 25 is a quarter of a 100-point HUD slot).
		/// </summary>
		public int Unit { get; set; }
		
		public LifePointsFeature(GameElement owner)
			: base(owner, EEventType.LifePointsChange)
		{
			Unit = 1;
		}
		
		protected override int AdjustModifier(int modifier)
		{
			if (modifier % Unit != 0)
				modifier = (modifier / Unit + (modifier < 0 ? -1 : 1)) * Unit;
			
			return modifier;
		}
	}
}
