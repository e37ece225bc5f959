/*
 * Runs a small step machine for Tyracine. Life point changes heard at Condition priority pick
 * Dizzy, or Bump with weapon-hit invulnerability when the new value equals the feature's MinValue.
 * The end of the "OK_Bump" animation returns to Idle and stops that invulnerability. The
 * CurrentStep setter records whether the step changed, and Run plays the step's animation once per
 * change.
 */
using UnityEngine;


namespace Pankapu
{
	/// <summary>
	/// Tyracine's controller class.
	/// </summary>
	public class TyracineController : ActorController
	{
		private enum EStep
		{
			Undefined,

			Idle,

			Dizzy,

			Bump
		}


		/// <summary>
		/// The reference of the Tyracine's actor.
		/// </summary>
		public TyracineActor Tyracine;
		public TyracineAnimator Animator;


		private bool m_currentStepHasChanged;


		private EStep m_currentStep;

		private EStep CurrentStep
		{
			get
			{
				return m_currentStep;
			}
			set
			{
				// Compared before storing: setting the step it already holds gives false, so Run
				// does not restart that animation.
				m_currentStepHasChanged = (value != m_currentStep);
				m_currentStep = value;
			}
		}

		private WeaponHitInvulnerabilityAction m_invulnerability;



		//==============//
		// UNITY EVENT  //
		//==============//
		#region
		protected override void Awake()
		{
			base.Awake();

			m_invulnerability = new WeaponHitInvulnerabilityAction(Tyracine);

			// The step starts as Undefined, so this counts as a change and the first Run plays
			// "OK_Idle".
			CurrentStep = EStep.Idle;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// The animator's events are subscribed here and removed in OnDisable, so these
			// handlers only see animation events raised while this component is enabled.
			Animator.AnimationEvent += OnAnimationEvent;
			Animator.AnimationEnded += OnAnimationEndedEventHandler;

			EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			Animator.AnimationEvent -= OnAnimationEvent;
			Animator.AnimationEnded -= OnAnimationEndedEventHandler;

			EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, OnLifePointsChangeEventHandler);
		}
		#endregion



		//******************//
		// PUBLIC UPDATE    //
		//******************//
		#region
		public override void Run()
		{
			base.Run();

			if (m_currentStepHasChanged)
			{
				switch (CurrentStep)
				{
					case EStep.Idle:
						// Idle and stun loop until a new step replaces them; "OK_Bump" plays once
						// so that its end can bring the step back to Idle.
						Animator.PlayAnimation("OK_Idle", true);
						break;
					case EStep.Dizzy:
						Animator.PlayAnimation("OK_Static_stun", true);
						break;
					case EStep.Bump:
						Animator.PlayAnimation("OK_Bump");
						break;
				}

				m_currentStepHasChanged = false;
			}
		}
		#endregion


		#region EVENTS
		private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
		{
			LifePointsChangeEvent lifePointsChangeEvent = args.Event as LifePointsChangeEvent;

			// A new value of zero is ignored. A change that lands exactly on MinValue triggers
			// Bump; any other value, up or down, gives Dizzy.
			if (lifePointsChangeEvent.Target == Tyracine && lifePointsChangeEvent.NewValue != 0)
			{
				if (lifePointsChangeEvent.NewValue == Tyracine.LifePointsFeature.MinValue)
				{
					CurrentStep = EStep.Bump;
					// Invulnerability lasts for the whole bump and is stopped in
					// OnAnimationEndedEventHandler.
					m_invulnerability.Start();
				}
				else
				{
					CurrentStep = EStep.Dizzy;
				}
			}
		}

		void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
			if (e.Data.Name == "Bump")
			{
			}
		}

		private void OnAnimationEndedEventHandler(Spine.AnimationState state, int trackIndex)
		{
			// The ended animation's name is read from the track's current entry, which tells the
			// bump apart from the looping idle and stun animations.
			string animation = state.GetCurrent(trackIndex).Animation.Name;

			if (animation == "OK_Bump")
			{
				CurrentStep = EStep.Idle;

				m_invulnerability.Stop();
			}
		}
		#endregion
	}
}
