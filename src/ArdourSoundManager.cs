/*
 * Plays the player's sound effects: a bow sound for attacks made with Bow, a dodge sound when
 * Player dodges, and footstep sounds on the skeleton animation's footSoundFX events. Enabling
 * subscribes to the dispatcher and to the Spine animation state, and disabling removes the same
 * subscriptions. Footsteps cycle through the clip array for the ground type that SoundFXPlayer
 * reports.
 */
using UnityEngine;

namespace Pankapu
{
	public class ArdourSoundManager : MonoBehaviour
	{
		public Player Player;
		public SkeletonAnimation Skeleton;
		public MeleeWeapon Bow;

		public AudioClip BowArrowSound;
		/// <summary>
		/// Indexed by the attack event's Combo value, so it needs one entry for each combo step the
		/// bow can start.
		/// </summary>
		public float[] BowArrowSoundDelay;

		public AudioClip DodgeSound;

		public AudioClip[] GrassFootSoundFX;
		public AudioClip[] HardGroundFootSoundFX;
		/// <summary>
		/// Position in the footstep cycle, shared by both ground arrays.
		/// </summary>
		private int m_footSoundFXIndex= 0;
		
		private void OnEnable()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, 
			                                          EventDispatcher.EPriority.Condition, 
			                                          onAttackStartEventHandler);	

			EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, 
			                                          EventDispatcher.EPriority.Condition, 
			                                          onDodgeStartEventHandler);	

			// The Spine state can be missing when this runs; in that case the subscription waits
			// for StateCreated.
			if(Skeleton.state != null)
			{
				AddSkeletonEventHandler();
			}
			else
			{
				Skeleton.StateCreated += OnSkeletonStateCreatedEventHandler;
			}
		}	
		
		private void OnDisable()
		{	
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, 
			                                          EventDispatcher.EPriority.Condition, 
			                                          onAttackStartEventHandler);	

			EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, 
			                                             EventDispatcher.EPriority.Condition, 
			                                             onDodgeStartEventHandler);	
			
			// The state may not exist yet: the handler may still be waiting for StateCreated.
			Skeleton.StateCreated -= OnSkeletonStateCreatedEventHandler;
			if(Skeleton.state != null)
			{
				Skeleton.state.Event -= OnSkeletonAnimationEvent;
			}
		}

		private void AddSkeletonEventHandler()
		{		
			Skeleton.state.Event += OnSkeletonAnimationEvent;
		}

		/// <summary>
		/// Unsubscribes itself first, so the animation handler is attached once for each state
		/// creation.
		/// </summary>
		private void OnSkeletonStateCreatedEventHandler(object sender, System.EventArgs e)
		{
			Skeleton.StateCreated -= OnSkeletonStateCreatedEventHandler;
			AddSkeletonEventHandler();
		}

		private void OnSkeletonAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
			if(e.Data.Name == "footSoundFX")
			{
				AudioClip[] footSoundFXArray;
				switch(SoundFXPlayer.Singleton.GroundType)
				{
				case SoundFXPlayer.EGroundType.Hard:
					footSoundFXArray = HardGroundFootSoundFX;
					break;
				default:
					footSoundFXArray = GrassFootSoundFX;
					break;
				}

				// Guards a switch from a longer array to a shorter one: with 4 grass clips and 2
				// hard ground clips, an index of 3 restarts at 0 on hard ground.
				if(m_footSoundFXIndex >= footSoundFXArray.Length)
				{
					m_footSoundFXIndex = 0;
				}

				SoundFXPlayer.Singleton.Play(footSoundFXArray[m_footSoundFXIndex++]);
				
				// Wraps right after the last clip, so a cycle of 3 clips plays 0, 1, 2, 0.
				if(m_footSoundFXIndex == footSoundFXArray.Length)
				{
					m_footSoundFXIndex = 0;
				}
			}
		}
		
		//=============================
		// Events Handling
		//=============================
		private void onAttackStartEventHandler(PankapuEventArgs args)
		{
			AttackStartEvent attackStartEvent = args.Event as AttackStartEvent;

			// Only attacks made with the assigned Bow weapon play the arrow sound; other weapons
			// are ignored here.
			if(attackStartEvent.Weapon == Bow)
			{
				SoundFXPlayer.Singleton.Play(BowArrowSound, BowArrowSoundDelay[attackStartEvent.Combo]);
			}
		}

		private void onDodgeStartEventHandler(PankapuEventArgs args)
		{
			DodgeStartEvent dodgeStartEvent = args.Event as DodgeStartEvent;

			if(dodgeStartEvent.Actor == Player)
			{
				SoundFXPlayer.Singleton.Play(DodgeSound);
			}
		}
	}	
}
