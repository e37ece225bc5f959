using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Disappearance effect: HidePankapu tells when the hero's body goes away, FXEnd when the despawn is over.
	/// </summary>
	public class DeathFX : BaseFX
	{
		[Tooltip("Seconds from Play to HidePankapu")]
		public float HidePankapuTime = 0.3f;

		public event FXEventHandler HidePankapu;

		private bool m_hidden = false;

		public override void Play()
		{
			m_hidden = false;
			base.Play();
		}

		protected override void Advance(float time)
		{
			if (!m_hidden && time >= HidePankapuTime)
			{
				m_hidden = true;
				Raise(HidePankapu);
			}
		}
	}
}
