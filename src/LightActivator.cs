/*
 * Switches a linked ActivableLight on, with its countdown set to Timer, when the player's collider
 * enters this trigger. It also replays the activation particles from the start and plays the
 * enabled animation. Further triggers are ignored for half a second after each activation.
 */
using UnityEngine;

namespace Pankapu
{
	public class LightActivator : GameElement
	{
		public Animator Animator;
		public ActivableLight Light;
		public ParticleSystem ActivatedFX;
		public float Timer = 10f;

		private bool m_betweenTriggerTimerEnabled;
		private float m_betweenTriggerTimer;

		public override void Run()
		{
			base.Run();

			if (m_betweenTriggerTimerEnabled)
			{
				m_betweenTriggerTimer += Time.deltaTime;

				if (m_betweenTriggerTimer > 0.5f)
				{
					m_betweenTriggerTimerEnabled = false;
				}
			}
		}
		private void OnTriggerEnter2D(Collider2D other)
		{
			ActorCollider col = other.GetComponent<ActorCollider>();

			if (col && col.Actor == GameManager.Singleton.Player &&
				m_betweenTriggerTimerEnabled == false)
			{
				ActivateLight();
			}
		}

		private void ActivateLight()
		{
			this.Light.Timer = this.Timer;
			this.Light.LightIsOn = true;
			// Clear and Stop before Play restart the effect from the beginning even if it is still
			// playing.
			ActivatedFX.Clear();
			ActivatedFX.Stop();
			ActivatedFX.Play();
			this.m_betweenTriggerTimerEnabled = true;
			this.m_betweenTriggerTimer = 0f;
			Animator.Play("LightActivatorEnabled");

		}

	}
}
