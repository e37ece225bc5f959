/*
 * Turns the gravity movement behaviour's velocity and the actor's jump and ground state into an
 * animation choice. While the actor is spawning or spawned, LateRun copies these values into three
 * tracked properties and then calls the base LateRun. Each setter raises
 * m_needAppropriateAnimation when its value changes, or the first time it is set.
 * PlayAppropriateAnimationImpl picks a jump-phase, run, static or fall clip from the actor's
 * current state.
 */
using UnityEngine;


namespace Pankapu
{
/** GravityActorAnimator **/
public abstract class GravityActorAnimator : DizzyActorAnimator
{
// -------------------------------------------------
// Reference to the associated behaviour component
// -------------------------------------------------
public GravityActorMovementBehaviour Behaviour;



// -------------------------------------------------
// Movement related
// -------------------------------------------------
private bool m_actorIsMovingSetted = false;
private bool m_actorIsMoving;
public bool ActorIsMoving
{
	get
	{
		return m_actorIsMoving;
	}
	
	set
	{
		// The first assignment always counts as a change, so the initial state requests an
		// animation even when it equals the default false.
		bool movementIsChanging = (value != m_actorIsMoving || !m_actorIsMovingSetted);

		m_actorIsMoving = value;
		m_actorIsMovingSetted = true;

		if (movementIsChanging)
			m_needAppropriateAnimation = true;
	}
}


// -------------------------------------------------
// Jump related
// -------------------------------------------------
public enum EJumpState
{
	Undefined,

	Rise,
	Zenith,
	Fall
}

private bool m_jumpStateSetted = false;
private EJumpState m_jumpState;
public EJumpState JumpState
{
	get
	{
		return m_jumpState;
	}
	
	set
	{
		bool stateIsChanging = (m_jumpState != value || !m_jumpStateSetted);

		m_jumpState = value;
		m_jumpStateSetted = true;

		if (stateIsChanging)
			m_needAppropriateAnimation = true;
	}
}



protected float m_verticalVelocity;
public float VerticalVelocity
{
	get
	{
		return m_verticalVelocity;
	}
	
	set
	{
		// Jump state is re-derived only when the velocity actually changes; with an unchanged
		// velocity the previous JumpState is kept.
		bool velocityIsChanging = m_verticalVelocity != value;

		m_verticalVelocity = value;

		if (velocityIsChanging)
		{
			if (MovableActor.IsJumping)
			{
				// Thresholds of plus and minus 4 split the jump: a velocity of 6 gives Rise, -5
				// gives Fall, and anything from -4 to 4 inclusive gives Zenith.
				if (m_verticalVelocity > 4)
				{
					JumpState = EJumpState.Rise;
				}
				else if (m_verticalVelocity < -4)
				{

					JumpState = EJumpState.Fall;
				}
				else
				{
					JumpState = EJumpState.Zenith;
				}
			}
			else
			{
				JumpState = EJumpState.Undefined;
			}
		}
	}
}


// -------------------------------------------------
// Ground related
// -------------------------------------------------
private bool m_actorIsGroundedSetted = false;
private bool m_actorIsGrounded;
public bool ActorIsGrounded
{
	get
	{
		return m_actorIsGrounded;
	}
	
	set
	{
		bool stateIsChanging = (value != m_actorIsGrounded || !m_actorIsGroundedSetted);

		m_actorIsGrounded = value;
		m_actorIsGroundedSetted = true;

		if (stateIsChanging)
			m_needAppropriateAnimation = true;
	}
}

public override void LateRun()
{
	if (Actor.IsSpawning || Actor.HasSpawned)
	{
		// Moving needs both a movement intent (the behaviour override or IsMoving) and a
		// horizontal speed above 0.01. A velocity of 0.005 therefore counts as standing still even
		// while IsMoving is true.
		ActorIsMoving = (Behaviour.OverrideHorizontalMovement || MovableActor.IsMoving) && Mathf.Abs(Behaviour.Velocity.x) > 0.01f;
		// This setter can change JumpState as a side effect, and that also flags a new animation.
		VerticalVelocity = Behaviour.Velocity.y;
		ActorIsGrounded = MovableActor.IsGrounded;
	}
	base.LateRun();
}

protected override void PlayAppropriateAnimationImpl()
{
	if (MovableActor.IsJumping)
	{
		// The Undefined jump state matches no case, so no clip is requested for it here.
		switch (JumpState)
		{
		case EJumpState.Rise:
			PlayAnimation(JUMP_RISE);
			break;
		case EJumpState.Zenith:
			PlayAnimation(JUMP_ZENITH);
			break;
		case EJumpState.Fall:
			PlayAnimation(JUMP_FALL);
			break;
		}
	}
	else
	{
		if (MovableActor.IsGrounded)
		{
			if (ActorIsMoving)
				PlayAnimation(RUN);
			else
				PlayAnimation(STATIC);
		}
		else
		{
			// Being airborne without a jump, such as after walking off a ledge, uses the fall
			// clip.
			PlayAnimation(JUMP_FALL);
		}
	}
}
}
}
