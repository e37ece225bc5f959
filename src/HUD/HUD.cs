/*
 * Singleton that shows or hides the HUD through the animator's visible bool. In play mode it
 * starts visible and listens for dialog events: it hides while a dialog is open and shows again
 * when the dialog closes. Show and Hide set the same flag directly.
 */
using UnityEngine;

namespace Pankapu.HUD
{
	public class HUD : UnitySingleton<HUD>
	{
		public Animator			HUDAnimator;
		private bool			m_isVisible;
		public bool 			IsVisible { get { return m_isVisible; } set { m_isVisible = value; HUDAnimator.SetBool( "visible", m_isVisible ); } }
		
		public override void AwakeImpl()
		{
		}

		void Start()
		{
			// Handlers are registered only while playing, and OnDestroy uses the same check, so
			// removals match the registrations.
			if( Application.isPlaying )
			{
				IsVisible = true;
				EventDispatcher.Singleton.addEventHandler( EEventType.DialogOpen, EventDispatcher.EPriority.Display, OnDialogOpenEventHandler );
				EventDispatcher.Singleton.addEventHandler( EEventType.DialogClosed, EventDispatcher.EPriority.Display, OnDialogClosedEventHandler );
			}
		}

		void OnDestroy()
		{
			if( Application.isPlaying )
			{
				EventDispatcher.Singleton.removeEventHandler( EEventType.DialogOpen, EventDispatcher.EPriority.Display, OnDialogOpenEventHandler );
				EventDispatcher.Singleton.removeEventHandler( EEventType.DialogClosed, EventDispatcher.EPriority.Display, OnDialogClosedEventHandler );
			}
		}
		
		public void Show()
		{
			IsVisible = true;
		}
		
		public void Hide()
		{
			IsVisible = false;
		}
		
		void OnDialogOpenEventHandler( PankapuEventArgs args )
		{
			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Display:
					IsVisible = false;
					break;
			}
		}
		
		void OnDialogClosedEventHandler( PankapuEventArgs args )
		{
			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Display:
					IsVisible = true;
					break;
			}
		}
	}
}
