using UnityEngine;
using Spine.Unity;
using Spine;

namespace Pankapu
{
	/// <summary>
	/// Abstract class which is able to manage the animation of an actor.
	/// </summary>
	public abstract class ActorAnimator : GameElement
	{
		public const string STATIC = "OK_static";
		public const string RUN = "OK_run";
		public const string BLOCK_START = "OK_block";
		public const string BLOCK_HIT = "OK_block_hit";
		public const string BLOCK_LOOP = "OK_block_02_cycle";

		public const string JUMP_STARTUP = "OK_jump_00_startup";
		public const string JUMP_RISE = "OK_jump_01_rise";
		public const string JUMP_ZENITH = "OK_jump_02_zenith";
		public const string JUMP_FALL = "OK_jump_03_fall";
		public const string JUMP_RECOVER = "OK_jump_04_recover";

		public const string BASE_ATTACK = "OK_attack_";
		public const string SPECIAL_ATTACK = "OK_specialAttack";

		public const string HIT = "OK_hit";
		public const string DEATH = "OK_death";
		public const string RESPAWN = "OK_respawn";


		/// <summary>
		/// The actor the animator is associated to.
		/// </summary>
		public Actor Actor;

		/// <summary>
		/// The skeleton.
		/// </summary>
		protected SkeletonAnimation m_skeleton;


		/// <summary>
		/// Gets the actor the animator is associated to.
		/// </summary>
		/// <value>The actor.</value>
		public MovableActor MovableActor
		{
			get;
			protected set;
		}


		/// <summary>
		/// Event called when an animation has started.
		/// </summary>
		public event Spine.AnimationState.StartEndDelegate AnimationStarted;

		/// <summary>
		/// Event called when an animation has ended.
		/// </summary>
		public event Spine.AnimationState.StartEndDelegate AnimationEnded;

		/// <summary>
		/// Event called when an animation has been completed.
		/// </summary>
		public event Spine.AnimationState.CompleteDelegate AnimationCompleted;

		/// <summary>
		/// Event called when an event has been dispatched.
		/// </summary>
		public event Spine.AnimationState.EventDelegate AnimationEvent;


		/// <summary>
		/// Gets or sets the skeleton.
		/// This method will take in charge the skeleton state links
		/// and also the skeleton activations.
		/// </summary>
		/// <value>The skeleton animation.</value>
		public SkeletonAnimation Skeleton
		{
			get
			{
				return m_skeleton;
			}
			protected set
			{
				if (Skeleton != null)
				{
					Skeleton.gameObject.SetActive(false);

					if (Skeleton.state != null)
					{
						// Handlers are detached before the tracks are cleared so clearing does not
						// raise end events into this animator.
						m_skeleton.StateCreated -= OnSkeletonStateCreated;
						Skeleton.state.Start -= OnAnimationStartEventHandler;
						Skeleton.state.End -= OnAnimationEndEventHandler;
						Skeleton.state.Complete -= OnAnimationCompleteEventHandler;
						Skeleton.state.Event -= OnAnimationEvent;
						Skeleton.state.ClearTracks();
					}
				}

				m_skeleton = value;
				// A fully transparent tint starts with no visible colour until EnableTint sets
				// one.
				m_skeleton.Tint = new Color(0, 0, 0, 0);
				// The state may not exist yet; this handler attaches the animation listeners once
				// it is created.
				m_skeleton.StateCreated += OnSkeletonStateCreated;
				m_skeleton.gameObject.SetActive(true);

				// Attaches at once if the state already exists, so a skeleton swapped in later
				// still raises events.
				AddSkeletonStateEventHandler();
			}
		}


		/// <summary>
		/// Raised when the skeleton state was created.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void OnSkeletonStateCreated(object sender, System.EventArgs args)
		{
			AddSkeletonStateEventHandler();
		}

		/// <summary>
		/// Adds the skeleton state event handler.
		/// </summary>
		private void AddSkeletonStateEventHandler()
		{
			if (Skeleton.state != null)
			{
				Skeleton.state.Start += OnAnimationStartEventHandler;
				Skeleton.state.End += OnAnimationEndEventHandler;
				Skeleton.state.Complete += OnAnimationCompleteEventHandler;
				Skeleton.state.Event += OnAnimationEvent;
			}
		}


		/// <summary>
		/// The blocking animation count.
		/// </summary>
		int m_blockingAnimationCount;

		protected bool m_needAppropriateAnimation;

		/// <summary>
		/// Gets or sets the blocking animation count.
		/// </summary>
		/// <value>The blocking animation count.</value>
		protected int BlockingAnimationCount
		{
			get
			{
				return m_blockingAnimationCount;
			}
			set
			{
				// A counter rather than a flag so overlapping blocking animations (death, hit,
				// attack) nest; only the last release at zero asks for the idle or run animation
				// again.
				m_blockingAnimationCount = value;

				if (m_blockingAnimationCount == 0)
				{
					// Deferred to LateRun so the new animation starts once per frame, after all
					// releases of this frame.
					m_needAppropriateAnimation = true;
				}
			}
		}


		/// <summary>
		/// Gets a value indicating whether this
		/// <see cref="Pankapu.ActorAnimator"/> is currently playing
		/// blocking animation or not.
		/// </summary>
		/// <value><c>true</c> if this instance is playing blocking
		/// animation; otherwise, <c>false</c>.</value>
		public bool IsPlayingBlockingAnimation
		{
			get
			{
				// A count pushed below zero by an unmatched decrement also reads as not blocking.
				return BlockingAnimationCount > 0;
			}
		}


		/// <summary>
		/// Must play the appropriate animation.
		/// This may be the static or the run one.
		/// </summary>
		public void PlayAppropriateAnimation()
		{
			if (!IsPlayingBlockingAnimation)
			{
				PlayAppropriateAnimationImpl();
			}
		}

		/// <summary>
		/// Must play the appropriate animation.
		/// This may be the static or the run one.
		/// </summary>
		protected virtual void PlayAppropriateAnimationImpl()
		{
		}


		/// <summary>
		/// Holds the skeleton time scale across a pause so resuming restores it, including values
		/// other than 1.
		/// </summary>
		protected float TimeScaleBeforePause
		{
			get;
			set;
		}

		/// <summary>
		/// Set only after a first disable, so the first enable leaves the skeleton's own time scale
		/// alone.
		/// </summary>
		protected bool m_timeScaleBeforeDisableSetted;

		protected float m_timeScaleBeforeDisable;

		public TrackEntry CurrentTrackEntry
		{
			get;
			protected set;
		}

		public bool CurrentAnimationIsFinished
		{
			get;
			protected set;
		}

		protected int BaseAttackId
		{
			get;
			set;
		}

		public Color HitTint = Color.white;

		protected bool m_tintEnabled;

		protected bool TintEnabled
		{
			get
			{
				return m_tintEnabled;
			}
			set
			{
				m_tintEnabled = value;
				if (m_tintEnabled)
				{
					// Restarting the timer makes a new hit begin the fade again from full tint.
					TintTimer = 0;
				}
			}
		}

		protected float TintTimer
		{
			get;
			set;
		}

		/// <summary>
		/// The tint colour is used as is, then its alpha is faded to zero over 0.2 seconds in
		/// LateRun.
		/// </summary>
		public void EnableTint(Color tintColor)
		{
			Skeleton.Tint = tintColor;
			TintEnabled = true;
		}

		private float m_blinkTimer;

		private int m_blinkCount;


		//==============//
		// UNITY EVENTS //
		//==============//


		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			MovableActor = Actor as MovableActor;
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			if (Skeleton != null && Skeleton.state != null)
			{
				if (m_timeScaleBeforeDisableSetted)
				{
					Skeleton.state.TimeScale = m_timeScaleBeforeDisable;
				}
			}

			EventDispatcher.Singleton.addEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Display, OnSpawnEndEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Display, OnDespawnStartEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Display, OnDespawnEndEventHandler);

			EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Display, OnLifePointsChangeEventHandler);

			EventDispatcher.Singleton.addEventHandler(EEventType.InvulnerabilityStart, EventDispatcher.EPriority.Display, OnInvulnerabilityStartEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.InvulnerabilityEnd, EventDispatcher.EPriority.Display, OnInvulnerabilityEndEventHandler);

			EventDispatcher.Singleton.addEventHandler(EEventType.PauseStart, EventDispatcher.EPriority.Display, OnPauseStartEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.PauseEnd, EventDispatcher.EPriority.Display, OnPauseEndEventHandler);
		}

		/// <summary>
		/// Raises the disable event.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			if (Skeleton != null && Skeleton.state != null)
			{
				m_timeScaleBeforeDisableSetted = true;
				m_timeScaleBeforeDisable = Skeleton.state.TimeScale;
				Skeleton.state.TimeScale = 0; // We avoid the skeleton to raise events when the object is disabled.
			}

			EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Display, OnSpawnEndEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Display, OnDespawnStartEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Display, OnDespawnEndEventHandler);

			EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Display, OnLifePointsChangeEventHandler);

			EventDispatcher.Singleton.removeEventHandler(EEventType.InvulnerabilityStart, EventDispatcher.EPriority.Display, OnInvulnerabilityStartEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.InvulnerabilityEnd, EventDispatcher.EPriority.Display, OnInvulnerabilityEndEventHandler);

			EventDispatcher.Singleton.removeEventHandler(EEventType.PauseStart, EventDispatcher.EPriority.Display, OnPauseStartEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.PauseEnd, EventDispatcher.EPriority.Display, OnPauseEndEventHandler);
		}

		/// <summary>
		/// Logic Update.
		/// </summary>
		public override void LateRun()
		{
			base.LateRun();

			if (TintEnabled)
			{
				// The percent is read before the timer advances, so the first frame shows the full
				// tint. Example: with 0.05 s elapsed, percent is 0.25 and alpha 0.75.
				float percent = System.Math.Min(TintTimer / 0.2f, 1f);
				TintTimer += Time.deltaTime;

				Color tint = Skeleton.Tint;
				tint.a = Mathf.Max(1 - percent, 0f);
				Skeleton.Tint = tint;

				if (percent >= 1)
				{
					TintEnabled = false;
				}
			}
			else if (m_blinkCount > 0)
			{
				m_blinkTimer += Time.deltaTime;

				// Alternates alpha between 0 and 1 every 0.1 s: 0 to 0.1 s gives 0, 0.1 to 0.2 s
				// gives 1, and so on.
				Skeleton.Skeleton.a = Mathf.Floor(m_blinkTimer / 0.1f) % 2;
			}

			// Cleared after the call; PlayAnimations also clears it when it runs.
			if (m_needAppropriateAnimation)
			{
				PlayAppropriateAnimation();
				m_needAppropriateAnimation = false;
			}
		}


		#region ANIMATIONS METHODS
		/// <summary>
		/// Plays an animation with the given name.
		/// </summary>
		/// <param name="animationName">Animation name.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		/// <param name="startAt">Start at a specific time.</param>
		public Spine.TrackEntry PlayAnimation(string animationName, bool loop = false, float startAt = 0.0f)
		{
			return PlayAnimations(new AnimationInfo(animationName, loop, startAt));
		}

		/// <summary>
		/// Plays the animations, one after the other.
		/// </summary>
		/// <param name="animations">Animations.</param>
		public virtual TrackEntry PlayAnimations(params AnimationInfo[] animations)
		{
			// Expects at least one entry; the first replaces whatever plays on track 0.
			CurrentTrackEntry = Skeleton.state.SetAnimation(0, animations[0].Name, animations[0].Loop);
			CurrentTrackEntry.Time = animations[0].StartAt;

			for (int i = 1; i < animations.Length; i++)
			{
				// Later entries queue on track 0 with zero delay, each after the previous one.
				TrackEntry queuedTrackEntry = Skeleton.state.AddAnimation(0, animations[i].Name, animations[i].Loop, 0);
				queuedTrackEntry.Time = animations[i].StartAt;
			}

			CurrentAnimationIsFinished = false;
			// A request set earlier this frame is cancelled so it does not override this
			// animation.
			m_needAppropriateAnimation = false;

			return CurrentTrackEntry;
		}

		/// <summary>
		/// Plays the attack animation.
		/// </summary>
		/// <param name="combo">Combo.</param>
		protected virtual void PlayBaseAttack(int attackId, int combo)
		{
			// The combo index is zero based and padded to two digits: combo 0 gives "OK_attack_01"
			// and combo 2 gives "OK_attack_03".
			PlayAnimation(BASE_ATTACK + (combo + 1).ToString("00"));

			BaseAttackId = attackId;
		}
		#endregion

		#region EVENTS
		protected void OnAnimationStartEventHandler(Spine.AnimationState state, int trackIndex)
		{
			if (AnimationStarted != null)
			{
				AnimationStarted(state, trackIndex);
			}
		}

		protected virtual void OnAnimationEndEventHandler(Spine.AnimationState state, int trackIndex)
		{
			// Set before the subscribers run so they see the finished state.
			CurrentAnimationIsFinished = true;

			if (AnimationEnded != null)
			{
				AnimationEnded(state, trackIndex);
			}

			// Any track end asks for the idle or run animation, which stays blocked while the
			// blocking count is above zero.
			m_needAppropriateAnimation = true;
		}

		protected virtual void OnAnimationCompleteEventHandler(Spine.AnimationState state, int trackIndex, int loopCount)
		{
			if (AnimationCompleted != null)
			{
				AnimationCompleted(state, trackIndex, loopCount);
			}
		}

		protected virtual void OnAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
			if (AnimationEvent != null)
			{
				AnimationEvent(state, trackIndex, e);
			}
		}


		private void OnPauseStartEventHandler(PankapuEventArgs args)
		{
			// The handler is registered at the Display priority only; other priorities are
			// ignored.
			if (args.Priority != EventDispatcher.EPriority.Display || Skeleton == null)
			{
				return;
			}

			TimeScaleBeforePause = Skeleton.state.TimeScale;
			Skeleton.state.TimeScale = 0;
		}

		private void OnPauseEndEventHandler(PankapuEventArgs args)
		{
			if (args.Priority != EventDispatcher.EPriority.Display || Skeleton == null)
			{
				return;
			}

			Skeleton.state.TimeScale = TimeScaleBeforePause;
		}


		private void OnSpawnEndEventHandler(PankapuEventArgs args)
		{
			SpawnEndEvent spawnEndEvent = args.Event as SpawnEndEvent;

			if (spawnEndEvent.Target == Actor)
			{
				// The request is also kept for LateRun in case blocking stops the direct call.
				m_needAppropriateAnimation = true;

				PlayAppropriateAnimation();
			}
		}

		private void OnDespawnStartEventHandler(PankapuEventArgs args)
		{
			DespawnStartEvent despawnStartEvent = args.Event as DespawnStartEvent;

			if (despawnStartEvent.Target == Actor && despawnStartEvent.DespawnType == EDespawnType.Death)
			{
				// Death blocks other animations until DespawnEnd releases it at Display priority.
				BlockingAnimationCount++;
				PlayDeath();
			}
		}

		private void OnDespawnEndEventHandler(PankapuEventArgs args)
		{
			DespawnEndEvent despawnEndEvent = args.Event as DespawnEndEvent;

			if (despawnEndEvent.Target == Actor)
			{
				if (args.Priority == EventDispatcher.EPriority.Display)
				{
					BlockingAnimationCount--;

					// Deactivating runs OnDisable, which unregisters these handlers and stops the
					// skeleton's time.
					gameObject.SetActive(false);
				}
			}
		}


		private void OnInvulnerabilityStartEventHandler(PankapuEventArgs args)
		{
			InvulnerabilityStartEvent invulnerabilityStartEvent = args.Event as InvulnerabilityStartEvent;

			if (invulnerabilityStartEvent.Target == Actor && invulnerabilityStartEvent.InvulnerabilityType == EInvulnerabilityType.LifePoints &&
				invulnerabilityStartEvent.Reason == EInvulnerabilityReason.WeaponHit)
			{
				// The timer restarts only for the first overlapping invulnerability, so nested
				// hits keep the blink phase.
				if (m_blinkCount == 0)
				{
					m_blinkTimer = 0;
				}

				m_blinkCount++;
			}
		}

		private void OnInvulnerabilityEndEventHandler(PankapuEventArgs args)
		{
			InvulnerabilityEndEvent invulnerabilityEndEvent = args.Event as InvulnerabilityEndEvent;

			if (invulnerabilityEndEvent.Target == Actor && invulnerabilityEndEvent.InvulnerabilityType == EInvulnerabilityType.LifePoints &&
				invulnerabilityEndEvent.Reason == EInvulnerabilityReason.WeaponHit)
			{
				m_blinkCount--;
				// Restores full opacity even while another invulnerability still keeps the count
				// above zero.
				Skeleton.Skeleton.a = 1;
			}
		}


		private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
		{
			LifePointsChangeEvent lifePointsChangeEvent = args.Event as LifePointsChangeEvent;

			if (lifePointsChangeEvent.Target == Actor)
			{
				if (args.Priority != EventDispatcher.EPriority.Display)
				{
					return;
				}

				if (lifePointsChangeEvent.Reason == EFeatureChangeReason.AttackHit ||
					lifePointsChangeEvent.Reason == EFeatureChangeReason.ActorHit ||
					lifePointsChangeEvent.Reason == EFeatureChangeReason.ObstacleHit)
				{
					// Only losses from these hit reasons tint; heals and other reasons are
					// ignored.
					if (lifePointsChangeEvent.Modifier < 0)
					{
						EnableTint(HitTint);
					}
				}
			}
		}
		#endregion


		//========================//
		// PROTECTED INSTRUCTIONS //
		//========================//
		#region


		protected abstract void PlayDeath();


		#endregion


		/// <summary>
		/// One queued animation: its name, whether it loops, and its start time in seconds.
		/// </summary>
		public class AnimationInfo
		{
			public string Name;
			public bool Loop;
			public float StartAt;

			public AnimationInfo(string name, bool loop = false, float startAt = 0.0f)
			{
				Name = name;
				Loop = loop;
				StartAt = startAt;
			}
		}
	}
}
