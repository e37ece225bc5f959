/*
 * Event of type EEventType.DialogClose with no fields of its own.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DialogCloseEvent : AbstractEvent
	{
		public DialogCloseEvent() : base(EEventType.DialogClose)
		{}
	}
}
