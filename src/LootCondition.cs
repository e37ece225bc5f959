/*
 * An instant condition fulfilled by any Loot event that reaches Condition priority, whatever was
 * looted and whoever looted it. Start and Stop add and remove the handler. Each event pulses
 * IsFulfilled true and then back to false through the base setter, starting the attached actions
 * each time.
 */
using UnityEngine;
using System;
using Pankapu;


namespace Pankapu
{
	public class LootCondition : SimpleCondition
	{
		#region Constructors
		public LootCondition()
		{
		}
		#endregion

		#region AbstracCondition Implementation
		public override EConditionType Type
		{
			get { return EConditionType.Loot; }
		}

		public override bool IsInstant
		{
			get { return true; }
		}
		#endregion

		#region Start/Stop methods implementation
		public override void Start()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.Loot, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnLootEventHandler));
		}

		public override void Stop()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.Loot, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnLootEventHandler));
		}
		#endregion

		#region Event callbacks
		private void OnLootEventHandler(PankapuEventArgs args)
		{
			switch (args.Priority)
			{
				case EventDispatcher.EPriority.Condition:
					IsFulfilled = true;
				break;
			}
		}
		#endregion
	}
}
