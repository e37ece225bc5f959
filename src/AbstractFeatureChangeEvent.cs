using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change of a feature of a target element. Operation and BaseModifier are the request;
	/// the target's feature fills Modifier (the delta actually applied) and NewValue.
	/// MaximumModifier caps the change in its own sign (-25: at most 25 points lost; 0: no cap).
	/// </summary>
	public abstract class AbstractFeatureChangeEvent : AbstractEvent
	{
		public GameElement Target				{ get; set; }
		public GameElement Source				{ get; set; }
		public AbstractWeapon Weapon			{ get; set; }
		public EOperationType Operation			{ get; set; }
		public int BaseModifier					{ get; set; }
		public int MaximumModifier				{ get; set; }
		public int Modifier						{ get; set; }
		public int NewValue						{ get; set; }
		public EFeatureChangeReason Reason		{ get; set; }

		public AbstractFeatureChangeEvent(EEventType type)
			: base(type)
		{}
	}
}
