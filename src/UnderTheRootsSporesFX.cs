/*
 * Gives two particle layers a parallax against the camera. Each LateRun shifts every live particle
 * by the camera's motion since the last frame, scaled per layer, then moves this object onto the
 * camera's x and y. While enabled, it also pauses and resumes both systems on the game's pause
 * events.
 */
using UnityEngine;

namespace Pankapu
{
	[ExecuteInEditMode]
	public class UnderTheRootsSporesFX : GameElement
	{
		public GameCamera GameCamera;
		
		public ParticleSystem Foreground;
		public Vector2 ForegroundSpeedRatio;
		
		public ParticleSystem Median;
		public Vector2 MedianSpeedRatio;

		private Vector2 m_foregroundPositionMultiplier;
		private Vector2 m_medianPositionMultiplier;
		
		private Vector2 m_previousCameraPosition;
		
		private ParticleSystem.Particle[] m_particles;
		
		protected override void Awake ()
		{
			base.Awake ();
			
			// Shared buffer for both systems, as large as either can hold: SetParticles keeps only
			// the particles it is given, so every live particle must be read.
			m_particles = new ParticleSystem.Particle[Mathf.Max (Foreground.maxParticles, Median.maxParticles)];
			
			// Ratio minus one is the share of camera motion added to the particles. A ratio of 1.5
			// with the camera moving +2 in x shifts them by -1, and a ratio of 1 leaves them in
			// place.
			m_foregroundPositionMultiplier = new Vector2(ForegroundSpeedRatio.x - 1.0f, ForegroundSpeedRatio.y - 1.0f);
			m_medianPositionMultiplier = new Vector2(MedianSpeedRatio.x - 1.0f, MedianSpeedRatio.y - 1.0f);
			
			// Only x and y survive the conversion to Vector2.
			m_previousCameraPosition = Camera.main.transform.position;
		}
		
		protected override void OnEnable ()
		{
			// The pause handlers live only while the object is enabled; OnDisable removes the same
			// pair.
			base.OnEnable ();
			
			// Gameplay callbacks
			EventDispatcher.Singleton.addEventHandler (EEventType.PauseStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler (OnPauseStartEventHandler));
			EventDispatcher.Singleton.addEventHandler (EEventType.PauseEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler (OnPauseEndEventHandler));
		}
		
		protected override void OnDisable ()
		{
			base.OnDisable ();
			
			// Gameplay callbacks
			EventDispatcher.Singleton.removeEventHandler (EEventType.PauseStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler (OnPauseStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler (EEventType.PauseEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler (OnPauseEndEventHandler));
		}

		public override void LateRun ()
		{
			base.LateRun ();
			
			Vector3 foregroundPositionOffset = new Vector3 ((m_previousCameraPosition.x - GameCamera.Position.x) * m_foregroundPositionMultiplier.x,
					(m_previousCameraPosition.y - GameCamera.Position.y) * m_foregroundPositionMultiplier.y);
			Vector3 medianPositionOffset = new Vector3 ((m_previousCameraPosition.x - GameCamera.Position.x) * m_medianPositionMultiplier.x,
					(m_previousCameraPosition.y - GameCamera.Position.y) * m_medianPositionMultiplier.y);
			
			// Applying parallax on foreground
			
			int foregroundCount = Foreground.GetParticles (m_particles);
			for (int i = 0; i < foregroundCount; ++i)
				m_particles [i].position += foregroundPositionOffset;
			
			// Each system must write back before the next GetParticles call, since both share one
			// buffer and the median read overwrites it.
			Foreground.SetParticles (m_particles, foregroundCount);
			
			// Applying parallax on median
			
			int medianCount = Median.GetParticles (m_particles);
			for (int i = 0; i < medianCount; ++i)
				m_particles [i].position += medianPositionOffset;

			Median.SetParticles (m_particles, medianCount);
			
			// Applying camera translation on itself
			
			Position = new Vector3 (GameCamera.Position.x, GameCamera.Position.y, Position.z);
			
			// Read from the main camera's transform; the next frame's offsets subtract
			// GameCamera.Position from it.
			m_previousCameraPosition = Camera.main.transform.position;
		}
		
		private void OnPauseStartEventHandler (PankapuEventArgs args)
		{
			Foreground.Pause ();
			
			Median.Pause ();
		}
		
		private void OnPauseEndEventHandler (PankapuEventArgs args)
		{
			Foreground.Play ();
			
			Median.Play ();
		}
	}
}
