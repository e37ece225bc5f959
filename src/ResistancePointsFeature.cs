using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Resistance points of an element (an aegis): while enabled, each life points loss of the
	/// protected actor is reduced by the resistance points, down to no loss.
	/// </summary>
	public class ResistancePointsFeature
	{
		protected GameElement m_owner;
		protected Actor m_protectedActor;
		
		public int Value { get; protected set; }
		
		public bool ResistanceEnabled { get; set; }
		
		public ResistancePointsFeature(GameElement owner, Actor protectedActor)
		{
			m_owner = owner;
			m_protectedActor = protectedActor;
			
			// After the life points feature has computed the change at Modifier.
			EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.ModifierSetter, OnLifePointsChangeEventHandler);
		}
		
		public void Initialize(int value)
		{
			Value = value;
		}
		
		private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
		{
			LifePointsChangeEvent e = args.Event as LifePointsChangeEvent;
			
			if (m_owner == null || !ResistanceEnabled || e.Target != m_protectedActor)
				return;
			
			// Only added losses (hits, obstacles, burns); a Set or a lethal Divide is not reduced.
			if (e.Operation == EOperationType.Add && e.Modifier < 0)
			{
				e.Modifier = Mathf.Min(0, e.Modifier + Value);
			}
		}
	}
}
