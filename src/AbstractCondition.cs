/*
 * Base for conditions that start a list of actions when they become fulfilled and stop the
 * non-instant ones when they stop being fulfilled. Subclasses set IsFulfilled from their own
 * checks. Start evaluates once through CheckFulfilled, and Stop forces the state to false. Each
 * real change raises IsFulfilledChanged, which ConditionGroup listens to so it can re-evaluate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


namespace Pankapu
{
	public abstract class AbstractCondition
	{
		public event EventHandler IsFulfilledChanged;

		#region Fields
		protected bool m_isFulfilled;
		#endregion

		#region Properties

		#region Abstract properties
		public abstract EConditionType Type { get; }
		public abstract bool IsInstant { get; }
		#endregion

		#region Virtual properties
		public bool IsFulfilled
		{
			get { return m_isFulfilled; }
			set
			{ 
				bool wereConditionsFulfilled = IsFulfilled;
				m_isFulfilled = value;

				// Only a real change acts, so setting the same value again neither restarts nor
				// stops any action.
				if (IsFulfilled != wereConditionsFulfilled)
				{
					notifyFulfilledChanged();

					if (IsFulfilled)
					{
						for (int i = 0; i < ActionsToThrow.Count; ++i)
						{
							AbstractAction action = ActionsToThrow[i];
							action.Start();

							if (!action.IsInstant)
							{
								ThrowedActions.Add(action);
							}
						}

						// An instant condition turns straight back to false. That re-enters this
						// setter, raises the event a second time and stops the non-instant actions
						// just started, so it reads true only during the first notification.
						if (IsInstant)
						{
							IsFulfilled = false;
						}
					}
					else
					{
						for (int i = 0; i < ThrowedActions.Count; ++i)
						{
							AbstractAction action = ThrowedActions[i];
							action.Stop();
						}

						ThrowedActions.Clear();
					}
				}
			}
		}
		#endregion

		#region Provided properties
		public List<AbstractAction> ActionsToThrow { get; protected set; }
		protected List<AbstractAction> ThrowedActions { get; set; }
		#endregion
		#endregion

		#region Event Notifications
		protected void notifyFulfilledChanged()
		{
			if (IsFulfilledChanged != null)
			{
				IsFulfilledChanged(this, new EventArgs());
			}
		}
		#endregion

		#region Constructors
		public AbstractCondition()
		{
			ActionsToThrow = new List<AbstractAction>();
			ThrowedActions = new List<AbstractAction>();
		}
		#endregion

		#region Public methods
		public virtual void Start()
		{
			CheckFulfilled();
		}

		public virtual void Stop()
		{
			IsFulfilled = false;
		}
		#endregion

		#region Events handlers
		protected virtual void CheckFulfilled()
		{
		}
		#endregion
	}
}
