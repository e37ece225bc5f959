/*
 * Payload for EEventType.DialogOpen carrying the dialog's string id.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class DialogOpenEvent : AbstractEvent
	{
		public string DialogID { get; set; }

		public DialogOpenEvent()
			: base(EEventType.DialogOpen)
		{}
	}
}
