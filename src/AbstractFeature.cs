using UnityEngine;
using System;

namespace Pankapu
{
	/// <summary>
	/// A value of an element (life or action points) kept between a minimum and a maximum, and
	/// changed only through its change events targeting the owner. Handlers are registered for
	/// the feature's life; once the owner is destroyed they do nothing.
	/// </summary>
	public abstract class AbstractFeature
	{
		protected GameElement m_owner;
		
		public int Value { get; protected set; }
		
		public int MinValue { get; protected set; }
		
		/// <summary>
		/// Set directly by FeatureMaxValueChangeAction.
		/// </summary>
		public int MaxValue { get; set; }
		
		protected AbstractFeature(GameElement owner, EEventType changeEventType)
		{
			m_owner = owner;
			
			// Modifier computes the change first, so Invulnerability and Validator handlers see it.
			// Indicator applies it after every validator and before Display and Condition handlers.
			EventDispatcher.Singleton.addEventHandler(changeEventType, EventDispatcher.EPriority.Modifier, OnFeatureChangeEventHandler);
			EventDispatcher.Singleton.addEventHandler(changeEventType, EventDispatcher.EPriority.Indicator, OnFeatureChangeEventHandler);
		}
		
		public void Initialize(int value, int min, int max)
		{
			Value = value;
			MinValue = min;
			MaxValue = max;
		}
		
		/// <summary>
		/// Lets a feature adjust the change just before it is applied.
		/// </summary>
		protected virtual int AdjustModifier(int modifier)
		{
			return modifier;
		}
		
		private void OnFeatureChangeEventHandler(PankapuEventArgs args)
		{
			AbstractFeatureChangeEvent e = args.Event as AbstractFeatureChangeEvent;
			
			if (m_owner == null || e.Target != m_owner)
				return;
			
			switch (args.Priority)
			{
			case EventDispatcher.EPriority.Modifier:
				switch (e.Operation)
				{
				case EOperationType.Add:
					e.Modifier = e.BaseModifier;
					break;
				case EOperationType.Set:
					e.Modifier = e.BaseModifier - Value;
					break;
				case EOperationType.Divide:
					// Dividing by zero brings the value to zero (or to the minimum, if above), so
					// it kills.
					e.Modifier = (e.BaseModifier == 0) ? -Value : Value / e.BaseModifier - Value;
					break;
				}
				
				// The maximum modifier caps the change in its own sign: -25 loses at most 25.
				if (e.MaximumModifier < 0)
					e.Modifier = Math.Max(e.Modifier, e.MaximumModifier);
				else if (e.MaximumModifier > 0)
					e.Modifier = Math.Min(e.Modifier, e.MaximumModifier);
				break;
				
			case EventDispatcher.EPriority.Indicator:
				long newValue = (long)Value + AdjustModifier(e.Modifier);
				e.NewValue = (int)Math.Max(MinValue, Math.Min(MaxValue, newValue));
				// The event is rewritten as the change actually applied.
				e.Modifier = e.NewValue - Value;
				Value = e.NewValue;
				break;
			}
		}
	}
}
