/*
 * Shows the weapon sprite and plays the Animator's "Attack" state when an attack starts with this
 * weapon, then hides the sprite when that attack ends. Both handlers listen at Display priority
 * and stay registered only while the component is enabled. OnAttackAnimationEnded closes the
 * attack through EndAttack(false).
 */
using UnityEngine;

namespace Pankapu
{
	public class GangreynHandWeapon : MeleeWeapon
	{
		public SpriteRenderer Renderer;
		public Animator Animator;



		//==============//
		// UNITY EVENT  //
		//==============//
		#region
		protected override void OnEnable()
		{
			base.OnEnable();

			EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackEnd, EventDispatcher.EPriority.Display, OnAttackEndEventHandler);
		}
		#endregion




		#region EVENTS
		private void OnAttackStartEventHandler(PankapuEventArgs args)
		{
			AttackStartEvent attackStartEvent = args.Event as AttackStartEvent;

			// Every weapon receives the global attack events, so the reference check limits the
			// effect to this one.
			if (attackStartEvent.Weapon == this)
			{
				Renderer.enabled = true;
				Animator.Play("Attack");
			}
		}

		private void OnAttackEndEventHandler(PankapuEventArgs args)
		{
			AttackEndEvent attackEndEvent = args.Event as AttackEndEvent;

			if (attackEndEvent.Weapon == this)
			{
				// Only the renderer is turned off; the Animator state is left as it is.
				Renderer.enabled = false;
			}
		}

		private void OnAttackAnimationEnded()
		{
			EndAttack(false);
		}
		#endregion
	}
}
