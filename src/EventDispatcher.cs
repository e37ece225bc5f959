using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Pankapu
{
	/// <summary>
	/// Dispatches each event to listeners grouped by event type, then by priority in ascending enum
	/// order.
	/// </summary>
	public class EventDispatcher
	{
		#region Private Classes
		/// <summary>
		/// Listeners for one event type, one list per priority, all created up front so lookups by
		/// priority never miss.
		/// </summary>
		protected class ListByPriority : SortedList<EPriority, List<Delegate>>
		{
			private List<KeyValuePair<EPriority, PankapuEventHandler>> m_listenersToAdd = new List<KeyValuePair<EPriority, PankapuEventHandler>>();
			private List<KeyValuePair<EPriority, PankapuEventHandler>> m_listenersToRemove = new List<KeyValuePair<EPriority, PankapuEventHandler>>();

			public ListByPriority()
			{
				foreach (EPriority priority in Enum.GetValues(typeof(EPriority)))
				{
					this[priority] = new List<Delegate>();
				}
			}

			/// <summary>
			/// Queued and not applied, so listeners can register during a dispatch without changing
			/// lists being walked.
			/// </summary>
			public void addEventHandler(EPriority priority, PankapuEventHandler eHandler)
			{
				m_listenersToAdd.Add(new KeyValuePair<EPriority, PankapuEventHandler>(priority, eHandler));
			}

			/// <summary>
			/// Removal is queued as well; it takes effect at the start of the next notify of this
			/// event type.
			/// </summary>
			public void removeEventHandler(EPriority priority, PankapuEventHandler eHandler)
			{
				m_listenersToRemove.Add(new KeyValuePair<EPriority, PankapuEventHandler>(priority, eHandler));
			}

			public void notify(AbstractEvent e)
			{
				// Pending additions are applied before removals, so a handler added and removed
				// before the same dispatch ends up absent.
				foreach (KeyValuePair<EPriority, PankapuEventHandler> kv in m_listenersToAdd)
				{
					this[kv.Key].Add(kv.Value);	
				}
				m_listenersToAdd.Clear();

				foreach (KeyValuePair<EPriority, PankapuEventHandler> kv in m_listenersToRemove)
				{
					// Removes one matching delegate; a handler added twice stays registered once.
					this[kv.Key].Remove(kv.Value);
				}
				m_listenersToRemove.Clear();

				// Snapshot of the priority levels to iterate, with each listener list copied again
				// below.
				SortedList<EPriority, List<Delegate>> list = new SortedList<EPriority, List<Delegate>>(this);

				foreach (KeyValuePair<EPriority, List<Delegate>> kv in list)
				{
					// A checking event stops before Indicator, so it reaches only Modifier through
					// Validator and never displays or conditions.
					if (e.IsChecking && kv.Key == EPriority.Indicator)
					{
						break;
					}

					List<Delegate> listenerList = new List<Delegate>(kv.Value);
					foreach (Delegate listener in listenerList)
					{
						PankapuEventHandler eHandler = (PankapuEventHandler)listener;

						eHandler(new PankapuEventArgs(kv.Key, e));

						// Cancelling stops all later listeners, including any remaining at the
						// same priority.
						if (e.IsCancelled)
						{
							return;
						}
					}
				}
			}
		}
		#endregion

		#region Fields
		private static EventDispatcher s_singleton;

		/// <summary>
		/// Listeners order by EEventType, and EPriority
		/// </summary>
		protected SortedList<EEventType, ListByPriority> m_listeners = new SortedList<EEventType, ListByPriority>();
		#endregion

		#region Events
		public enum EPriority
		{
			/// <summary>
			/// Enum order is the dispatch order: lower values are notified first.
			/// </summary>
			Modifier,				// Lowest priority, where the "final" value of a stat is computed
			ModifierSetter,			// Modifier wich must be taking into account by modifiers
			Invulnerability,		// Modifiers which cannot be modified
			Validator,				// Accepts the events, may not modify anything, something occurs in response
			Indicator,				// Can only observe, something may occur in response (display...)
			Display,				// Deepest level display... used to suppress by behind element if needed.
			Condition,				// Purely as a prompt for AI. Useful for writing custom conditions
			GameFlow				// Changes of the game's flow, once every other level has reacted
		}
		#endregion

		#region Constructors
		private EventDispatcher()
		{
			// One listener set per event type, so dispatching any declared type finds its entry.
			foreach (EEventType type in Enum.GetValues(typeof(EEventType)))
			{
				m_listeners[type] = new ListByPriority();
			}
		}

		/// <summary>
		/// Created lazily on first use, with no locking.
		/// </summary>
		public static EventDispatcher Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new EventDispatcher();
				}

				return s_singleton;
			}
		}
		#endregion

		#region Add/Remove listener
		public void addEventHandler(EEventType type, EPriority priority, PankapuEventHandler eHandler)
		{
			m_listeners[type].addEventHandler(priority, eHandler);
		}

		public void removeEventHandler(EEventType type, EPriority priority, PankapuEventHandler eHandler)
		{
			m_listeners[type].removeEventHandler(priority, eHandler);
		}
		#endregion

		public void Dispatch(AbstractEvent e)
		{
			// A type outside the enum values has no entry and throws.
			m_listeners[e.Type].notify(e);
		}
	}
}
