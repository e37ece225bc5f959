using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change of the action points of a target element.
	/// </summary>
	public class ActionPointsChangeEvent : AbstractFeatureChangeEvent
	{
		public ActionPointsChangeEvent()
			: base(EEventType.ActionPointsChange)
		{}
	}
}
