/*
 * Combines child SimpleConditions with And or Or into one non-instant condition. Start subscribes
 * to each child's IsFulfilledChanged, starts that child, then evaluates once. After that, each
 * child change re-runs CheckFulfilled, and its result goes through the base IsFulfilled setter,
 * which starts or stops the group's own actions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pankapu;


namespace Pankapu
{
	[Serializable]
	public class ConditionGroup : AbstractCondition
	{
		public enum EOperator
		{
			And,
			Or
		};

		[SerializeField]
		protected List<SimpleCondition> m_conditions;

		[SerializeField]
		protected EOperator m_operator;

		public ConditionGroup()
		{
			Conditions = new List<SimpleCondition>();
		}

		public override EConditionType Type
		{
			get { return EConditionType.ConditionGroup; }
		}

		public override bool IsInstant
		{
			get { return false; }
		}

		public List<SimpleCondition> Conditions
		{
			get { return m_conditions; }
			protected set { m_conditions = value; }
		}

		public EOperator Operator
		{
			get { return m_operator; }
			set { m_operator = value; }
		}

		public override void Start()
		{
			for (int i = 0; i < Conditions.Count; ++i)
			{
				Conditions[i].IsFulfilledChanged += OnConditionFulfilledChanged;
				Conditions[i].Start();
			}

			base.Start();
		}

		private void OnConditionFulfilledChanged(object sender, EventArgs e)
		{
			CheckFulfilled();
		}

		protected override void CheckFulfilled()
		{
			switch (Operator)
			{
				case EOperator.And:
				{
					// And with no children yields true. The loop stops at the first unfulfilled
					// child, so [true, false, true] gives false after two steps.
					bool result = true;
					for (int i = 0; i < Conditions.Count; ++i)
					{
						result &= Conditions[i].IsFulfilled;
						if (!result)
						{
							break;
						}
					}

					IsFulfilled = result;
				}
				break;
				case EOperator.Or:
				{
					// Or with no children yields false, and the loop stops at the first fulfilled
					// child.
					bool result = false;
					for (int i = 0; i < Conditions.Count; ++i)
					{
						result |= Conditions[i].IsFulfilled;
						if (result)
						{
							break;
						}
					}

					IsFulfilled = result;
				}
				break;
				default:
				{
					IsFulfilled = false;
				}
				break;
			}
		}
	}
}
