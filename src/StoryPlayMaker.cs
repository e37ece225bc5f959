/*
 * Bridges dialog events to the PlayMaker FSM on the same object. When a dialog opens, it writes
 * the dialog's ID into the FSM string variable DialogID. When StoryDisplay dispatches DialogClosed
 * after its box has faded out, it sends the FSM the CLOSED event.
 */
using UnityEngine;
using Pankapu;
using Pankapu.Data;

namespace Pankapu
{
	public class StoryPlayMaker : MonoBehaviour
	{
		protected PlayMakerFSM m_FSM;

		void Awake()
		{
			m_FSM = GetComponent<PlayMakerFSM>();
			EventDispatcher.Singleton.addEventHandler( EEventType.DialogOpen, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnDialogOpenEventHandler ) );
			EventDispatcher.Singleton.addEventHandler( EEventType.DialogClosed, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnDialogClosedEventHandler ) );
		}

		void OnDestroy()
		{
			EventDispatcher.Singleton.removeEventHandler( EEventType.DialogOpen, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnDialogOpenEventHandler ) );
			EventDispatcher.Singleton.removeEventHandler( EEventType.DialogClosed, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnDialogClosedEventHandler ) );
		}

		private void OnDialogOpenEventHandler( PankapuEventArgs args )
		{
			var evnt = args.Event as DialogOpenEvent;

			m_FSM.FsmVariables.GetFsmString( "DialogID" ).Value = evnt.DialogID;
		}

		private void OnDialogClosedEventHandler( PankapuEventArgs args )
		{
			m_FSM.Fsm.Event( "CLOSED" );
		}
	}
}
