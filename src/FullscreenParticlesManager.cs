/*
 * Wraps particles around a rectangle that follows the main camera's view, enlarged by Margin. A
 * finite particle system then appears to fill the screen endlessly. LateRun reads up to
 * MaxParticles particles and moves any that left the rectangle to the opposite side on each
 * enabled axis. It then writes them back.
 */
using UnityEngine;

namespace Pankapu
{
	public class FullscreenParticlesManager : GameElement
	{
		public ParticleSystem ParticleSystem;
		public int MaxParticles;
		public Vector2 Margin;
		public bool Horizontal = true;
		public bool Vertical = true;
		public bool DebugParticleCount;
		private float m_marginMid;

		private ParticleSystem.Particle[] m_particles;

		protected override void Awake()
		{
			base.Awake();
			// The buffer size caps how many particles GetParticles returns each frame.
			this.m_particles = new ParticleSystem.Particle[MaxParticles];
		}

		// Update is called once per frame
		public override void LateRun()
		{
			int particleCount = this.ParticleSystem.GetParticles(this.m_particles);


			float height = Camera.main.orthographicSize * 2.0f;

			float width = height * Camera.main.aspect;

			Rect rect = new Rect(Camera.main.transform.position.x - (Margin.x + width / 2f), Camera.main.transform.position.y - (Margin.y + height / 2f), width + Margin.x * 2, height + Margin.y * 2);

			Vector2 min = rect.min;
			for (int i = 0; i < particleCount; ++i)
			{
				var particle = m_particles[i];

				Vector3 pos = particle.position;

				Vector2 fromMin = new Vector2(pos.x - min.x, pos.y - min.y);

				if (Horizontal)
				{
					if (fromMin.x < 0)
					{
						// For a particle left of the rectangle, fromMin.x is negative. For
						// example, with width 20, a fromMin.x of -3 places it at min.x + 17.
						pos.x = min.x + (1 + (fromMin.x / rect.width)) * rect.width;
					}
					else if (fromMin.x > rect.width)
					{
						// Modulo wraps past the far edge; for example, with width 20, a fromMin.x
						// of 23 places it at min.x + 3.
						pos.x = min.x + (fromMin.x % rect.width);
					}
				}
				if (Vertical)
				{
					if (fromMin.y < 0)
					{
						pos.y = min.y + (1 + (fromMin.y / rect.height)) * rect.height;
					}
					else if (fromMin.y > rect.height)
					{
						pos.y = min.y + (fromMin.y % rect.height);
					}
				}

				m_particles[i].position = pos;
			}

			ParticleSystem.SetParticles(m_particles, particleCount);


		}
	}
}
