/*
 * Fades a full-screen UI Image's alpha toward 0 when a level starts and toward 1 when it ends,
 * then starts a LevelChangeAction once the fade to 1 finishes. Level events arrive through
 * EventDispatcher handlers that AwakeImpl registers and OnDestroy removes. FadeIn and FadeOut only
 * set the start value, target and timer; Update moves the alpha each frame. Both fades last 0.5
 * seconds and begin from the current alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class CameraFade : UnitySingleton<CameraFade>
	{
		private bool                m_isFadingIn;
		private bool                m_isFadingOut;
		private float               m_fadeTimer;
		private float               m_fadeTimerDuration;
		private float               m_fadeBegin;
		private float               m_fadeTarget;
		private Image               m_image;
		
		public bool IsFading
		{
			get { return m_isFadingIn || m_isFadingOut; }
			// Setting either value writes both flags, so IsFading = false stops whichever fade is
			// running.
			set { m_isFadingIn = value; m_isFadingOut = value; }
		}

		public float FadeValue
		{
			get { return m_image.color.a; }
			set { Color color = m_image.color; color.a = value; m_image.color = color; }
		}

		public override void AwakeImpl()
		{
			m_image = GetComponent<Image>();

			EventDispatcher.Singleton.addEventHandler( EEventType.LevelStart, EventDispatcher.EPriority.Display, OnLevelStartEventHandler );
			EventDispatcher.Singleton.addEventHandler( EEventType.LevelEnd, EventDispatcher.EPriority.Display, OnLevelEndEventHandler );
		}
		
		void OnDestroy()
		{
			EventDispatcher.Singleton.removeEventHandler( EEventType.LevelStart, EventDispatcher.EPriority.Display, OnLevelStartEventHandler );
			EventDispatcher.Singleton.removeEventHandler( EEventType.LevelEnd, EventDispatcher.EPriority.Display, OnLevelEndEventHandler );
		}

		void Update ()
		{
			if( IsFading )
			{
				m_fadeTimer += Time.deltaTime;
				
				// The ratio is linear and clamped at 1. For example, 0.2 s into a 0.5 s fade gives
				// 0.4, so a fade-out that starts at alpha 0 has reached 0.4.
				float fadeRatio = Mathf.Min( 1.0f, m_fadeTimer / m_fadeTimerDuration );

				FadeValue = m_fadeBegin + ( m_fadeTarget - m_fadeBegin ) * fadeRatio;
				
				if( FadeValue == m_fadeTarget )
				{
					// Only a finished fade-out triggers the level change; a finished fade-in just
					// stops.
					if( m_isFadingOut )
						FadeOutComplete();
					
					IsFading = false;
				}
			}
		}
		
		public void FadeIn()
		{
			// Starts from the current alpha, so interrupting a fade-out reverses smoothly instead
			// of jumping, and the interrupted fade-out no longer ends in a level change.
			m_fadeBegin = FadeValue;
			m_fadeTarget = 0.0f;
			m_fadeTimer = 0.0f;
			m_fadeTimerDuration = 0.5f;
			m_isFadingIn = true;
			m_isFadingOut = false;
		}

		public void FadeOut()
		{
			m_fadeBegin = FadeValue;
			m_fadeTarget = 1.0f;
			m_fadeTimer = 0.0f;
			m_fadeTimerDuration = 0.5f;
			m_isFadingOut = true;
		}

		void FadeOutComplete()
		{
			LevelChangeAction levelChangeAction = new LevelChangeAction();
			levelChangeAction.Start();
		}

		void OnLevelStartEventHandler( PankapuEventArgs args )
		{
			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Display:
					FadeIn();
					break;
			}
		}
		
		void OnLevelEndEventHandler( PankapuEventArgs args )
		{
			switch( args.Priority )
			{
				case EventDispatcher.EPriority.Display:
					FadeOut();
					break;
			}
		}
	}
}
