using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change of the life points of a target element.
	/// </summary>
	public class LifePointsChangeEvent : AbstractFeatureChangeEvent
	{
		public LifePointsChangeEvent()
			: base(EEventType.LifePointsChange)
		{}
	}
}
