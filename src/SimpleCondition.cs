/*
 * Base for leaf conditions: FulfilledCount keeps the condition fulfilled while the count is above
 * zero, and Factory builds a condition from its type.
 */
using UnityEngine;
using System;
using Pankapu.Playmaker;


namespace Pankapu
{
	public abstract class SimpleCondition : AbstractCondition
	{
		#region Fields
		protected int m_fulfilledCount;
		#endregion

		#region Properties
		protected int FulfilledCount
		{
			get { return m_fulfilledCount; }
			set 
			{
				m_fulfilledCount = value;
				// A count of 1 fulfils and 0 clears, and a negative count also reads as
				// unfulfilled.
				IsFulfilled = m_fulfilledCount > 0;
			}
		}
		#endregion

		protected SimpleCondition() {}

		public static SimpleCondition Factory(EConditionType type)
		{
			switch (type)
			{
				case EConditionType.FeatureChanged:
				{
					return new FeatureChangedCondition();
				}

				case EConditionType.IsAttacking:
				{
					return new IsAttackingCondition();
				}

				case EConditionType.IsPreparingAttack:
				{
					return new IsPreparingAttackCondition();
				}

				// Loot, and any other type not listed above, throws.
				default:
				{
					throw new NotImplementedException("Unknown Condition");
				}
			}
		}
	}
}
