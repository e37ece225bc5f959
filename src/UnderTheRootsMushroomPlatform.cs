/*
 * A mushroom platform that dips briefly when landed on, then rises back, while stretching its stem
 * to follow the cap. After the dip it eases back to its rest height, then sways on a slow sine
 * loop. The return and the sway only run while m_actors is empty. GroundChange events start the
 * dip and spore emission, and emission stops once the last actor leaves.
 */
using UnityEngine;
using Pankapu.Helper ;

namespace Pankapu
{
	public class UnderTheRootsMushroomPlatform : MovingGround {
		
		//@ Idle
		public float IdlePositionOffset = 0.04f ; 
		public float IdleLoopMinDuration = 5f ; 
		public float IdleLoopMaxDuration = 6f ; 
		
		//@ Timer stuff
		public float GoingDownDuration = 0.05f ; 
		public float GoingUpDuration = 0.2f ; 
		public float PositionOffset = -0.08f ; 
		
		public Transform Stem ; 
		public SpriteRenderer StemRenderer ;
		public float StemHeight ; 
		public ParticleSystemController SporesFX ; 

		//@ Private : timer stuff 
		private bool m_timerEnabled = false ;
		private float m_timerProgress ; 
		private float m_timerDuration ; 
		private float m_startPosition ; 
		
		private bool m_goToIdleOriginPosition = false ;
		private float m_goToIdleOriginPositionStart ; 
		private float m_goToIdleOriginPositionOffset ; 
		
		//@ Private : Idle stuff 
		private float m_idlePositionOrigin ; 
		private float m_idleRandomOffset = 0.0f ; 
		private float m_idleLoopDuration ; 
		
		//@ private
		private float m_stemInitialScale ; 
		
		protected override void Awake () 
		{
			base.Awake () ;
			
			// A StemHeight of 0 is replaced by the measured sprite height, which turns a vertical
			// offset into a stem scale factor.
			if( StemHeight == 0.0f )
				StemHeight = StemRenderer.bounds.size.y ; 
			
			m_stemInitialScale = Stem.localScale.y ;
			
			//@ Idle stuff 
			m_idlePositionOrigin = Position.y ; 
			m_idleRandomOffset = Random.Range( 0, 2 * Mathf.PI ) ; 
			m_idleLoopDuration = Random.Range( IdleLoopMinDuration, IdleLoopMaxDuration ) ; 
		}
		
		protected override void OnEnable () 
		{
			base.OnEnable () ;
			EventDispatcher.Singleton.addEventHandler( EEventType.GroundChange, EventDispatcher.EPriority.Display, OnGroundChangeEventHandler ) ;
		}
		
		protected override void OnDisable () 
		{
			base.OnDisable () ;
			EventDispatcher.Singleton.removeEventHandler( EEventType.GroundChange, EventDispatcher.EPriority.Display, OnGroundChangeEventHandler ) ;
		}
		
		public override void PhysicLateRun ()
		{
			base.PhysicLateRun () ;
			
			if( m_timerEnabled) {
				
				m_timerProgress += Time.deltaTime ; 
				
				float val ; 
				// The phase goes from 0 to π/2 over GoingDownDuration, then from π/2 to π over
				// GoingUpDuration, so its sine runs 0→1→0. With the defaults, at t = 0.05 the cap
				// is 0.08 down, and by t = 0.25 it is back.
				if( m_timerProgress < GoingDownDuration )
					val = Mathf.PI * .5f * m_timerProgress / GoingDownDuration ;
				else 
					val = Mathf.PI * .5f + Mathf.PI * 0.5f * (m_timerProgress - GoingDownDuration )/GoingUpDuration ;  
				
				// Clamping at 0 stops the platform from rising above its start when the last frame
				// overshoots π.
				val = Mathf.Max(0, Mathf.Sin( val ) ) ;
				Position = new Vector3( Position.x, m_startPosition + val * PositionOffset, Position.z) ;
				
				// The stem scale is the initial scale times (1 + dy/StemHeight): a stem 1 unit
				// high with dy = -0.08 scales to 0.92 of its initial size.
				Stem.localScale = new Vector3( Stem.localScale.x, m_stemInitialScale * (1+( Position.y - m_idlePositionOrigin )/StemHeight ), Stem.localScale.z ) ;
	
				//@ If time reach the end
				if( m_timerProgress > m_timerDuration )
				{
					m_timerEnabled = false ; 
					m_timerProgress = 0 ;

					m_goToIdleOriginPosition = true ; 
					m_goToIdleOriginPositionStart = Position.y ;
					m_goToIdleOriginPositionOffset = m_idlePositionOrigin - m_goToIdleOriginPositionStart ; 
				}
				
			}
			//@ If nobody uses the platform mushroom we lay it in idle 
			else if( m_actors.Count == 0 ) {
				
				m_timerProgress += Time.deltaTime ; 

				if( m_goToIdleOriginPosition ) 
				{
					// Min caps the value at 1, so the exact comparison below is met once the 0.3 s
					// easing reaches its end.
					float val = Mathf.Min( 1, Math.EaseOutCubic( m_timerProgress, 0, 1, 0.3f, true ) ) ; 
					Position = new Vector3( Position.x,  m_goToIdleOriginPositionStart + m_goToIdleOriginPositionOffset * val, Position.z ) ;
					Stem.localScale = new Vector3( Stem.localScale.x, m_stemInitialScale * (1+( Position.y - m_idlePositionOrigin )/StemHeight ), Stem.localScale.z ) ;

					if( val == 1 ) {
						// Resetting the timer starts the sway at phase m_idleRandomOffset.
						m_timerProgress = 0 ; 
						m_goToIdleOriginPosition = false ; 
					}
				}
				else 
				{
					// One full sine cycle per m_idleLoopDuration: with a 5 s loop, t = 1.25 is a
					// quarter cycle.
					float val = m_idleRandomOffset + m_timerProgress / m_idleLoopDuration * 2 * Mathf.PI ; 
					val = Mathf.Sin( val ) ;
					
					Position = new Vector3( Position.x, m_idlePositionOrigin + val * IdlePositionOffset, Position.z) ;
					
					Stem.localScale = new Vector3( Stem.localScale.x, m_stemInitialScale * (1+( Position.y - m_idlePositionOrigin )/StemHeight ), Stem.localScale.z ) ;
				}
				
			}
			
			
		}
		
		private void OnGroundChangeEventHandler( PankapuEventArgs args ) 
		{
			GroundChangeEvent e = args.Event as GroundChangeEvent ; 
			
			//@ The ground enter, we can activate the spring 
			if( e.NewGround == gameObject && !m_timerEnabled ) 
			{
				SporesFX.Play() ; 
				SporesFX.EnableEmission = true ; 
				
				m_startPosition = Position.y ; 
				m_timerEnabled = true ; 
				m_idleRandomOffset = 0.0f ; 
				m_timerProgress = 0 ; 
				m_timerDuration = GoingDownDuration + GoingUpDuration ; 
			}
			//@ Disable the particle system in idle mode
			else if( e.PreviousGround == gameObject && m_actors.Count == 0) 
			{
				SporesFX.EnableEmission = false ; 
			}
		}
		
	}
}
