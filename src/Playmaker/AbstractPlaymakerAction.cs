/*
 * Bridges PlayMaker FSM states and game actions. Entering a state builds an action through
 * CreateAction and starts it. The state finishes at once for an instant action, or when a lasting
 * one raises OnStopped.
 */
using System;

namespace Pankapu.Playmaker
{
	public abstract class AbstractPlaymakerAction : HutongGames.PlayMaker.FsmStateAction
	{
		public AbstractPlaymakerAction ()
		{
			Reset ();
		}
		
		public override void Reset ()
		{
		}
		
		public abstract IAbstractAction CreateAction ();
		
		private IAbstractAction m_lastingAction;
		
		public override void OnEnter ()
		{
			IAbstractAction action = CreateAction ();
			
			if (action.IsInstant) {
				action.Start ();
				Finish ();
			} else {
				m_lastingAction = action;
				// Subscribed before Start, so a stop raised during Start still finishes the state.
				action.OnStopped += OnActionStoppedEventHandler;
				action.Start ();
			}
		}
		
		public override void OnExit ()
		{
			// A state left before its lasting action stops lets go of it: the action's later stop
			// finishes nothing.
			if (m_lastingAction != null) {
				m_lastingAction.OnStopped -= OnActionStoppedEventHandler;
				m_lastingAction = null;
			}
		}
		
		private void OnActionStoppedEventHandler (object sender, EventArgs e)
		{
			Finish ();
			
			m_lastingAction.OnStopped -= OnActionStoppedEventHandler;
			m_lastingAction = null;
		}
	}
}
