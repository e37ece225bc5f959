using System;
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// A timed effect: Play() starts its particle systems and runs its clock, and FXEnd is raised once
	/// Duration has elapsed. Subclasses raise their own events on the way through Advance.
	/// </summary>
	public class BaseFX : MonoBehaviour
	{
		public class FXEventArgs : EventArgs
		{
		}

		[Tooltip("Seconds from Play to FXEnd")]
		public float Duration = 1f;

		public event FXEventHandler FXEnd;

		private float m_time = 0;
		private bool m_isPlaying = false;

		public virtual void Play()
		{
			m_time = 0;
			m_isPlaying = true;

			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < particleSystems.Length; i++)
			{
				particleSystems[i].Play();
			}
		}

		void Update()
		{
			if (!m_isPlaying)
				return;

			m_time += Time.deltaTime;

			// Subclass events come before FXEnd in the same frame, so FXEnd is always the last one.
			Advance(m_time);

			if (m_time >= Duration)
			{
				m_isPlaying = false;
				Raise(FXEnd);
			}
		}

		/// <summary>
		/// Called every frame while playing, with the time elapsed since Play.
		/// </summary>
		protected virtual void Advance(float time)
		{
		}

		protected void Raise(FXEventHandler handler)
		{
			if (handler != null)
				handler(this, new FXEventArgs());
		}
	}
}
