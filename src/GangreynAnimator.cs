/*
 * Drives the Body skeleton for an actor whose hand weapon casts. While the HandWeapon attack runs,
 * BlockingAnimationCount is raised and "spell+laugh" plays. When the attack ends the count falls,
 * the base class flags a new appropriate animation and LateRun plays "static" again. Death plays
 * nothing here.
 */
using UnityEngine;
using Spine.Unity;

namespace Pankapu
{
	/// <summary>
	/// Gangreyn's animator class.
	/// </summary>
	public class GangreynAnimator : ActorAnimator
	{
		public SkeletonAnimation Body;
		public AbstractWeapon HandWeapon;


		#region UNITY EVENTS
		protected override void Awake()
		{
			base.Awake();

			// Assigning through the Skeleton setter hooks up the Spine state events and activates
			// Body; it runs after base.Awake.
			Skeleton = Body;
		}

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


		#region INTERFACE METHODS
		protected override void PlayAppropriateAnimationImpl()
		{
			// Reached only while no blocking animation runs; "static" is played without looping.
			PlayAnimation("static");
		}
		#endregion



		#region EVENTS
		private void OnAttackStartEventHandler(PankapuEventArgs args)
		{
			AttackStartEvent attackStartEvent = args.Event as AttackStartEvent;

			// Attack events are global, so only those whose weapon is this animator's HandWeapon
			// are counted.
			if (attackStartEvent.Weapon == HandWeapon)
			{
				BlockingAnimationCount++;

				PlayAnimation("spell+laugh");
			}
		}

		private void OnAttackEndEventHandler(PankapuEventArgs args)
		{
			AttackEndEvent attackEndEvent = args.Event as AttackEndEvent;

			if (attackEndEvent.Weapon == HandWeapon)
			{
				// When this brings the count to zero, the setter flags m_needAppropriateAnimation
				// and the next LateRun returns to "static".
				BlockingAnimationCount--;
			}
		}
		#endregion


		#region ABSTRACT METHODS

		protected override void PlayDeath()
		{
		}
		#endregion
	}
}
