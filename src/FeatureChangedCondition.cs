/*
 * An instant condition that listens at Condition priority to life-point or action-point change
 * events and compares the new value with a threshold, for listed targets only. Start and Stop add
 * and remove the handler rather than evaluating anything. A true comparison pulses IsFulfilled
 * through the base setter, starting the actions once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace Pankapu
{
	[Serializable]
	public class FeatureChangedCondition : SimpleCondition
	{
		[SerializeField]
		public EFeatureType FeatureType;

		[SerializeField]
		public EComparisonType Comparison = EComparisonType.LowerEqual;

		[SerializeField]
		public int CompareWith;

		[SerializeField]
		protected List<GameElement> m_targets;

		public FeatureChangedCondition()
		{
			Targets = new List<GameElement>();
		}

		public override EConditionType Type
		{
			get { return EConditionType.FeatureChanged; }
		}

		public override bool IsInstant
		{
			get { return true; }
		}

		public List<GameElement> Targets
		{
			get { return m_targets; }
			protected set { m_targets = value; }
		}

		protected EEventType getEventType()
		{
			switch (FeatureType)
			{
				case EFeatureType.LifePoints:
					return EEventType.LifePointsChange;

				case EFeatureType.ActionPoints:
					return EEventType.ActionPointsChange;
			}

			// Any feature type other than these two throws, so Start and Stop fail for it.
			throw new NotImplementedException();
		}

		public override void Start()
		{
			EventDispatcher.Singleton.addEventHandler(getEventType(),
													  EventDispatcher.EPriority.Condition,
													  new PankapuEventHandler(OnFeatureChangedEventHandler));
		}

		public override void Stop()
		{
			// A fresh delegate still removes the one added in Start, because delegates to the same
			// method on the same instance compare equal. The dispatcher applies the removal at its
			// next dispatch of that event type.
			EventDispatcher.Singleton.removeEventHandler(getEventType(),
														 EventDispatcher.EPriority.Condition,
														 new PankapuEventHandler(OnFeatureChangedEventHandler));
		}

		private void OnFeatureChangedEventHandler(PankapuEventArgs args)
		{
			AbstractFeatureChangeEvent e = args.Event as AbstractFeatureChangeEvent;
			switch (args.Priority)
			{
				case EventDispatcher.EPriority.Condition:
					if (Targets.Contains(e.Target))
					{
						// With Comparison LowerEqual and CompareWith 0, a new value of 0 fulfils.
						// A false result leaves the condition at false, so nothing starts.
						IsFulfilled = Pankapu.Helper.Comparison<int>.Compare(e.NewValue, Comparison, CompareWith);
					}
					break;
			}
		}
	}
}
