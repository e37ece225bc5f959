/*
 * Moves a MovingGround along a MovingPlatformPath, one step per PhysicLateRun. A timer on the
 * current edge becomes a travelled distance, with speed changing linearly from the source point's
 * speed to the destination's. That distance becomes a point on a line, a circular arc or a sampled
 * Bezier polyline, which is pixel-rounded and assigned to Position, so the base setter carries the
 * actors. When the timer passes the edge duration, the platform may pause at the destination
 * point, then continue onto the next edge leaving that point, turn back along the same edge, or
 * stop there. With GroundActiveTrigger, a ground-change event switches it on, and an empty
 * platform can blink and return to its start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Pankapu.Helper;

namespace Pankapu
{
    [RequireComponent(typeof(Collider2D))]
    public class MovingPlatform : MovingGround
    {
        /// <summary>
        /// Forward runs each edge from Point1 to Point2 with Duration, Speed and Pause. Backward
        /// runs from Point2 to Point1 with the reverse values.
        /// </summary>
        public enum EDirection : int { Forward = 0, Backward }

        public MovingPlatformPath Path;

        /// <summary>
        /// While false, PhysicLateRun does nothing beyond the base call; with GroundActiveTrigger
        /// set, OnGroundChangeEventHandler sets it back to true.
        /// </summary>
        public bool IsActive = true;
        public bool GroundActiveTrigger;
        /// <summary>
        /// Seconds the platform may stay empty before it turns off and returns to its start; zero
        /// or less disables the reset.
        /// </summary>
        public float ResetTimer = 5.0f;
        public bool ReverseDirectionAtEnd = true;

        public SpriteRenderer Renderer;

        public EDirection Direction;
        public int StartEdge;
        /// <summary>
        /// Fraction of the start edge measured from Point1, turned into a starting timer: 0.25 on
        /// an edge with Duration 4 gives a timer of 1 going Forward and 3 going Backward.
        /// </summary>
        public float StartEdgeDistanceProgress;

        #region Privates attributes

        protected MovingPlatformPath.Edge m_currentEdge;
        protected int m_currentEdgeIndex;

        protected MovingPlatformPath.Point m_sourcePoint;
        protected int m_sourcePointIndex;

        protected MovingPlatformPath.Point m_destinationPoint;
        protected int m_destinationPointIndex;

        /// <summary>
        /// Edge endpoints with Path.Position already added, used by Line edges.
        /// </summary>
        protected Vector2 m_startPosition;
        protected Vector2 m_targetPosition;

        /// <summary>
        /// Seconds since leaving the source point; it keeps running past m_duration during a pause.
        /// </summary>
        protected float m_positionTimer;
        protected float m_duration;
        
        /// <summary>
        /// Speeds at the two ends of the edge for the current direction, integrated by
        /// UpdatePosition.
        /// </summary>
        private float m_startSpeed;
        private float m_endSpeed;

        protected bool m_pauseEnabled;   
        protected float m_pauseTimer;
        protected float m_pauseDuration;

        /// <summary>
        /// Seconds spent empty during the current reset countdown.
        /// </summary>
        private float m_resetTimerProgress;
    
        #endregion

        public List<MovingPlatformPath.Point> Points
        {
            get { return Path.Points; }
        }

        public List<MovingPlatformPath.Edge> Edges
        {
            get { return Path.Edges; }
        }

        protected override void Awake()
        {
            base.Awake();
            m_pauseEnabled = false;
        }

        protected override void Start()
        {
            base.Start();
            // This only chooses the edge and the timer; Position is first written by
            // PhysicLateRun.
            Initialize();
        }
        /// <summary>
        /// Uses Direction as it stands when called, so after a reset the platform starts in
        /// whatever direction it last had.
        /// </summary>
        private void Initialize()
        {
            SetCurrentEdge(StartEdge);

            if(Direction == EDirection.Forward)
            {
                m_positionTimer = StartEdgeDistanceProgress * m_currentEdge.Duration;
            }
            else
            {
                m_positionTimer = (1.0f - StartEdgeDistanceProgress) * m_currentEdge.Duration;
            }
        }

        /// <summary>
        /// Writes the start position at once, so the platform moves back without waiting for the
        /// next physics step.
        /// </summary>
        private void SetAtInitialPosition()
        {
            Initialize();
            UpdatePosition();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Registered while enabled and removed in OnDisable, so a disabled platform ignores
            // ground changes.
            EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
        }

        public override void PhysicLateRun()
        {
            base.PhysicLateRun();

            // While inactive, no timer advances and the platform holds its place.
            if (!Path.IsActive || !IsActive)
                return;

            if (GroundActiveTrigger)
            {
                if (ResetTimer > 0)
                {
                    // The countdown runs only while no actor is on the platform; any actor
                    // restarts it and makes the sprite visible again.
                    if (m_actors.Count == 0)
                    {
                        m_resetTimerProgress += Time.deltaTime;

                        float time_remaining = ResetTimer - m_resetTimerProgress;

                        if (time_remaining <= 3.0f)
                        {
                            // Blinks during the last 3 seconds, switching every 0.1 s: 2.95 s left
                            // gives floor 29, which is odd, so the sprite is shown; 2.85 s gives
                            // 28, so it is hidden.
                            Renderer.enabled = ((Mathf.Floor(time_remaining / 0.1f) % 2) == 1);
                        }

                        if (m_resetTimerProgress > ResetTimer)
                        {
                            // Once deactivated, the platform waits for another ground-change
                            // event.
                            IsActive = false;
                            SetAtInitialPosition();
                            Renderer.enabled = true;
                        }
                    }
                    else
                    {
                        Renderer.enabled = true;
                        m_resetTimerProgress = 0.0f;
                    }
                }
            }


            m_pauseTimer += Time.deltaTime;
             
            m_positionTimer += Time.deltaTime;


            // On the step where the timer first passes the duration, the pause comes from the
            // destination point for the current direction; a pause of zero falls through to the
            // while loop below in the same step.
            if (!m_pauseEnabled && m_positionTimer > m_duration)
            {
                if (Direction == EDirection.Forward)
                {
                    m_pauseDuration = m_destinationPoint.Pause;
                }
                else
                {
                    m_pauseDuration = m_destinationPoint.PauseReverse;
                }
                m_pauseEnabled = m_pauseDuration > 0.0f;
                m_pauseTimer = 0;
            }

            if (m_pauseEnabled)
            {
                if (m_pauseTimer >= m_pauseDuration)
                {
                    // Subtracting both the duration and the pause carries the leftover time into
                    // the next edge: duration 2, pause 1 and a timer of 3.1 leave 0.1.
                    m_positionTimer -= m_duration + m_pauseDuration;
                    SelectNextEdge();
                }

            }
            else
            {
                // Loops so that a step long enough to cover several edges still ends on the right
                // one. When SelectNextEdge stops the platform, it pins the timer at m_duration,
                // which ends the loop because the test is strictly greater.
                while(m_positionTimer > m_duration)
                {
                    m_positionTimer -= m_duration;

                    SelectNextEdge();


                }

            }

            UpdatePosition();
        }

        private void UpdatePosition()
        {

            Vector2 final_position = Vector2.zero;
            // Distance under constant acceleration: d = v0·t + ½·((v1−v0)/duration)·t². With v0 =
            // 1, v1 = 3, duration 2 and t = 1, this gives 1 + 0.5·1·1 = 1.5.
            float current_distance = m_startSpeed * m_positionTimer + 0.5f * ((m_endSpeed - m_startSpeed) / m_duration) * Mathf.Pow(m_positionTimer, 2.0f);
            // Not clamped here; Vector2.Lerp and Mathf.Lerp clamp their factor to 0..1, so a
            // progress past 1 during a pause keeps Line and arc edges on their end point.
            float movement_progress = current_distance / m_currentEdge.Distance;


            switch (m_currentEdge.Type)
            {
                case MovingPlatformPath.Edge.EType.Line:
                {
                    final_position = Vector2.Lerp(m_startPosition, m_targetPosition, movement_progress);
                    break;
                }

                case MovingPlatformPath.Edge.EType.ArcCircle:
                {
                    // The starting angle is always taken from Point1 around the path-local center,
                    // whatever the direction.
                    float angle = Mathf.Atan2(Points[m_currentEdge.Point1].Position.y - m_currentEdge.CircleCenter.y, 
                                            Points[m_currentEdge.Point1].Position.x - m_currentEdge.CircleCenter.x);


                    // Going Backward the arc is swept from its far end, so the progress is
                    // mirrored.
                    float lerp_value = Direction == EDirection.Forward ? movement_progress : 1.0f - movement_progress;

                    // CircleAngle is in degrees; the sweep is converted to radians before being
                    // added.
                    angle += Mathf.Lerp(0.0f, m_currentEdge.CircleAngle * Mathf.Deg2Rad, lerp_value);

                    // CircleCenter is path-local, so Path.Position is added to place the point in
                    // the world.
                    final_position.x = Path.Position.x + m_currentEdge.CircleCenter.x + Mathf.Cos(angle) * m_currentEdge.CircleRadius;
                    final_position.y = Path.Position.y + m_currentEdge.CircleCenter.y + Mathf.Sin(angle) * m_currentEdge.CircleRadius;

                    break;
                }
                case MovingPlatformPath.Edge.EType.Bezier:
                {
                    // The curve is walked as a polyline of precomputed points until the covered
                    // distance falls inside one segment; past its end (during a pause) the
                    // platform stays on the end point.
                    Vector2[] points = m_currentEdge.BezierPoints;

                    float distance_computed = 0;

                    // Forward walks the samples from first to last; the default is the last
                    // sample, used once the distance passes the curve's length.
                    if(Direction == EDirection.Forward)
                    {
                        final_position = Path.Position + points[points.Length - 1];
                        Vector2 p1 = points[0];

                        for (int i = 1; i < points.Length; ++i)
                        {
                            Vector2 p2 = points[i];

                            float segment_distance = Vector2.Distance(p2, p1);

                            if (distance_computed + segment_distance > current_distance)
                            {
                                // The fraction into the segment that is reached: covered 3,
                                // segment 2 and current distance 4 give t = 0.5.
                                float t = (current_distance - distance_computed) / segment_distance;
                                final_position = Path.Position + Vector2.Lerp(p1, p2, t);
                                break;
                            }

                            distance_computed += Vector2.Distance(p2, p1);
                            p1 = p2;
                        }
                    }
                    else
                    {
                        // Backward walks the same samples from last to first, and defaults to the
                        // first sample.
                        final_position = Path.Position + points[0];
                        Vector2 p1 = points[points.Length - 1];
                        for (int i = points.Length - 2; i > -1; --i)
                        {
                            Vector2 p2 = points[i];

                            float segment_distance = Vector2.Distance(p2, p1);

                            if (distance_computed + segment_distance > current_distance)
                            {
                                float t = (current_distance - distance_computed) / segment_distance;
                                final_position = Path.Position + Vector2.Lerp(p1, p2, t);
                                break;
                            }

                            distance_computed += Vector2.Distance(p2, p1);
                            p1 = p2;
                        }
                    }


                    break;
                }



            }


            // Assigning through the MovingGround setter moves the actors on the platform along
            // with it.
            Position = DisplayHelper.PixelPerfectRound(final_position);

        }

        /// <summary>
        /// Chains onto the first edge, in list order, that is not the current one and whose start
        /// for the current direction is the destination point; the direction stays the same when
        /// chaining.
        /// </summary>
        protected void SelectNextEdge()
        {
            m_pauseEnabled = false;

            int edge_index = -1;
            for(int i = 0; i < Edges.Count; ++i)
            {
                MovingPlatformPath.Edge edge = Edges[i];
                if(i != m_currentEdgeIndex)
                {
                    if ((edge.Point1 == m_destinationPointIndex && Direction == EDirection.Forward)
                        || (edge.Point2 == m_destinationPointIndex && Direction == EDirection.Backward))
                    {
                        edge_index = i;
                        break;
                    }
                }
            }


            // With no next edge and no reversal, the platform stays at the end of its edge.
            if(edge_index == -1 && ReverseDirectionAtEnd)
            {
                // Turning back re-selects the same edge with the direction flipped, so the
                // platform travels back along it.
                edge_index = m_currentEdgeIndex;
                Direction = Direction == EDirection.Forward ? EDirection.Backward : EDirection.Forward;
            }
            else if(edge_index == -1)
            {
                // Pinning the timer at m_duration ends the while loop in PhysicLateRun.
                m_positionTimer = m_duration;
                return;
            }

            SetCurrentEdge(edge_index);

        }

        /// <summary>
        /// Caches the edge, its endpoints, duration and speeds for the current Direction, so it
        /// must be called again after any change of Direction. It does not touch m_positionTimer;
        /// callers set or carry that over.
        /// </summary>
        protected void SetCurrentEdge(int index)
        {
            m_currentEdgeIndex = index;
            m_currentEdge = Edges[m_currentEdgeIndex];

            if (Direction == EDirection.Forward)
            {
                m_sourcePointIndex = m_currentEdge.Point1;
                m_destinationPointIndex = m_currentEdge.Point2;
            }
            else
            {
                m_sourcePointIndex = m_currentEdge.Point2;
                m_destinationPointIndex = m_currentEdge.Point1;
            }
            m_sourcePoint = Points[m_sourcePointIndex];
            m_destinationPoint = Points[m_destinationPointIndex];

            // Point positions are path-local and become world positions by adding Path.Position.
            m_startPosition = Path.Position + m_sourcePoint.Position;
            m_targetPosition = Path.Position + m_destinationPoint.Position;

            if(Direction == EDirection.Forward)
            {
                m_duration = m_currentEdge.Duration;
                m_startSpeed = m_sourcePoint.Speed;
                m_endSpeed = m_destinationPoint.Speed;
            }
            else
            {
                m_duration = m_currentEdge.DurationReverse;
                m_startSpeed = m_sourcePoint.SpeedReverse;
                m_endSpeed = m_destinationPoint.SpeedReverse;
            }
        }


        private void OnGroundChangeEventHandler(PankapuEventArgs args)
        {
            GroundChangeEvent e = args.Event as GroundChangeEvent;

            // Only activates the platform; turning it off is left to the reset countdown in
            // PhysicLateRun.
            if (GroundActiveTrigger && e.NewGround == gameObject)
            {
                IsActive = true;
            }
        }
    }
}
