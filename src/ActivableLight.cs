/*
 * Scales a light object between an off size and an on size with an ease-out cubic transition. The
 * change is started by sequencer enable and disable calls or by setting LightIsOn directly. Run
 * advances the transition each frame. When Timer is nonzero, Run also counts up and switches the
 * light off once Timer seconds have passed since it was switched on. Awake forces the enabled
 * scale only when Enabled is set; otherwise the scale set on the transform is kept.
 */
using UnityEngine;

namespace Pankapu
{
	[ExecuteInEditMode]
	public class ActivableLight : SequencerItem
	{
		public bool Enabled;
		public float DisabledScale = 1.0f;
		public float DisabledTransitionDuration = 1.0f;
		public float EnabledScale = 4.0f;
		public float EnabledTransitionDuration = 2.0f;

		private bool m_transitionEnabled;
		private float m_transitionTimerProgress;
		private float m_transitionTimerDuration;
		private float m_sourceScale;
		private float m_targetScale;
		private float m_scaleModifier;

		private bool m_timerEnabled;
		private float m_timerProgress;
		private bool m_lightIsOn;
		public float Timer
		{
			get;set;
		}

		protected override void Awake()
		{
			base.Awake();
			this.m_lightIsOn = Enabled;

			if (Enabled)
			{
				m_transform.localScale = new Vector3(EnabledScale, EnabledScale, EnabledScale);
			}
		}

		public override void Run()
		{
			base.Run();

			if (this.m_transitionEnabled)
			{
				this.m_transitionTimerProgress += Time.deltaTime;

				float scale;

				// Snaps to the exact target at the end, so easing rounding leaves no gap and the
				// transition stops.
				if (this.m_transitionTimerProgress >= this.m_transitionTimerDuration)
				{
					scale = this.m_targetScale;
					this.m_transitionEnabled = false;
				}
				else
				{
					scale = Helper.Math.EaseOutCubic(this.m_transitionTimerProgress, this.m_sourceScale, this.m_scaleModifier, this.m_transitionTimerDuration, true);
				}

				this.m_transform.localScale = new Vector3(scale, scale, scale);
			}

			if (this.m_timerEnabled)
			{
				this.m_timerProgress += Time.deltaTime;

				if (this.m_timerProgress >= this.Timer)
				{
					this.LightIsOn = false;
				}
			}
		}

		public override void EnabledFromSequence(float timeElapsed)
		{
			this.LightIsOn = true;

		}

		public override void DisabledFromSequence(float timeElapsed)
		{
			this.LightIsOn = false;
		}

		public bool LightIsOn
		{
			get { return this.m_lightIsOn; }
			set
			{
				// True only when the new value differs from the current state, so setting the same
				// state again starts no new transition.
				bool changeTransform = !value == this.m_lightIsOn;

				this.m_lightIsOn = value;

				if (changeTransform)
				{
					if (value)
					{
						this.StartTransition(this.EnabledScale, this.EnabledTransitionDuration);
					}
					else
					{
						this.StartTransition(this.DisabledScale, this.DisabledTransitionDuration);
						this.m_timerEnabled = false;
					}
				}

				// Runs even when the state did not change, so switching an already-lit light on
				// again restarts the countdown from zero. A Timer of 0 leaves the light on
				// indefinitely.
				if (this.m_lightIsOn && this.Timer != 0)
				{
					this.m_timerEnabled = true;
					this.m_timerProgress = 0;
				}


			}
		}
		private void StartTransition(float targetScale, float duration)
		{
			this.m_transitionEnabled = true;
			this.m_transitionTimerProgress = 0;
			this.m_transitionTimerDuration = duration;
			// Starts from the current x scale rather than the last target, so a transition begun
			// midway continues from where the previous one stopped.
			this.m_sourceScale = this.m_transform.localScale.x;
			this.m_targetScale = targetScale;
			// Total change over the transition; for example, going from scale 1 to 4 gives 3,
			// which the easing spreads over the duration.
			this.m_scaleModifier = this.m_targetScale - this.m_sourceScale;
		}
	}
}
