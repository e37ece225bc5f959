/*
 * Opens and closes the on-screen dialog in response to dispatcher events. DialogOpen looks up the
 * dialog data by ID and starts StoryDisplay's fade-in, and DialogClose starts its fade-out. The
 * two handlers are registered at different priorities, and each acts only when called for the
 * priority it registered.
 */
using UnityEngine;
using Pankapu;
using Pankapu.Data;

namespace Pankapu
{
	public class Story : UnitySingleton<Story>
	{
		public StoryDisplay StoryDisplay;

		public override void AwakeImpl()
		{
			EventDispatcher.Singleton.addEventHandler( EEventType.DialogOpen, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnDialogOpenEventHandler ) );
			EventDispatcher.Singleton.addEventHandler( EEventType.DialogClose, EventDispatcher.EPriority.Indicator, new PankapuEventHandler( OnDialogCloseEventHandler ) );
		}

		void OnDestroy()
		{
			EventDispatcher.Singleton.removeEventHandler( EEventType.DialogOpen, EventDispatcher.EPriority.Condition, new PankapuEventHandler( OnDialogOpenEventHandler ) );
			EventDispatcher.Singleton.removeEventHandler( EEventType.DialogClose, EventDispatcher.EPriority.Indicator, new PankapuEventHandler( OnDialogCloseEventHandler ) );
		}

		// Update is called once per frame
		void Update()
		{

		}

		private void OnDialogOpenEventHandler( PankapuEventArgs args )
		{
			var evnt = args.Event as DialogOpenEvent;

			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Condition:
					// The data is assigned before FadeIn because FadeIn immediately displays step
					// 0 of DialogData.
					StoryDisplay.DialogData = DataLoader.Singleton.DialogAsset[evnt.DialogID];
					StoryDisplay.FadeIn();
					break;
			}
		}

		private void OnDialogCloseEventHandler( PankapuEventArgs args )
		{
			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Indicator:
					StoryDisplay.FadeOut();
					break;
			}
		}
	}
}
