/*
 * Base for actors that move, jump and take repeated damage from lethal obstacles, coordinated
 * through the shared EventDispatcher. Requests such as StartMovement or StartJump go through
 * action objects, and the resulting events reach the handlers here at several priorities.
 * Validator handlers cancel invalid requests, Modifier adjusts the event, and Indicator commits
 * state such as IsMoving or IsJumping. Condition handlers react to other events, such as attacks,
 * dizziness, death or landing, by ending movement or jumps. Run ticks the lethal-obstacle damage
 * timer, and PhysicRun hands movement to the assigned behaviour.
 */
using UnityEngine;

using System;

namespace Pankapu
{
/** MovableActor **/
public abstract class MovableActor : Actor
{
// ---------------------------------------------------
// Speed                                    	     
// ---------------------------------------------------
// Average lateral velocity, in meter/sec
public float Speed { get; set; }



// ---------------------------------------------------
// Behavior                                    	     
// ---------------------------------------------------
// Determine the way the actor move
public AbstractActorMovementBehaviour Behaviour;



// ---------------------------------------------------
// Platform                                    	     
// ---------------------------------------------------
private bool m_instantBreakPlatform = false;
public bool InstantBreakPlatform
{
	get
	{
		return m_instantBreakPlatform;
	}
	
	set
	{
		// A platform tagged InstantBreakingPlatform breaks only when this flag turns from false to
		// true while the actor stands on it. Setting true again, or landing later with the flag
		// already true, does not break it here.
		bool valueIsChanging = value != m_instantBreakPlatform;

		m_instantBreakPlatform = value;
		
		if (IsGrounded && value && valueIsChanging && Ground.tag == "InstantBreakingPlatform")
		{
			Ground.GetComponent<InstantBreakingPlatform>().Break();
		}
	}
}



// -------------------------------------------------
// Lethal Obstacles
// -------------------------------------------------
protected LethalObstacle m_lethalObstacle;
public bool AffectedByLethalObstacles;
private bool m_lethalObstacleDamagesTimerEnabled = false;
/// <summary>
/// Seconds accumulated since the last damage hit; the fractional remainder carries over between
/// frames.
/// </summary>
private float m_lethalObstacleDamagesTimer;

/// <summary>
/// Damage begins with one immediate hit, and after that CheckLethalObstacleDamages adds one hit per
/// full second. A new obstacle replaces any previous one and restarts the timer at 0.
/// </summary>
public void StartLethalObstacleDamages(LethalObstacle obstacle)
{
	m_lethalObstacle = obstacle;
	m_lethalObstacleDamagesTimerEnabled = true;
	m_lethalObstacleDamagesTimer = 0;
	ApplyLethalObstacleDamages();
}

protected void CheckLethalObstacleDamages()
{
	if (m_lethalObstacleDamagesTimerEnabled)
	{
		m_lethalObstacleDamagesTimer = m_lethalObstacleDamagesTimer + Time.deltaTime;
		// Whole seconds elapsed: with 2.3 s accumulated, numberOfHits is 2 and 0.3 s is kept for
		// the next frame. A long frame therefore still applies every hit owed.
		int numberOfHits = (int) (m_lethalObstacleDamagesTimer / 1f);
		for (int i=0; i < numberOfHits; i++)
		{
			ApplyLethalObstacleDamages();
		}
		m_lethalObstacleDamagesTimer = m_lethalObstacleDamagesTimer - (numberOfHits*1f);
	}
}


protected void ApplyLethalObstacleDamages()
{
	// Apply damages
	FeatureChangeAction action = new FeatureChangeAction(this);
	action.FeatureType = EFeatureType.LifePoints;
	// For CauseDeath obstacles the change is a Divide with a base modifier of 0. Otherwise
	// DamagesPerHit is negated and added, so 5 damage per hit becomes a modifier of -5.
	action.Operation = m_lethalObstacle.CauseDeath ? EOperationType.Divide : EOperationType.Add;
	action.BaseModifier = m_lethalObstacle.CauseDeath ? 0 : -m_lethalObstacle.DamagesPerHit;
	action.Source = m_lethalObstacle;
	action.Reason = EFeatureChangeReason.ObstacleHit;
	action.Start();
}

public void StopLethalObstacleDamages(LethalObstacle obstacle)
{
	// Only the obstacle currently dealing damage can stop it. Leaving an older obstacle after
	// entering a new one does not cancel the new one's damage.
	if (m_lethalObstacle == obstacle)
	{
		m_lethalObstacleDamagesTimerEnabled = false;
		m_lethalObstacle = null;
	}
}


// ---------------------------------------------------
// Jumping
// ---------------------------------------------------
// Determine if the Actor is jumping or not
public bool IsJumping { get; protected set; }
// Determine if the Actor has jumped in the air at least one, prevent him to jump again when appropriate
public int CurrentAirJumpIndex { get; protected set; }
// Maximal number of air jump possible, once jumping
public int MaxAirJump { get; set; }



// ---------------------------------------------------
// Movement
// ---------------------------------------------------
public bool IsMoving { get; protected set; }



// ---------------------------------------------------
// Initialization                                    	     
// ---------------------------------------------------
protected override void Awake()
{
	base.Awake();
	
	// The single MovementAction shared by StartMovement and EndMovement is created here, so those
	// calls depend on Awake having run.
	m_movementAction = new MovementAction(this);
	
	IsJumping = false;
	MaxAirJump = 0;
	
	IsMoving = false;
}


protected override void OnEnable()
{
	base.OnEnable();
	
	// Event handlers
	EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnJumpStartEventHandler));
	// JumpStart is the only event handled at Modifier priority, where the AirJump flag is decided.
	// Each priority a handler registers for calls the same method, which tells the cases apart by
	// switching on args.Priority.
	EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Modifier, new PankapuEventHandler(OnJumpStartEventHandler));
	EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnJumpStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.JumpEnd, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnJumpEndEventHandler));
	EventDispatcher.Singleton.addEventHandler(EEventType.JumpEnd, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnJumpEndEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.MovementStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnMovementStartEventHandler));
	EventDispatcher.Singleton.addEventHandler(EEventType.MovementStart, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnMovementStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.MovementEnd, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnMovementEndEventHandler));
	EventDispatcher.Singleton.addEventHandler(EEventType.MovementEnd, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnMovementEndEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnAttackPreparationStartEventHandler));
	EventDispatcher.Singleton.addEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackPreparationStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnBlockStartEventHandler));
	EventDispatcher.Singleton.addEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnBlockStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnDodgeStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnDizzinessStartEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnLifePointsChangeEventHandler));

	EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnGroundChangeEventHandler));
}

protected override void OnDisable()
{
	// Each removal matches an OnEnable registration by event type and priority. The new
	// PankapuEventHandler wraps the same method, and C# delegates compare equal by target and
	// method.
	base.OnDisable();
	
	// Event handlers
	EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnJumpStartEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Modifier, new PankapuEventHandler(OnJumpStartEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnJumpStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.JumpEnd, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnJumpEndEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.JumpEnd, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnJumpEndEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.MovementStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnMovementStartEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.MovementStart, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnMovementStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.MovementEnd, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnMovementEndEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.MovementEnd, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnMovementEndEventHandler));


	EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnAttackPreparationStartEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.AttackPreparationStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnAttackPreparationStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnBlockStartEventHandler));
	EventDispatcher.Singleton.removeEventHandler(EEventType.BlockStart, EventDispatcher.EPriority.Indicator, new PankapuEventHandler(OnBlockStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler(OnDodgeStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnDizzinessStartEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnLifePointsChangeEventHandler));

	EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnGroundChangeEventHandler));
}



// ==================================================
// Update                                           
// ==================================================
public override void Run()
{
	base.Run();

	// Lethal obstacles damages
	CheckLethalObstacleDamages();
}


public override void PhysicRun()
{
	base.PhysicRun();

	// Apply movement
	Behaviour.Execute();
}



// ==================================================
// Movement Action
// ==================================================
public bool CanMove()
{
	// A fresh action with IsChecking set produces the answer, so the shared m_movementAction is
	// left untouched.
	MovementAction action = new MovementAction(this);
	action.IsChecking = true;

	return action.Start();
}


private MovementAction m_movementAction;
public void StartMovement()
{
	m_movementAction.Start();
}


public void EndMovement()
{
	m_movementAction.Stop();
}



// ==================================================
// Movement Events Handlers                                           
// ==================================================
private void OnMovementStartEventHandler(PankapuEventArgs args)
{
	// Get information
	MovementStartEvent evt = args.Event as MovementStartEvent;

	if (evt.Target == this)
	{
		switch(args.Priority)
		{
			case EventDispatcher.EPriority.Validator:
				// Any one of these conditions cancels the start: already moving, blocking, dizzy,
				// or not in game.
				if (IsMoving)
					evt.IsCancelled = true;

				if (IsBlocking)
					evt.IsCancelled = true;

				if (IsDizzy)
					evt.IsCancelled = true;

				if (!IsInGame)
					evt.IsCancelled = true;

				break;
			case EventDispatcher.EPriority.Indicator:	
				// IsMoving is set at Indicator priority, not during validation.
				IsMoving = true;
				break;
		}
	}
}



private void OnMovementEndEventHandler(PankapuEventArgs args)
{
	// Get information
	MovementEndEvent evt = args.Event as MovementEndEvent;

	if (evt.Target == this)
	{
		switch(args.Priority)
		{
			case EventDispatcher.EPriority.Validator:

				// Ending while not moving is cancelled, so EndMovement called from dizziness,
				// attacks, blocks or death does nothing to an idle actor.
				if (!IsMoving)
					evt.IsCancelled = true;

				break;
			case EventDispatcher.EPriority.Indicator:
				IsMoving = false;
				break;
		}
	}
}



// ==================================================
// Jump Action                                          
// ==================================================
public bool CanJump()
{
	JumpStartAction action = new JumpStartAction(this);
	action.IsChecking = true;
	

	return action.Start();
}


public void StartJump()
{
	JumpStartAction action = new JumpStartAction(this);
	action.Start();
}


public void EndJump()
{
	JumpEndAction action = new JumpEndAction(this);
	action.Start();
}



// ==================================================
// Jump Events Handlers                                           
// ==================================================
private void OnJumpStartEventHandler(PankapuEventArgs args)
{
	// Get information
	JumpStartEvent evt = args.Event as JumpStartEvent;

	if (evt.Target == this)
	{
		switch(args.Priority)
		{
			case EventDispatcher.EPriority.Validator:
				// No air jump && Air jump not possible
				if (IsJumping || (!IsGrounded && m_timeWithoutGround > 0.15f))
				{
					if (CurrentAirJumpIndex >= MaxAirJump)
					{
						evt.IsCancelled = true;
					}
				}

				if (IsBlocking)
				{
					evt.IsCancelled = true;
				}				

				if (IsDizzy)
				{
					evt.IsCancelled = true;
				}

				if (!IsInGame)
					evt.IsCancelled = true;

				break;
			case EventDispatcher.EPriority.Modifier:
				// This is the same test as in the Validator, stored on the event so the Indicator
				// can count it.
				evt.AirJump = IsJumping || (!IsGrounded && m_timeWithoutGround > 0.15f);
				break;
			case EventDispatcher.EPriority.Indicator:
				IsJumping = true;
				Ground = null;
				if (evt.AirJump)
				{
					// Only air jumps raise the index; OnGroundChangeEventHandler resets it to 0 on
					// landing.
					CurrentAirJumpIndex = CurrentAirJumpIndex + 1;
				}
				break;
		}
	}
}



private void OnJumpEndEventHandler(PankapuEventArgs args)
{
	// Get information
	JumpEndEvent evt = args.Event as JumpEndEvent;

	if (evt.Target == this)
	{
		switch(args.Priority)
		{
			case EventDispatcher.EPriority.Validator:

				// JumpEnd is cancelled unless the actor is jumping, so EndJump on death or landing
				// while not jumping leaves state unchanged.
				if (!IsJumping)
					evt.IsCancelled = true;

				break;
			case EventDispatcher.EPriority.Indicator:
				IsJumping = false;
				break;
		}
	}
}



// ==================================================
// Dodge Events Handlers                                           
// ==================================================
private void OnDodgeStartEventHandler(PankapuEventArgs args)
{
	DodgeStartEvent evt = args.Event as DodgeStartEvent;

	if (evt.Actor == this)
	{
		switch(args.Priority)
		{
		case EventDispatcher.EPriority.Validator:

			// A dodge is refused while the actor is in the air.
			if (!IsGrounded)
				evt.IsCancelled = true;

			break;
		}
	}
}


// ==================================================
// Dizzy Events Handlers                                           
// ==================================================
private void OnDizzinessStartEventHandler(PankapuEventArgs args)
{
	DizzinnessStartEvent evt = args.Event as DizzinnessStartEvent;
	
	if (evt.Actor == this)
	{
		switch(args.Priority)
		{
		case EventDispatcher.EPriority.Condition:

			// Dizziness stops walking, and the movement and jump Validators also refuse new
			// requests while IsDizzy.
			EndMovement();

			break;
		}
	}
}



// ==================================================
// Attack Events Handlers                                           
// ==================================================
private void OnAttackStartEventHandler(PankapuEventArgs args)
{
	// Get information
	AttackStartEvent evt = args.Event as AttackStartEvent;
	
	// Attack events are matched by the weapon's owner rather than by a target.
	if (evt.Weapon.Owner == this)
	{
		switch(args.Priority)
		{
		case EventDispatcher.EPriority.Condition:
			
			// Only weapons flagged AttackLockMovement halt the actor when the attack starts,
			// whereas attack preparation always halts it.
			if (evt.Weapon.AttackLockMovement)
			{
				EndMovement();
			}

			break;
		}
	}
}

private void OnAttackPreparationStartEventHandler(PankapuEventArgs args)
{
	// Get information
	AttackPreparationStartEvent evt = args.Event as AttackPreparationStartEvent;
	
	if (evt.Weapon.Owner == this)
	{
		switch(args.Priority)
		{
		case EventDispatcher.EPriority.Validator:

			// Attack preparation is refused while the actor is in the air.
			if (!IsGrounded)
				evt.IsCancelled = true;

			break;
		case EventDispatcher.EPriority.Condition:

			if (evt.Weapon.Owner == this)
			{
				EndMovement();
			}

			break;
		}
	}
}



// ==================================================
// Block Events Handlers                                           
// ==================================================
private void OnBlockStartEventHandler(PankapuEventArgs args)
{
	// Get information
	BlockStartEvent evt = args.Event as BlockStartEvent;

	if (evt.Actor == this)
	{
		switch(args.Priority)
		{
		case EventDispatcher.EPriority.Validator:

			if (!IsGrounded)
				evt.IsCancelled = true;
			
			break;
		case EventDispatcher.EPriority.Indicator:
			// Movement stops once the block is committed, and the movement Validator keeps
			// refusing new movement while IsBlocking.
			EndMovement();
			break;
		}
	}
}

// ==================================================
// Life Points Events Handlers                                           
// ==================================================
private void OnLifePointsChangeEventHandler(PankapuEventArgs args)
{
	// Get information
	LifePointsChangeEvent evt = args.Event as LifePointsChangeEvent;
	
	// The target check sits inside the switch, so every life point change is examined; only this
	// actor's death ends its movement and jump.
	switch(args.Priority)
	{
	case EventDispatcher.EPriority.Condition:
		
		if (evt.Target == this && IsDead)
		{
			EndMovement();
			EndJump();
		}

		break;
	}
}

// ==================================================
// Ground Events Handlers                                           
// ==================================================
private void OnGroundChangeEventHandler(PankapuEventArgs args)
{
	// Get information
	GroundChangeEvent evt = args.Event as GroundChangeEvent;
	
	switch(args.Priority)
	{
	case EventDispatcher.EPriority.Condition:
		
		// Landing during a jump resets the air jump count before ending the jump. This is the only
		// place the count returns to 0.
		if (evt.Actor == this && IsGrounded && IsJumping)
		{
			CurrentAirJumpIndex = 0;
			EndJump();
		}
		
		break;
	}
}
}
}
