/*
 * Drives an enemy actor each frame. When the player's hitbox overlaps its claw rectangle while it
 * is grounded, it stops and attacks at random intervals of 2.4 to 2.9 seconds. Otherwise it
 * patrols in its facing direction and turns at walls and ledges, but waits at an edge while it
 * sees the player. Sight requires facing the player, a distance within VisionLength, an angle
 * under 60 degrees from horizontal, and no ObstacleLayer collider on the line from the eye. Being
 * hit by a weapon turns it toward the player on its next patrol frame; nothing runs while it is
 * dead, dizzy or attacking.
 */
using System;

using UnityEngine;


namespace Pankapu
{
public class ZoldateController : ActorController
{

// -------------------------------------------------
// Zoldate
// -------------------------------------------------
public Zoldate Actor;

// -------------------------------------------------
// Movement
// -------------------------------------------------
public GravityActorMovementBehaviour Behaviour;


// -------------------------------------------------
// Vision
// -------------------------------------------------
public Transform Eye;
public LayerMask ObstacleLayer;
public float VisionLength = 12f;

// -------------------------------------------------
// Claw Attack
// -------------------------------------------------
public Rect ClawRange;
/// <summary>
/// Seconds since the last attack. It keeps counting every frame, even while patrolling, so the wait
/// may already be over when the player comes into range.
/// </summary>
private float m_attackTimer;
/// <summary>
/// Wait before the next attack. It starts at 0, so the first time the claw range overlaps the
/// player the Zoldate attacks at once.
/// </summary>
private float m_attackTimerTick;

// -------------------------------------------------
// Misc
// -------------------------------------------------
private bool m_isSeeingTarget;
/// <summary>
/// Set by a weapon hit and consumed on the next patrol frame.
/// </summary>
private bool m_turnToTarget;



// ==================================================
// Initialization
// ==================================================
protected override void OnEnable()
{
	base.OnEnable();
	
	// Events
	EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, new PankapuEventHandler(OnWeaponHitEventHandler));
}

protected override void OnDisable()
{
	base.OnDisable();

	// Events
	EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, new PankapuEventHandler(OnWeaponHitEventHandler));
}



// ==================================================
// Update
// ==================================================
public override void Run()
{
	base.Run();

	m_attackTimer = m_attackTimer + Time.deltaTime;

	float finalSpeedFactor = 0;      // The final direction to go
	
	if (!Actor.IsDead && !Actor.IsDizzy)
	{
		
		// Should the Zoldate attack
		Rect thisClawRange = Helper.Math.ConvertFromLocalToWorldSpace(m_transform, ClawRange);
		Bounds playerBounds = GameManager.Singleton.Player.BoxCollider.bounds;
		// Rect takes the lower-left corner, so the center minus half the size is used. A box
		// centered at (3, 1) with size (1, 2) becomes x 2.5, y 0, width 1, height 2.
		Rect hitbox = new Rect(playerBounds.center.x - playerBounds.size.x/2, playerBounds.center.y - playerBounds.size.y/2, playerBounds.size.x, playerBounds.size.y);
		bool claw = thisClawRange.Overlaps(hitbox);
		
		if (!Actor.Weapon.IsAttacking)
		{

			// While airborne the claw overlap is ignored and the Zoldate keeps patrolling.
			if (claw && Actor.IsGrounded)
			{
				Actor.EndMovement();

				// Generate another attack tick
				if (m_attackTimer > m_attackTimerTick)
				{
					
					// Reset timer
					m_attackTimer = 0;
					m_attackTimerTick = UnityEngine.Random.Range(2.4f, 2.9f);
					
					// Attack !
					Actor.Weapon.Use();
				}
			}

			else
			{
			
				
				// -------------------------------------
				// Vision
				// -------------------------------------
				bool wasSeeingTarget = m_isSeeingTarget;
				
				
				// He need to look in the right direction to see, right ?
				if (m_turnToTarget)
				{
					// Facing is settled before the sight test, so after a hit from behind the
					// player can be seen in the same frame.
					LookingToTheRight = GameManager.Singleton.Player.Position.x > Position.x;
					m_turnToTarget = false;
				}

				// Is seeing target
				m_isSeeingTarget = GameManager.Singleton.Player.Position.x < Position.x && !LookingToTheRight || GameManager.Singleton.Player.Position.x > Position.x && LookingToTheRight;

				// Turn on himself immediately if he lost track of target
				if (!m_isSeeingTarget && wasSeeingTarget)
				{
					// Losing sight after having seen the player flips facing once and retests, so
					// a player who jumps over the Zoldate stays tracked.
					LookingToTheRight = !LookingToTheRight;
					m_isSeeingTarget = GameManager.Singleton.Player.Position.x < Position.x && !LookingToTheRight || GameManager.Singleton.Player.Position.x > Position.x && LookingToTheRight;
				}
				

				if (m_isSeeingTarget)
				{
				
					// Is target in vision field
					Vector3 vectorToTarget = playerBounds.center - Eye.position;
					
					
					// Is target within range
					m_isSeeingTarget = vectorToTarget.magnitude <= VisionLength;
				
				
					if (m_isSeeingTarget)
					{
					
						// Is target within viewing angle
						m_isSeeingTarget = Vector3.Angle(vectorToTarget, vectorToTarget.x > 0 ? Vector3.right : Vector3.left) < 60;



						if (m_isSeeingTarget)
						{

							// Is target behind obstacle
							m_isSeeingTarget = !Physics2D.Linecast(Eye.position, playerBounds.center, ObstacleLayer);

						}
					}
				}


				
				
				
				// -------------------------------------
				// Automatic movement
				// -------------------------------------
				// Are we in movement
				
				finalSpeedFactor = LookingToTheRight ? 1 : -1;
				
				
				// If about to hit an obstacle or fall off the platform...
				if ( (finalSpeedFactor < 0 && (Behaviour.CollisionAtLeft || (Actor.IsGrounded && Behaviour.WillFallAtLeft))) || (finalSpeedFactor > 0 && (Behaviour.CollisionAtRight || (Actor.IsGrounded && Behaviour.WillFallAtRight))) )
				{
					
					// At a wall, or at a ledge while grounded, a Zoldate that sees the player
					// waits at the edge. Otherwise its speed factor is reversed.
					if (m_isSeeingTarget)
					{

						// Stop at the edge
						finalSpeedFactor = 0;
					}
					else
					{

						// Go back to platform
						finalSpeedFactor *= -1;
					}
				}
				
				
				// Start-Stop Zoldate
				if (finalSpeedFactor != 0)
				{
					// StartMovement can be refused, for example while blocking, so IsMoving is
					// checked again; a refused start leaves SpeedFactor at 0.
					if (!Actor.IsMoving)
						Actor.StartMovement();
					
					if (Actor.IsMoving)
						Behaviour.SpeedFactor = finalSpeedFactor;
					else
						Behaviour.SpeedFactor = 0;
				}
				else
				{
					Actor.EndMovement();
				}	
			}

		}
	}
}


// ==================================================
// Events Handlers
// ==================================================
private void OnWeaponHitEventHandler(PankapuEventArgs args)
{
	
	
	WeaponHitEvent evt = args.Event as WeaponHitEvent;
	

	// Only hits on this Zoldate schedule a turn toward the player.
	if (evt.Target == Actor)
	{
		m_turnToTarget = true;
	}
}
}

}
