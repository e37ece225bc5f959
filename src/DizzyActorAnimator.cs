/*
 * Turns dizziness events for its own actor into a blocking hit reaction. On start it raises
 * BlockingAnimationCount, plays HIT, keeps the event's action and may turn the actor toward the
 * source of the hit. On end it lowers the count. When the HIT animation's end event fires, the
 * kept action is passed to Actor.EndDizziness.
 */
using UnityEngine;

namespace Pankapu
{
	public abstract class DizzyActorAnimator : ActorAnimator
	{
		private AbstractAction m_dizzinessAction;

		protected override void OnEnable()
		{
			base.OnEnable();

			EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Display, OnDizzinessStartEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessEnd, EventDispatcher.EPriority.Display, OnDizzinessEndEventHandler);
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Display, OnDizzinessStartEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessEnd, EventDispatcher.EPriority.Display, OnDizzinessEndEventHandler);
		}

		private void OnDizzinessStartEventHandler(PankapuEventArgs args)
		{
			DizzinnessStartEvent dizzinnessStartEvent = args.Event as DizzinnessStartEvent;

			if (dizzinnessStartEvent.Actor == Actor)
			{
				// Events delivered at any priority other than Display are ignored, as in the base
				// class life point handler.
				if (args.Priority != EventDispatcher.EPriority.Display)
				{
					return;
				}

				// The raised count stops PlayAppropriateAnimation from replacing HIT until
				// OnDizzinessEndEventHandler lowers it again, so each start needs a matching end
				// or the count stays above zero.
				BlockingAnimationCount++;
				PlayAnimation(ActorAnimator.HIT);

				m_dizzinessAction = dizzinnessStartEvent.Action;

				switch (dizzinnessStartEvent.Reason)
				{
					case EDizzinessReason.AttackHit:
					case EDizzinessReason.ActorHit:
						// Facing is read from the transform: the z rotation gives the axis and the
						// sign of lossyScale.x gives its direction. Example: no rotation and a
						// scale.x of -1 give facingAxis (-1, 0); a source to the right gives a
						// positive x offset, the signs differ, and LookingToTheRight is toggled so
						// the actor faces it.
						float rotationAngle = m_transform.eulerAngles.z * Mathf.Deg2Rad;
						Vector2 facingAxis = new Vector2(Mathf.Cos(rotationAngle) * m_transform.lossyScale.x, Mathf.Sin(rotationAngle) * m_transform.lossyScale.x);

						if (Mathf.Abs(facingAxis.x) > Mathf.Abs(facingAxis.y))
						{
							if (Mathf.Sign(dizzinnessStartEvent.Source.Position.x - Position.x) !=
								Mathf.Sign(facingAxis.x))
							{
								LookingToTheRight = !LookingToTheRight;
							}
						}
						else if (Mathf.Sign(dizzinnessStartEvent.Source.Position.y - Position.y) !=
							Mathf.Sign(facingAxis.y))
						{
							// When the axis is mostly vertical, as with a rotation near 90
							// degrees, the y offset to the source is compared instead.
							LookingToTheRight = !LookingToTheRight;
						}
						break;
				}
			}
		}

		private void OnDizzinessEndEventHandler(PankapuEventArgs args)
		{
			DizzinnessEndEvent dizzinnessEndEvent = args.Event as DizzinnessEndEvent;

			if (dizzinnessEndEvent.Actor == Actor)
			{
				if (args.Priority != EventDispatcher.EPriority.Display)
				{
					return;
				}

				BlockingAnimationCount--;
			}
		}

		protected override void OnAnimationEndEventHandler(Spine.AnimationState state, int trackIndex)
		{
			base.OnAnimationEndEventHandler(state, trackIndex);

			// Only the end of HIT ends the dizziness; other animations ending on this track leave
			// it running.
			if (state.GetCurrent(trackIndex).animation.name == ActorAnimator.HIT)
			{
				Actor.EndDizziness(m_dizzinessAction);
			}
		}
	}
}
