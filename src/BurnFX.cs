/*
 * Plays or stops a particle effect whenever a state change event targets the linked Actor,
 * following its IsBurning flag. The handler is added in Awake and removed in OnDestroy, so the
 * dispatcher drops it once the effect is destroyed.
 */
using UnityEngine;

namespace Pankapu
{
	public class BurnFX : ParticleSystemController
	{
		public Actor Actor;

		protected override void Awake()
		{
			base.Awake();

			EventDispatcher.Singleton.addEventHandler(EEventType.StateChange, EventDispatcher.EPriority.Display, this.OnStateChangeEventHandler);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventDispatcher.Singleton.removeEventHandler(EEventType.StateChange, EventDispatcher.EPriority.Display, this.OnStateChangeEventHandler);
		}

		private void OnStateChangeEventHandler(PankapuEventArgs args)
		{
			StateChangeEvent evt = args.Event as StateChangeEvent;

			if (evt.Target == this.Actor)
			{
				if (Actor.IsBurning)
				{
					this.Play();
				}
				else
				{
					this.Stop();
				}
			}
		}
	}
}
