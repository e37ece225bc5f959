using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Action points of an element. A cost it cannot pay is refused, so a checking change (e.g.
	/// the cost of an attack) cancels the action.
	/// </summary>
	public class ActionPointsFeature : AbstractFeature
	{
		public ActionPointsFeature(GameElement owner)
			: base(owner, EEventType.ActionPointsChange)
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.ActionPointsChange, EventDispatcher.EPriority.Validator, OnActionPointsChangeEventHandler);
		}
		
		private void OnActionPointsChangeEventHandler(PankapuEventArgs args)
		{
			ActionPointsChangeEvent e = args.Event as ActionPointsChangeEvent;
			
			if (m_owner == null || e.Target != m_owner)
				return;
			
			if (e.Modifier < 0 && Value + e.Modifier < 0)
			{
				e.IsCancelled = true;
			}
		}
	}
}
