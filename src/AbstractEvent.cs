/*
 * Base for dispatched events: Type picks the listener list, IsCancelled stops the remaining
 * listeners, and IsChecking ends dispatch before the Indicator level.
 */
using UnityEngine;
using System;


namespace Pankapu
{
	public abstract class AbstractEvent
	{
		public EEventType Type			{ get; protected set; }
		public AbstractAction Action	{ get; set; }

		public bool IsCancelled			{ get; set; }
		public bool IsChecking			{ get; set; }

		public AbstractEvent(EEventType type)
		{
			IsCancelled = false;
			Type = type;
		}
	}
}
