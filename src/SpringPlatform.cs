/*
 * A platform that bobs gently around its starting position and, when the GroundChange event names
 * it as the new ground, switches to a damped bounce. Each PhysicLateRun computes one position from
 * whichever mode is active and writes it to Position. The event handler is added in OnEnable and
 * removed in OnDisable under the same priority.
 */
using UnityEngine;

namespace Pankapu{
	public class SpringPlatform : MovingGround {
		
		protected Vector2 m_startPosition ; 
		protected float m_floatingOffset ; 
		protected float m_floatingPhaseSpeed ; 
		protected float m_floatingPhase ; 
		protected float m_floatingCurrentPhase ; 
		
		protected bool m_springEnabled ; 
		protected float m_springTimer ; 
		protected float m_springProgress ; 
		protected bool m_needSpringStartPosition ; 
		protected Vector2 m_springStartPosition ; 
		
		public float FloatingMinOffset = 0.05f ; 
		public float FloatingMaxOffset = 0.1f ; 
		public float FloatingMinPhaseSpeed = 1.0f ; 
		public float FloatingMaxPhaseSpeed = 2.0f ; 
		public float SpringMaxOffset = 1.5f ; 
		public float SpringSpeed = 10.0f ; 
		public float SpringDamping = 5.0f ; 
		public float SpringStopTimer = 1.0f ; 
		
		protected override void Start () 
		{
			base.Start() ;
			
			m_startPosition = transform.position ; 
			// Amplitude and bob speed are picked at random within their ranges, so neighbouring
			// platforms do not move in step.
			m_floatingOffset = Mathf.Lerp( FloatingMinOffset, FloatingMaxOffset, Random.Range (0.0f, 1.0f) ) ;
			m_floatingPhaseSpeed = Mathf.Lerp( FloatingMinPhaseSpeed, FloatingMaxPhaseSpeed, Random.Range (0.0f, 1.0f) ) ;
		}
		
		protected override void OnEnable () 
		{
			base.OnEnable () ;
			EventDispatcher.Singleton.addEventHandler( EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler ) ;
		}
		
		protected override void OnDisable () 
		{
			base.OnDisable () ;
			EventDispatcher.Singleton.removeEventHandler( EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler ) ;
		}
		
		public override void PhysicLateRun ()
		{
			base.PhysicLateRun ();
			
			Vector3 newPos = Vector3.zero ; 
			
			//@ If spring mode is enabled
			if( m_springEnabled )
			{
				if( m_needSpringStartPosition )
				{
					// Re-read on the first spring frame, so the bounce is centred where the
					// platform is when the spring starts to run.
					m_springStartPosition = Position ; 
					m_needSpringStartPosition = false ;
				}
				
				Vector2 pos = m_springStartPosition ; 
				m_springTimer += Time.deltaTime ; 
				
				//@ Compute the progressive curve 
				m_springProgress += Time.deltaTime * SpringSpeed ; 
				
				// The offset is SpringMaxOffset*sin(p)/(1+p*SpringDamping), and sine is positive
				// first, so the platform dips down before swinging back. At p = π/2 (about 0.157 s
				// at speed 10), it sits 1.5/(1+7.85) ≈ 0.17 below the start.
				pos.y -=  SpringMaxOffset * ( Mathf.Sin( m_springProgress ) / ( 1 + m_springProgress * SpringDamping ) ) ; 
				
				//@ Set the new position 
				newPos = pos ; 
				
				//@  If the  time is up stop the spring and disable the spring mode
				if( m_springTimer >= SpringStopTimer && Mathf.Abs( newPos.y - m_springStartPosition.y ) < 0.02f ) {
					m_springEnabled = false ; 
					newPos = m_springStartPosition ; 
				}
			}
			//@ The platform is floating 
			else 
			{
				// Floating is centred on the position captured in Start, not on where the spring
				// finished.
				newPos = m_startPosition + new Vector2( 0, Mathf.Sin( m_floatingCurrentPhase ) * m_floatingOffset ) ; 
				m_floatingCurrentPhase += m_floatingPhaseSpeed * Time.deltaTime ; 
			}
			
			Position = newPos  ; 
		}
		
		private void OnGroundChangeEventHandler( PankapuEventArgs args ) 
		{
			GroundChangeEvent e = args.Event as GroundChangeEvent ; 
			
			//@ The ground enter, we can activate the spring 
			if( e.NewGround == gameObject ) 
			{
				LaunchSpring() ; 
			}
		}
		
		protected void LaunchSpring () 
		{
			// Landing again during a bounce does not restart it.
			if( !m_springEnabled ) {
				
				m_springEnabled = true ; 
				m_needSpringStartPosition = true ; 
				m_springTimer = 0 ; 
				m_springProgress = 0.0f ; 
				m_springStartPosition = Position ; 
			}
		}
	}
}
