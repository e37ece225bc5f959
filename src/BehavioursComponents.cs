/*
 * Moves an actor on each Execute call, but only while the actor is spawning or has already
 * spawned; subclasses supply the actual step through ComputeMovement. The flying variant eases its
 * velocity toward SpeedFactor times the actor's Speed on each axis separately. It then advances
 * the actor's position by that velocity scaled by the frame's delta time.
 */
using UnityEngine;


namespace Pankapu
{
/** AbstractActorMovementBehaviour : Base movement computation for an Actor **/
public abstract class AbstractActorMovementBehaviour : MonoBehaviour {

// -------------------------------------------------
// Type of behaviour
// -------------------------------------------------
public enum EType
{
	Gravity,
	StuckOnWall,
	Flying
}

public abstract EType Type { get; }

public MovableActor Actor;


// -------------------------------------------------
// body actions
// -------------------------------------------------
public void Execute()
{
	// Before spawning starts no movement is computed, so any stored velocity stays as it was.
	if (Actor.IsSpawning || Actor.HasSpawned)
	{
		ComputeMovement();
	}
}


protected abstract void ComputeMovement();
}



/** FlyingActorBehaviour: Movement computation for actor affected only by given velocity **/
public class FlyingActorBehaviour : AbstractActorMovementBehaviour
{

// -------------------------------------------------
// Type of movement
// -------------------------------------------------
public override EType Type
{
	get
	{
		return EType.Flying;
	}
}


// -------------------------------------------------
// Movement direction
// -------------------------------------------------
private Vector3 m_velocity;
public Vector3 Velocity
{
	get
	{
		return m_velocity;
	}
}


public Vector2 SpeedFactor { get; set; }
public float HorizontalDamping = 2;
public float VerticalDamping = 2;


// =================================================
// Movement computation
// =================================================
protected override void ComputeMovement()
{
	// Lerp uses t = deltaTime * damping. At 60 fps with damping 2, t is about 0.033, so each frame
	// closes roughly 3% of the gap to the target speed. Mathf.Lerp clamps t to 1, so a very long
	// frame snaps straight to the target.
	m_velocity.x = Mathf.Lerp(m_velocity.x, SpeedFactor.x * Actor.Speed, Time.deltaTime * HorizontalDamping);
	m_velocity.y = Mathf.Lerp(m_velocity.y, SpeedFactor.y * Actor.Speed, Time.deltaTime * VerticalDamping);
	Actor.Position = Actor.Position + m_velocity * Time.deltaTime;
}
}
}
