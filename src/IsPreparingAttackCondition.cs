/*
 * A non-instant condition that counts attack preparations in progress for a list of weapons. Each
 * AttackPreparationStart for a listed weapon adds one, each AttackPreparationEnd subtracts one,
 * and SimpleCondition makes the condition fulfilled while the count is above zero. Start and Stop
 * add and remove both handlers at Condition priority, so cancelled or checking events never reach
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Pankapu;


namespace Pankapu
{
	public class IsPreparingAttackCondition : SimpleCondition
	{
		public List<AbstractWeapon> Weapons { get; protected set; }

		#region Constructors
		public IsPreparingAttackCondition()
		{
			Weapons = new List<AbstractWeapon>();
		}
		#endregion

		#region Abstract Methods Implementation
		public override EConditionType Type
		{
			get { return EConditionType.IsPreparingAttack; }
		}
		
		public override bool IsInstant
		{
			get { return false; }
		}
		#endregion

		#region Start/Stop Implementation
		public override void Start()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackPreparationStartEventHandler));
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackPreparationEndEventHandler));
		}

		public override void Stop()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackPreparationStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackPreparationEndEventHandler));
		}
		#endregion

		#region Callback methods
		protected void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
		{
			AttackPreparationStartEvent e = args.Event as AttackPreparationStartEvent;
			if (Weapons.Contains(e.Weapon))
			{
				switch (args.Priority)
				{
					case EventDispatcher.EPriority.Condition:
						// Preparations on two listed weapons give 2, and the condition stays
						// fulfilled until both end.
						++FulfilledCount;
					break;
				}
			}
		}

		protected void OnAttackPreparationEndEventHandler(PankapuEventArgs args)
		{
			AttackPreparationEndEvent e = args.Event as AttackPreparationEndEvent;
			if (Weapons.Contains(e.Weapon))
			{
				switch (args.Priority)
				{
					case EventDispatcher.EPriority.Condition:
						// An end event counts whether or not PreparationCanceled is set, so a
						// cancelled preparation still lowers the count.
						--FulfilledCount;
					break;
				}
			}
		}

		/// <summary>
		/// Empty: the state comes only from FulfilledCount, which the event handlers change.
		/// </summary>
		protected override void CheckFulfilled()
		{
		}
		#endregion
	}
}
