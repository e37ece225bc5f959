using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Appearance effect: DisplayPankapu tells when the hero's body shows up, FXEnd when the spawn is over.
	/// </summary>
	public class SpawnFX : BaseFX
	{
		[Tooltip("Seconds from Play to DisplayPankapu")]
		public float DisplayPankapuTime = 0.5f;

		public event FXEventHandler DisplayPankapu;

		private bool m_displayed = false;

		public override void Play()
		{
			m_displayed = false;
			base.Play();
		}

		protected override void Advance(float time)
		{
			if (!m_displayed && time >= DisplayPankapuTime)
			{
				m_displayed = true;
				Raise(DisplayPankapu);
			}
		}
	}
}
