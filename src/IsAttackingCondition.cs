/*
 * A non-instant condition that counts attacks in progress for a list of weapons. Each AttackStart
 * for a listed weapon adds one, each AttackEnd subtracts one, and SimpleCondition turns the count
 * into IsFulfilled. Handlers are added in Start and removed in Stop at Condition priority. They
 * therefore run after the Modifier through Display levels, and only for events that were neither
 * cancelled nor checking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Pankapu;


namespace Pankapu
{
	public class IsAttackingCondition : SimpleCondition
	{
		public List<AbstractWeapon> Weapons { get; protected set; }

		#region Constructors
		public IsAttackingCondition()
		{
			Weapons = new List<AbstractWeapon>();
		}
		#endregion

		#region Properties implementation
		public override EConditionType Type
		{
			get { return EConditionType.IsAttacking; }
		}
		
		public override bool IsInstant
		{
			get { return false; }
		}
		#endregion

		#region Play/Stop methods implementation
		public override void Start()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackStartEventHandler));
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackEndEventHandler));
		}

		public override void Stop()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackEndEventHandler));
		}
		#endregion

		#region Callback methods
		protected void OnAttackStartEventHandler(PankapuEventArgs args)
		{
			AttackStartEvent e = args.Event as AttackStartEvent;
			if (Weapons.Contains(e.Weapon))
			{
				switch (args.Priority)
				{
					case EventDispatcher.EPriority.Condition:
						// Two overlapping attacks give a count of 2, and one ending leaves 1, so
						// the condition stays fulfilled until both end.
						++FulfilledCount;
					break;
				}
			}
		}

		protected void OnAttackEndEventHandler(PankapuEventArgs args)
		{
			AttackEndEvent e = args.Event as AttackEndEvent;
			if (Weapons.Contains(e.Weapon))
			{
				switch (args.Priority)
				{
					case EventDispatcher.EPriority.Condition:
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
