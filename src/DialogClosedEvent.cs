/*
 * Payload for EEventType.DialogClosed carrying the dialog's string id.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DialogClosedEvent : AbstractEvent
	{
		public string DialogID { get; set; }

		public DialogClosedEvent()
			: base(EEventType.DialogClosed)
		{}
	}
}
