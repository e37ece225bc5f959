/*
 * Toggles the main pause from the Pause button through one PauseAction of type Pause. It shows or
 * hides the background and PauseMainMenu only when the dispatcher reports PauseStart or PauseEnd
 * for that type. Pauses of any other type, such as the Dialog pause that StoryDisplay starts,
 * block the Pause button until their end event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Pankapu;

namespace Pankapu
{
	public class PauseMenu : UnitySingleton<PauseMenu> {
		public RawImage Background;
		public PauseMainMenu PauseMainMenu;

		private PauseAction m_pauseAction;
		/// <summary>
		/// Cleared by a non-Pause PauseStart and set again by the matching PauseEnd; while it is
		/// false, Update ignores the Pause button.
		/// </summary>
		private bool m_pauseAllowed = true;

		public override void AwakeImpl()
		{
			m_pauseAction = new PauseAction();
			m_pauseAction.PauseType = EPauseType.Pause;
		}

		void OnEnable()
		{
			EventDispatcher.Singleton.addEventHandler( EEventType.PauseStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnPauseStartEventHandler ) );
			EventDispatcher.Singleton.addEventHandler( EEventType.PauseEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnPauseEndEventHandler ) );
		}

		void OnDisable()
		{
			EventDispatcher.Singleton.removeEventHandler( EEventType.PauseStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnPauseStartEventHandler ) );
			EventDispatcher.Singleton.removeEventHandler( EEventType.PauseEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnPauseEndEventHandler ) );
		}

		void Update() {
			if( m_pauseAllowed && Input.GetButtonDown( "Pause" ) )
			{
				// A second press while the pause is running closes it, so the button works as a
				// toggle.
				if( m_pauseAction.IsRunning )
					Close();
				else
					m_pauseAction.Start();
			}
		}

		public void Close()
		{
			m_pauseAction.Stop();
		}

		private void OnPauseStartEventHandler( PankapuEventArgs args )
		{
			var evnt = args.Event as PauseStartEvent;

			if( evnt.PauseType == EPauseType.Pause )
			{
				Background.enabled = true;
				PauseMainMenu.gameObject.SetActive( true );
			}
			else
			{
				m_pauseAllowed = false;
			}
		}

		private void OnPauseEndEventHandler( PankapuEventArgs args )
		{
			var evnt = args.Event as PauseEndEvent;

			if( evnt.PauseType == EPauseType.Pause )
			{
				Background.enabled = false;
				PauseMainMenu.gameObject.SetActive( false );
			}
			else
			{
				m_pauseAllowed = true;
			}
		}
	}
}
