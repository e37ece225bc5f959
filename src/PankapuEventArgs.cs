/*
 * The dispatcher passes this to every handler, pairing the event with the priority level at which
 * that handler is being called.
 */
using System;

namespace Pankapu
{
	public class PankapuEventArgs : EventArgs
	{
		public EventDispatcher.EPriority Priority		{ get; protected set; }
		public AbstractEvent Event						{ get; protected set; }

		public PankapuEventArgs()
		{}

		public PankapuEventArgs(EventDispatcher.EPriority priority, AbstractEvent e)
		{
			Priority = priority;
			Event = e;
		}
	}
}
