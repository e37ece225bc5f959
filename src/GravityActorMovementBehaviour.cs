using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Moves the actor sideways at SpeedFactor times Actor.Speed, stopped at walls, and pulls it
	/// down by gravity. Each step it looks for the ground right under its box and sets
	/// Actor.GroundCollider and Actor.Ground (null while airborne); it gives the jump impulse on
	/// JumpStart.
	/// </summary>
	public class GravityActorMovementBehaviour : AbstractActorMovementBehaviour
	{
		//=============================
		// Inspector
		//=============================

		/// <summary>
		/// Downward acceleration, in units per second squared.
		/// </summary>
		public float Gravity = 40.0f;

		/// <summary>
		/// Fastest fall, in units per second.
		/// </summary>
		public float MaxFallSpeed = 20.0f;

		/// <summary>
		/// Height of a jump held to its top, in units.
		/// </summary>
		public float JumpHeight = 3.0f;

		/// <summary>
		/// Gravity is multiplied by this while rising with HoldJump false, so releasing the jump
		/// early cuts the rise; e.g. 3 gives a third of JumpHeight to a jump released at once.
		/// </summary>
		public float ReleasedJumpGravityFactor = 3.0f;

		/// <summary>
		/// Layers of the solid colliders: the ground under the actor and the walls beside it. The
		/// actor's own layer must not be in it.
		/// </summary>
		public LayerMask GroundMask;

		//=============================
		// Properties
		//=============================

		public override AbstractActorMovementBehaviour.EType Type { get { return AbstractActorMovementBehaviour.EType.Gravity; } }

		private float m_speedFactor;
		/// <summary>
		/// Fraction of Actor.Speed, negative to the left, clamped to -1..1 (so the ±Actor.Speed
		/// given by RockGelathController moves at Actor.Speed). Any end of movement sets it to 0.
		/// </summary>
		public float SpeedFactor { get { return m_speedFactor; } set { m_speedFactor = Mathf.Max(-1.0f, Mathf.Min(value, 1.0f)); } }

		/// <summary>
		/// The jump button is held; see ReleasedJumpGravityFactor.
		/// </summary>
		public bool HoldJump { get; set; }

		private Vector3 m_velocity;
		/// <summary>
		/// Units per second of the last step; x is 0 against a wall and y is 0 on the ground.
		/// </summary>
		public Vector3 Velocity { get { return m_velocity; } }

		/// <summary>
		/// A solid collider touches the box on that side.
		/// </summary>
		public bool CollisionAtLeft { get; protected set; }
		public bool CollisionAtRight { get; protected set; }

		/// <summary>
		/// No ground within LedgeDepth under the point just past that bottom corner.
		/// </summary>
		public bool WillFallAtLeft { get; protected set; }
		public bool WillFallAtRight { get; protected set; }

		/// <summary>
		/// World y of the first ground under the middle of the box, for the shadow.
		/// </summary>
		public bool GroundProjectionFound { get; protected set; }
		public float GroundProjection { get; protected set; }

		public bool OverrideHorizontalMovement { get { return m_overrideTimer > 0.0f; } }

		//=============================
		// Fields
		//=============================

		/// <summary>
		/// Margin of the probes: the wall rays pass this far above the feet, and the box counts as
		/// touching a wall within it.
		/// </summary>
		private const float Skin = 0.02f;

		/// <summary>
		/// A drop deeper than this past a corner is a ledge.
		/// </summary>
		private const float LedgeDepth = 0.5f;

		private float m_overrideSpeed;
		private float m_overrideDuration;
		private float m_overrideTimer;
		private bool m_overrideDecelerate;
		private bool m_overrideGravity;

		//=============================
		// Engine Methods
		//=============================

		private void OnEnable()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Indicator, OnJumpStartEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.MovementEnd, EventDispatcher.EPriority.Condition, OnMovementEndEventHandler);
			EventDispatcher.Singleton.addEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Indicator, OnDizzinessStartEventHandler);
		}

		private void OnDisable()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, EventDispatcher.EPriority.Indicator, OnJumpStartEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.MovementEnd, EventDispatcher.EPriority.Condition, OnMovementEndEventHandler);
			EventDispatcher.Singleton.removeEventHandler(EEventType.DizzinessStart, EventDispatcher.EPriority.Indicator, OnDizzinessStartEventHandler);
		}

		//=============================
		// Methods
		//=============================

		protected override void ComputeMovement()
		{
			float deltaTime = Time.deltaTime;
			bool overriding = OverrideHorizontalMovement;

			if (overriding)
			{
				// A decelerating override fades linearly to 0 over its duration.
				m_velocity.x = m_overrideDecelerate ? m_overrideSpeed * m_overrideTimer / m_overrideDuration : m_overrideSpeed;
				m_overrideTimer -= deltaTime;
			}
			else
			{
				m_velocity.x = SpeedFactor * Actor.Speed;

				// The actor faces where it moves; a push-back or a dodge (overrides) does not turn
				// it, and the actor refuses to turn while dizzy.
				if (SpeedFactor != 0.0f && (SpeedFactor > 0.0f) != Actor.LookingToTheRight)
					Actor.SetOrientation(SpeedFactor > 0.0f);
			}

			float previousVerticalSpeed = m_velocity.y;
			if (overriding && !m_overrideGravity)
			{
				m_velocity.y = 0.0f;
			}
			else
			{
				float gravity = (m_velocity.y > 0.0f && !HoldJump) ? Gravity * ReleasedJumpGravityFactor : Gravity;
				m_velocity.y = Mathf.Max(m_velocity.y - gravity * deltaTime, -MaxFallSpeed);
			}

			// The vertical move uses the mean speed over the step, so a held jump peaks at
			// JumpHeight whatever the frame rate. Sideways first, stopped at walls.
			Vector3 move = new Vector3(m_velocity.x, (previousVerticalSpeed + m_velocity.y) / 2.0f, 0.0f) * deltaTime;
			CheckCollisions(ref move);
			m_velocity.x = move.x / deltaTime;
			Actor.Position += new Vector3(move.x, 0.0f, 0.0f);

			// Then down: when not rising, the highest ground hit by rays at both bottom corners and
			// the middle within this step's fall lands the actor. The rays start at mid-height, so
			// a ground the feet went a little into is stepped onto.
			Bounds bounds = Actor.BoxCollider.bounds;
			RaycastHit2D ground = new RaycastHit2D();
			if (m_velocity.y <= 0.0f)
			{
				for (int i = 0; i < 3; i++)
				{
					RaycastHit2D hit = CastDown(Mathf.Lerp(bounds.min.x + Skin, bounds.max.x - Skin, i / 2.0f), bounds, Skin - move.y);
					if (hit && (!ground || hit.point.y > ground.point.y))
						ground = hit;
				}

				if (ground)
				{
					move.y = ground.point.y - bounds.min.y;
					m_velocity.y = 0.0f;
				}
			}
			Actor.Position += new Vector3(0.0f, move.y, 0.0f);

			// The collider first, so GroundChange listeners find it; the Ground setter raises
			// GroundChange only when the object changes.
			Actor.GroundCollider = ground.collider;
			Actor.Ground = ground ? ground.collider.gameObject : null;

			// Probes from the box where it now is.
			bounds = Actor.BoxCollider.bounds;
			CollisionAtLeft = WallDistance(bounds, -1.0f, Skin) < Skin;
			CollisionAtRight = WallDistance(bounds, 1.0f, Skin) < Skin;
			WillFallAtLeft = !CastDown(bounds.min.x - Skin, bounds, LedgeDepth);
			WillFallAtRight = !CastDown(bounds.max.x + Skin, bounds, LedgeDepth);

			RaycastHit2D projection = CastDown(bounds.center.x, bounds, float.PositiveInfinity);
			GroundProjectionFound = projection;
			GroundProjection = projection.point.y;
		}

		/// <summary>
		/// Gives the actor the upward speed that gravity brings to 0 after height units (v² = 2gh),
		/// as a forced jump; the actor leaves its ground on the next step.
		/// </summary>
		public void ApplyJump(float height)
		{
			Jump(height, false, EJumpReason.Forced);
		}

		private void Jump(float height, bool airJump, EJumpReason reason)
		{
			m_velocity.y = Mathf.Sqrt(2.0f * Gravity * height);

			EventDispatcher.Singleton.Dispatch(new JumpApplyEvent() { Target = Actor, AirJump = airJump, Reason = reason });
		}

		/// <summary>
		/// Replaces the SpeedFactor movement by speed (units per second, negative to the left) for
		/// duration seconds. A push-back decelerates to 0 over the duration, a dodge keeps its
		/// speed; without gravity the actor keeps its height meanwhile.
		/// </summary>
		public void StartOverrideHorizontalMovement(float speed, float duration, bool decelerate, bool gravity)
		{
			m_overrideSpeed = speed;
			m_overrideDuration = duration;
			m_overrideTimer = duration;
			m_overrideDecelerate = decelerate;
			m_overrideGravity = gravity;
		}

		/// <summary>
		/// Called by a platform rising into this airborne actor: an actor falling or at rest whose
		/// feet the platform top reaches in this step (delta) is put on that top. It lands on the
		/// platform at its next step.
		/// </summary>
		public void CheckMovingPlatform(Collider2D platform, Vector3 delta)
		{
			float top = platform.bounds.max.y + delta.y;
			float bottom = Actor.BoxCollider.bounds.min.y;
			if (m_velocity.y <= 0.0f && bottom <= top)
			{
				Actor.Position += new Vector3(0.0f, top - bottom, 0.0f);
				m_velocity.y = 0.0f;
			}
		}

		/// <summary>
		/// Shortens a horizontal move so the box stops against the first wall on its way.
		/// </summary>
		public void CheckCollisions(ref Vector3 move)
		{
			if (move.x != 0.0f)
			{
				float direction = Mathf.Sign(move.x);
				move.x = direction * WallDistance(Actor.BoxCollider.bounds, direction, Mathf.Abs(move.x));
			}
		}

		/// <summary>
		/// Free distance beside the box toward direction (-1 or 1), up to maxDistance, along rays
		/// from the middle of the box at its feet (Skin above them, clear of the ground under it),
		/// middle and top.
		/// </summary>
		private float WallDistance(Bounds bounds, float direction, float maxDistance)
		{
			float halfWidth = bounds.size.x / 2.0f;
			float distance = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				Vector2 origin = new Vector2(bounds.center.x, Mathf.Lerp(bounds.min.y + Skin, bounds.max.y - Skin, i / 2.0f));
				RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(direction, 0.0f), halfWidth + maxDistance, GroundMask);
				// A collider holding the start of the ray is not a wall.
				if (hit && hit.point.x != origin.x)
					distance = Mathf.Min(distance, Mathf.Abs(hit.point.x - origin.x) - halfWidth);
			}
			return Mathf.Max(distance, 0.0f);
		}

		/// <summary>
		/// First solid collider under x, down to depth below the bottom of the box; the ray starts
		/// at mid-height, and a collider holding that start is not counted.
		/// </summary>
		private RaycastHit2D CastDown(float x, Bounds bounds, float depth)
		{
			Vector2 origin = new Vector2(x, bounds.center.y);
			RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, bounds.size.y / 2.0f + depth, GroundMask);
			return (hit && hit.point.y < origin.y) ? hit : new RaycastHit2D();
		}

		private void OnJumpStartEventHandler(PankapuEventArgs args)
		{
			JumpStartEvent evt = args.Event as JumpStartEvent;

			// Indicator is where the jump really starts: the validators have passed, checking
			// events never get here, and AirJump was set at Modifier.
			if (evt.Target == Actor)
				Jump(JumpHeight, evt.AirJump, EJumpReason.Jump);
		}

		private void OnMovementEndEventHandler(PankapuEventArgs args)
		{
			MovementEndEvent evt = args.Event as MovementEndEvent;

			// Controllers set the factor only while moving, so an end of movement stops the actor.
			if (evt.Target == Actor)
				SpeedFactor = 0.0f;
		}

		private void OnDizzinessStartEventHandler(PankapuEventArgs args)
		{
			DizzinnessStartEvent evt = args.Event as DizzinnessStartEvent;

			// A push-back moves the actor away from the source, decelerating to 0, so it covers
			// PushBackDistance in PushBackDuration.
			if (evt.Actor == Actor && evt.CausePushBack)
			{
				float direction = Actor.Position.x < evt.Source.Position.x ? -1.0f : 1.0f;
				StartOverrideHorizontalMovement(direction * 2.0f * evt.PushBackDistance / evt.PushBackDuration, evt.PushBackDuration, true, true);
			}
		}
	}
}
