/*
 * Moves an actor along a closed polyline of Path points, turns it to the slope of the current
 * segment, and stops it short of obstacles. Progress is kept as a distance along the segment from
 * m_startPoint to m_endPoint. ComputeMovement advances it on each call, carries any excess into
 * following segments through NextPoint, and pulls it back through PreviousPoint when a raycast hit
 * lands behind the segment start. SetStartPoint derives the end point, segment length and ground
 * angle from an index and the sign of SpeedFactor. A MovementEnd event for the actor sets
 * SpeedFactor to 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
	[ExecuteInEditMode]
	public class StuckOnWallActorMovementBehaviour : AbstractActorMovementBehaviour
	{
		//=============================
		// Inspector
		//=============================

		public float RotationSpeed = 20.0f;

		public Ferr2DT_PathTerrain Ferr2D;

		[SerializeField]
		public List<Vector2> Path =  new List<Vector2>();
		
		public LayerMask PlatformMask;
		
		//=============================
		// Properties
		//=============================
		
		public override AbstractActorMovementBehaviour.EType Type { get { return AbstractActorMovementBehaviour.EType.StuckOnWall; } }
		public bool Collision { get; protected set; }

		//=============================
		// Fields
		//=============================
		
		[SerializeField]
		private float m_distanceProgress;

		[SerializeField]
		private Vector2 m_startPoint;

		[SerializeField]
		private int m_startPointIndex;

		[SerializeField]
		private Vector2 m_endPoint;

		/// <summary>
		/// Defaults to 1, so the first segment runs from point 0 to point 1.
		/// </summary>
		[SerializeField]
		private int m_endPointIndex = 1;

		[SerializeField]
		private float m_distance;

		[SerializeField]
		private float m_groundAngleDegrees;

		[SerializeField]
		private float m_groundAngleRadians;

		private float m_previousSignedSpeedFactor;
		private float m_speedFactor;
		/// <summary>
		/// Stores only the sign of the value: 2.5 becomes 1 and -0.3 becomes -1.
		/// </summary>
		public float SpeedFactor { get{return m_speedFactor;} set{ 
				if(value < 0.0f)
					m_speedFactor = -1.0f; 
				else if(value > 0.0f)
					m_speedFactor = 1.0f; 
				else
					m_speedFactor = 0.0f;

				// Reversing swaps the segment ends and mirrors the progress: 3 units into a
				// 10-unit segment from point 2 to 3 becomes 7 units into the segment from point 3
				// to 2.
				if( (m_previousSignedSpeedFactor < 0.0f && SpeedFactor > 0.0f) ||
				   (m_previousSignedSpeedFactor > 0.0f && SpeedFactor < 0.0f)) 
				{
					m_distanceProgress = m_distance - m_distanceProgress;
					SetStartPoint(m_endPointIndex);
				}
					

				// A stop keeps the last nonzero direction, so resuming in that direction after 0
				// does not reverse the segment.
				if(SpeedFactor != 0.0f)
					m_previousSignedSpeedFactor = SpeedFactor;
			} }

		private bool m_interpolationAngleEnabled = false;
		private float m_interpolationStartAngle;
		private float m_interpolationAngleTimer;
		private float m_interpolationAngleTimerDuration;
		
		//=============================
		// Engine Methods
		//=============================
		
		private void OnEnable()
		{	
			EventDispatcher.Singleton.addEventHandler(
				EEventType.MovementEnd, 
				EventDispatcher.EPriority.Condition, 
				OnMovementEndEventHandler);	

			// Defaults the actor's ground to the followed terrain, which checkCollisions then
			// ignores.
			if(!Actor.Ground)
				Actor.Ground = Ferr2D.gameObject;
		}	
		
		private void OnDisable()
		{	
			EventDispatcher.Singleton.removeEventHandler(
				EEventType.MovementEnd, 
				EventDispatcher.EPriority.Condition, 
				OnMovementEndEventHandler);
		}
		
		//=============================
		// Methods
		//=============================
		
		protected override void ComputeMovement()
		{	
			float previousAngle = m_groundAngleDegrees;

			Collision = false;
			float previousDistanceProgress = m_distanceProgress;

			// Compute position according to distance progress (normalized)
			m_distanceProgress += Time.deltaTime * Mathf.Abs(Actor.Speed * SpeedFactor);

			Vector2 possiblityNewPosition;
			int loopNb = 0;
			while(true)
			{ 
				float normalizedDistanceProgress = m_distanceProgress/m_distance;
				
			possiblityNewPosition = Vector2.Lerp(m_startPoint, m_endPoint, normalizedDistanceProgress);

				float distance;
				// The first pass casts from where the actor stands; later passes, after a corner,
				// cast from the start of the new segment.
				if(checkCollisions(loopNb == 0?(Vector2)Actor.Position:m_startPoint, possiblityNewPosition, out distance))
				{
					Collision = true;
					// The hit distance is measured from the cast origin of this pass, whose
					// progress on the segment previousDistanceProgress holds (0 past a corner).
					m_distanceProgress = previousDistanceProgress + distance;
					// A negative hit distance can push progress behind the segment start, so
					// earlier segments are entered until it is back in range.
					while(m_distanceProgress < 0.0f)
					{
						PreviousPoint();
						m_distanceProgress += m_distance;
					}

					possiblityNewPosition = Vector2.Lerp(m_startPoint, m_endPoint, m_distanceProgress/m_distance);
					break;
				}

				// Overshoot carries into the next segment: on a 10-unit segment, progress of 9
				// plus 3 becomes 2 on the following one.
				if(m_distanceProgress > m_distance)
				{
					m_distanceProgress -= m_distance;
					// The next pass casts from the new segment start.
					previousDistanceProgress = 0.0f;
					NextPoint();

					loopNb++;
				}
				else
				{
					break;
				}
			}

			Actor.Position = possiblityNewPosition;

			// Rotation
			if(previousAngle != m_groundAngleDegrees)
			{
				m_interpolationAngleEnabled = true;
				m_interpolationStartAngle = previousAngle;
				
				m_interpolationAngleTimer = 0.0f;
				// Turn duration scales with the shortest angle: from 0 to 90 degrees at the
				// default speed of 20, the turn takes 4.5 seconds.
				m_interpolationAngleTimerDuration = Mathf.Abs(Mathf.DeltaAngle(m_interpolationStartAngle, m_groundAngleDegrees))/RotationSpeed;
			}

			if(m_interpolationAngleEnabled)
			{
				m_interpolationAngleTimer += Time.deltaTime;
				float normalizedInterpolationTimer = m_interpolationAngleTimer/m_interpolationAngleTimerDuration;
				
				// Angle
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 
				                                    Mathf.LerpAngle(m_interpolationStartAngle, m_groundAngleDegrees, normalizedInterpolationTimer));	
				
				// Check end
				if(normalizedInterpolationTimer >= 1.0f)
				{
					m_interpolationAngleEnabled = false;
				}
			}
		}

		private void SetStartPoint(int startPointIndex)
		{
			m_startPoint = Path[startPointIndex];
			m_startPointIndex = startPointIndex;
			
			if(SpeedFactor >= 0.0f)
			{
				int nextIndex = startPointIndex+1;
				// Path is treated as a loop, so the last index links back to 0 and index 0 links
				// back to the last.
				m_endPointIndex = nextIndex == Path.Count?0:nextIndex;
			}
			else
			{
				int previousIndex = startPointIndex-1;
				m_endPointIndex = previousIndex < 0?Path.Count-1:previousIndex;
			}
			
			m_endPoint = Path[m_endPointIndex];
			m_distance = (m_endPoint - m_startPoint).magnitude;
			
			m_groundAngleRadians = ComputeAngle(m_startPoint, m_startPointIndex, m_endPoint, m_endPointIndex);
			m_groundAngleDegrees = m_groundAngleRadians * Mathf.Rad2Deg;
		}
		
		private void NextPoint()
		{
			if(SpeedFactor >= 0.0f)
			{
				int nextIndex = m_startPointIndex+1;
				SetStartPoint(nextIndex == Path.Count?0:nextIndex);
			}
			else
			{
				int previousIndex = m_startPointIndex-1;
				SetStartPoint(previousIndex < 0?Path.Count-1:previousIndex);
			}
		}

		private void PreviousPoint()
		{
			if(SpeedFactor >= 0.0f)
			{
				int previousIndex = m_startPointIndex-1;
				SetStartPoint(previousIndex < 0?Path.Count-1:previousIndex);
			}
			else
			{
				int nextIndex = m_startPointIndex+1;
				SetStartPoint(nextIndex == Path.Count?0:nextIndex);
			}
		}
		
		/// <summary>
		/// Moving backward the vector is reversed, so the actor keeps the orientation of forward
		/// travel, the closing segment from the last point to 0 included.
		/// </summary>
		private float ComputeAngle(Vector2 startPoint, int startPointIndex, Vector2 endPoint, int endPointIndex)
		{
			if(SpeedFactor >= 0.0f)
			{
				return Mathf.Atan2(endPoint.y-startPoint.y, endPoint.x-startPoint.x);
			}
			else
			{
				return Mathf.Atan2(startPoint.y-endPoint.y, startPoint.x-endPoint.x);
			}
		}
		
		private void OnMovementEndEventHandler(PankapuEventArgs args)
		{
			MovementEndEvent movementEndArgs = args.Event as MovementEndEvent;
			
			if(movementEndArgs.Target != Actor)
				return;
			
			switch(args.Priority)
			{
			case EventDispatcher.EPriority.Condition:
				// Setting 0 only stops movement; the last direction is kept for the next start.
				SpeedFactor = 0.0f;
				break;
			}
		}

		private bool checkCollisions(Vector2 startPosition, Vector2 targetPosition, out float movement)
		{
			Vector2 direction = targetPosition - startPosition;
			
			// Two rays start at half and at full box height, offset along the ground normal
			// derived from the current angle.
			float[] raycastOriginsOffsets = {Actor.BoxCollider.size.y/2.0f, Actor.BoxCollider.size.y};
			for(int i=0; i<raycastOriginsOffsets.Length; ++i)
			{
				Vector2 raycastOriginOffset = new Vector2(-Mathf.Sin(m_groundAngleRadians) * raycastOriginsOffsets[i],
				                                          Mathf.Cos(m_groundAngleRadians) * raycastOriginsOffsets[i]);
				
				Vector2 raycastOrigin = startPosition + raycastOriginOffset;
				
				// Each ray reaches half the box width past the target, so an obstacle is detected
				// before the box itself overlaps it.
				RaycastHit2D hit = Physics2D.Raycast(raycastOrigin, 
				                                     direction, 
				                                     direction.magnitude + Actor.BoxCollider.size.x/2.0f, 
				                                     PlatformMask);
				
				// Hits on the current ground, which OnEnable sets to the Ferr2D terrain when
				// unset, are ignored.
				if(hit && hit.collider.gameObject != Actor.Ground)
				{
					float distance = Vector2.Distance(hit.point, raycastOrigin);
					// Reports how far the box centre may travel, stopping half its width from the
					// hit; this is negative when the obstacle is closer than that.
					movement = distance - Actor.BoxCollider.size.x/2;
					return true;
				}
			}
			
			movement = direction.magnitude;
			return false;
		}
	}
}
