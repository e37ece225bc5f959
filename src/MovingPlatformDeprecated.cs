/*
 * An older platform that keeps its own arrays of points and edges and moves along them in
 * PhysicRun. Editing helpers add, remove and resize those arrays while keeping edge indices valid.
 * At run time, the first active step selects StartEdge. Each edge is then travelled at a constant
 * rate as a line, a half circle or a sampled Bezier curve with one control point, with a pause at
 * each point. When no edge continues, the direction of every edge is flipped. Before writing
 * Position, upward moves are handed to airborne gravity actors above the collider. All point
 * positions are offsets from InitialPosition, which is recorded in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Pankapu.Helper;

namespace Pankapu
{
    [Obsolete("Use the new MovingPlatform instead")]
    [RequireComponent(typeof(Collider2D))]
	public class MovingPlatformDeprecated : GameElement
	{
		[Serializable]
		public class Point
		{
			/// <summary>
			/// An offset from InitialPosition.
			/// </summary>
			public Vector2 Position;

			[Tooltip ("Pause lors du passage sur le point")]
			public float Pause;
			[Tooltip ("Pause lors du passage sur le point lorsque la direction du déplacement de la plateforme est inversée")]
			public float PauseReverse;

			/// <summary>
			/// Used by UpdatePointsCount to duplicate the last point.
			/// </summary>
			public Point(Point other)
			{
				Position = other.Position;
				Pause = other.Pause;
				PauseReverse = other.PauseReverse;
			}

			public Point ()
			{
				Pause = 0f;
				PauseReverse = 0f;
			}
		}

		[Serializable]
		public class Edge
		{
			/// <summary>
			/// OneTwo travels from Point1 to Point2, and TwoOne the other way; at a dead end,
			/// SelectNextEdge flips this on every edge.
			/// </summary>
			public enum EDirection { OneTwo = 0, TwoOne }
			public enum EType { Line = 0, SemiCircle, Bezier }
			public int Point1;
			public int Point2;

			/// <summary>
			/// Duration applies going OneTwo and DurationReverse going TwoOne; a duration of 0
			/// makes PhysicRun snap straight to the target.
			/// </summary>
			public float Duration;
			public float DurationReverse;

			public EDirection Direction;

			public EType Type;

			/// <summary>
			/// Selects which side of the chord the half circle bulges to; PhysicRun mirrors the
			/// sweep for TwoOne, so both directions follow the same arc.
			/// </summary>
			public bool SemiCirclePositiveAngle;
			/// <summary>
			/// An offset from InitialPosition, as point positions are.
			/// </summary>
			public Vector2 ControlPoint;
			/// <summary>
			/// Filled by SetCurrentEdge each time the edge becomes current, with positions that
			/// already include InitialPosition.
			/// </summary>
			public Vector2[] BezierPoints {
				get;
				set;
			}
			/// <summary>
			/// Passed to both Bezier helpers in SetCurrentEdge.
			/// </summary>
			public int BezierPrecision;

			// Length of edge path
			public float Distance {
				get;
				set;
			}

			/// <summary>
			/// Copies the editable settings only; BezierPoints and Distance are left to
			/// SetCurrentEdge.
			/// </summary>
			public Edge (Edge other)
			{
				Point1 = other.Point1;
				Point2 = other.Point2;
				Type = other.Type;
				Duration = other.Duration;
				DurationReverse = other.DurationReverse;
				Direction = other.Direction;
				SemiCirclePositiveAngle = other.SemiCirclePositiveAngle;
				ControlPoint = other.ControlPoint;
				BezierPrecision = other.BezierPrecision;
			}

			public Edge ()
			{
				Duration = 2f;
				DurationReverse = 2f;
				Direction = EDirection.OneTwo;
				SemiCirclePositiveAngle = true;
				ControlPoint = Vector2.zero;
				BezierPrecision = 10;
			}
		}



		public bool IsActive;
		public int StartEdge {
			get;
			set;
		}
		public bool InvertEdgesDirectionOnStart {
			get;
			set;
		}

		public bool GroundActiveTrigger;

        protected Edge.EDirection[] m_directionsBackup;

        public Point[] Points;
		public Edge[] Edges;



		#region Private properties

		protected Edge m_currentEdge;
		protected int m_currentEdgeIndex;

		protected Point m_sourcePoint;
		protected int m_sourcePointIndex;
		
		protected Point m_destinationPoint;
		protected int m_destinationPointIndex;

		public Vector2 InitialPosition {
			get;
			protected set;
		}

		protected Vector2 m_startPosition;
		protected Vector2 m_targetPosition;

		protected float m_positionTimer;
		protected float m_duration;

		protected bool m_pauseEnabled;
		protected float m_pauseTimer;
		protected float m_pauseDuration;

		/// <summary>
		/// Center of the current half circle: the midpoint of the chord, in world coordinates.
		/// </summary>
		protected Vector2 m_center;
		#endregion

		protected override void Awake()
		{
            base.Awake();
			m_pauseEnabled = false;
		}

		/// <summary>
		/// Appends a point and returns its index; when linkedTo names an existing point, an edge
		/// from it to the new point is also added.
		/// </summary>
		public int AddPoint(Vector2 position, int linkedTo = -1)
		{
			Point point = new Point ();
			point.Position = position;

			int new_key = Points.Length;

			Array.Resize (ref Points, new_key + 1);
			Points [new_key] = point;
			
			// The check runs after the resize, so linkedTo may equal the new index, but AddEdge
			// then refuses the edge as a self-loop.
			if (linkedTo >= 0 && linkedTo < Points.Length) {
				AddEdge (linkedTo, new_key);
			}

			return new_key;
		}

		// add an edge
		//(warning: must create the first point first)
		public void AddEdge(int pt1, int pt2)
		{
			//do not exceed array size
			if (EdgeCanBeAdded (pt1, pt2)) {
				Edge edge = new Edge ();
				edge.Point1 = pt1;
				edge.Point2 = pt2;

				Array.Resize (ref Edges, Edges.Length + 1);
				Edges [Edges.Length - 1] = edge;
			}
		}

		// if an edge can link these two points
		public bool EdgeCanBeAdded(int pt1, int pt2) {
			// Rejects self-loops and out-of-range indices; duplicate edges are still allowed, and
			// HasEdge exists separately to detect them.
			return pt1 != pt2 && pt1 >= 0 && pt1 < Points.Length && pt2 >= 0 && pt2 < Points.Length;
		}
		/// <summary>
		/// Matches the two points in either order.
		/// </summary>
		public bool HasEdge (int pt1, int pt2)
		{
			foreach (Edge edge in Edges) {
				if ((edge.Point1 == pt1 && edge.Point2 == pt2) || (edge.Point2 == pt1 && edge.Point1 == pt2)) {
					return true;
				} 
			}

			return false;
		}


		/// <summary>
		/// Removes a point and every edge touching it, shifts the higher edge indices down, and
		/// then links each former predecessor to each former successor so that paths through the
		/// point stay connected. For example, with edges 0→1 and 1→2, removing point 1 leaves a
		/// single edge 0→1, formerly 0→2.
		/// </summary>
		public void RemovePoint(int index)
		{
			if (Points.Length > 0 && index >= 0 && index < Points.Length) {
				List<int> points_p1 = new List<int> ();
				List<int> points_p2 = new List<int> ();

				// Iterates from the end so that RemoveEdge shifting later entries down never skips
				// an edge.
				for (int i = Edges.Length - 1; i >= 0; --i) {
					Edge edge = Edges [i];

					if (edge.Point1 == index) {
						// Neighbour indices are stored already renumbered for after the removal.
						points_p2.Add (edge.Point2 >= index ? edge.Point2 - 1 : edge.Point2);
					}
					if (edge.Point2 == index) {
						points_p1.Add (edge.Point1 >= index ? edge.Point1 - 1 : edge.Point1);
					}


					if (edge.Point1 == index || edge.Point2 == index) {
						RemoveEdge (i);
					} else {
						if (edge.Point1 >= index) {
							edge.Point1--;
						}
						if (edge.Point2 >= index) {
							edge.Point2--;
						}
					}

				}
				
				for (int i = index; i < Points.Length - 1; ++i) {
					Points [i] = Points [i + 1];
				}

				// The last slot is now a duplicate, so the array is shortened by one.
				Array.Resize (ref Points, Points.Length - 1);

				for (int i = 0; i < points_p1.Count; ++i) {
					for (int j = 0; j < points_p2.Count; ++j) {
						AddEdge (points_p1 [i], points_p2 [j]);
					}
				}
			}
		}


		public void RemoveEdge (int index)
		{
			// Shifts the later edges down one slot; UpdateEdgesCount with a smaller count then
			// just truncates the array.
			if (Edges.Length > 0 && index >= 0 && index < Edges.Length) {
				for (int i = index; i < Edges.Length - 1; ++i) {
					Edges [i] = Edges [i + 1];
				}

				UpdateEdgesCount (Edges.Length - 1);
			}
		}

		/// <summary>
		/// New points copy the last existing point, or a default point when there were none, so
		/// they appear on top of it. By default the edges are rebuilt to count − 1 entries.
		/// </summary>
		public void UpdatePointsCount (int count, bool updateEdgeCount = true)
		{
			int currentCount = Points.Length;

			Array.Resize (ref Points, count);

			if (currentCount < count) {
				Point currentLast = currentCount > 0 ? Points [currentCount - 1] : new Point();
				for (int i = currentCount; i < count; ++i) {
					Points [i] = new Point (currentLast);
				}
			}

			if (updateEdgeCount)
				UpdateEdgesCount (count > 0 ? count - 1 : 0);
		}

		/// <summary>
		/// Keeps existing edges and creates new ones as a chain i→i+1, wrapping the end to point 0
		/// and clamping Point1 to the last point: with 3 points, growing to 3 edges adds 2→0, which
		/// closes the loop.
		/// </summary>
		public void UpdateEdgesCount (int count)
		{
			int currentCount = Edges.Length;
			
			Array.Resize (ref Edges, count);

			for (int i = currentCount; i < Edges.Length; ++i) {
				Edge edge = new Edge ();
				edge.Point1 = i >= Points.Length ? Points.Length - 1 : i;
				edge.Point2 = i + 1 >= Points.Length ? 0 : i + 1;

				Edges [i] = edge;
			}
		}


		#region standard functions
		protected override void Start ()
		{
			base.Start ();

			// Every point and control point is offset from this position, taken when Start runs.
			InitialPosition = Position;
			m_collider = GetComponent<Collider2D>();
		}

        protected override void OnEnable()
        {
            base.OnEnable();
            EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);        
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
        }

        Collider2D m_collider = null;

		Collider2D[] m_movingUpColliders = new Collider2D[20];

		public override void PhysicRun ()
		{
			base.PhysicRun ();

			if (!IsActive)
				return;

			// Runs once, on the first active step: it optionally flips every edge direction and
			// then selects StartEdge.
			if (m_currentEdge == null) {
				if (InvertEdgesDirectionOnStart) {
					for (int j = 0; j < Edges.Length; ++j) {
						Edge edge = Edges [j];
						if (edge.Direction == Edge.EDirection.OneTwo)
							edge.Direction = Edge.EDirection.TwoOne;
						else
							edge.Direction = Edge.EDirection.OneTwo;
					}
				}
				SetCurrentEdge (StartEdge);
			}


			if (m_currentEdge != null)
            {
                m_pauseTimer += Time.deltaTime;

				m_positionTimer += Time.deltaTime;

				// A pause always starts at the end of an edge, even one of zero length; a zero
				// pause ends in the same step, and SetCurrentEdge then resets the timer to 0, so
				// leftover time is dropped.
				if (!m_pauseEnabled && m_positionTimer > m_duration) {
					m_pauseEnabled = true;
					m_pauseTimer = 0;
					if (m_currentEdge.Direction == Edge.EDirection.OneTwo)
						m_pauseDuration = m_destinationPoint.Pause;
					else
						m_pauseDuration = m_destinationPoint.PauseReverse;
				}

				if (m_pauseEnabled) {
					if (m_pauseTimer >= m_pauseDuration) {
						SelectNextEdge ();
					}

				} else {
                    float remaining_time = m_positionTimer;
                    while (remaining_time > m_duration)
                    {
                        remaining_time -= SelectNextEdge();
                    }
                    if(remaining_time > 0)
                        m_positionTimer = remaining_time;
				}

                // An edge with zero duration skips the interpolation and the actor push and snaps
                // straight to the target.
                if (m_duration != 0f)
                {
                    Vector2 final_position = Vector2.zero;

                    switch (m_currentEdge.Type)
                    {
                        case Edge.EType.Line:
                            {

                                final_position = Vector2.Lerp(m_startPosition, m_targetPosition, m_positionTimer / m_duration);

                                break;
                            }
                        case Edge.EType.SemiCircle:
                            {
                                // The angle is measured so that x uses the sine and y the cosine,
                                // matching the two lines below.
                                float angle = Mathf.PI / 2f - Mathf.Atan2((m_startPosition.y - m_center.y),
                                                                            (m_startPosition.x - m_center.x));

                                float a = angle;
                                if (m_currentEdge.SemiCirclePositiveAngle)
                                {
                                    // The sign is mirrored for TwoOne, so starting from the other
                                    // end retraces the same side of the chord.
                                    if (m_currentEdge.Direction == Edge.EDirection.OneTwo)
                                        a -= Mathf.Lerp(0, Mathf.PI, m_positionTimer / m_duration);
                                    else
                                        a += Mathf.Lerp(0f, Mathf.PI, m_positionTimer / m_duration);
                                }
                                else
                                {
                                    if (m_currentEdge.Direction == Edge.EDirection.OneTwo)
                                        a += Mathf.Lerp(0, Mathf.PI, m_positionTimer / m_duration);
                                    else
                                        a -= Mathf.Lerp(0, Mathf.PI, m_positionTimer / m_duration);
                                }

                                // The radius is half the chord between the two points.
                                final_position.x = m_center.x + Mathf.Sin(a) * Vector2.Distance(m_targetPosition, m_startPosition) / 2f;
                                final_position.y = m_center.y + Mathf.Cos(a) * Vector2.Distance(m_targetPosition, m_startPosition) / 2f;

                                break;

                            }
                        case Edge.EType.Bezier:
                            {
                                float progress = m_positionTimer / m_duration;
                                // Bezier progress is linear in time, turned into a distance along
                                // the precomputed curve; past its end (during a pause) the platform
                                // stays on the end point.
                                float position = m_currentEdge.Distance * progress;
                                Vector2[] points = m_currentEdge.BezierPoints;
                                float dist = 0;

                                final_position = points[points.Length - 1];
                                Vector2 p1 = points[0];
                                // Index 0 only seeds p1; segments are measured from i = 1 on.
                                for (int i = 0; i < points.Length; ++i)
                                {
                                    Vector2 p2 = points[i];
                                    if (i > 0)
                                    {
                                        float segment = Vector2.Distance(p2, p1);
                                        if (dist + segment > position)
                                        {
                                            float t = (position - dist) / segment;
                                            final_position = Vector2.Lerp(p1, p2, t);
                                            break;
                                        }

                                        dist += Vector2.Distance(p2, p1);
                                    }
                                    p1 = p2;
                                }
                                break;
                            }



                    }
					// Gestion des plateformes qui montent les acteurs
					float deltaY = final_position.y - Position.y;
					// Only upward moves are handed on. The probe reaches at least 0.05 above the
					// collider and is not shifted sideways, and actors are chosen by having no
					// Ground, with no check on their velocity.
					if(deltaY > 0)
					{
						Bounds bounds = m_collider.bounds;
						Vector3 min = bounds.min;
						Vector3 max = bounds.max;
						max.y += Mathf.Max(0.05f, deltaY);

						int collider_count = Physics2D.OverlapAreaNonAlloc(min, max, m_movingUpColliders);

						for (int i = 0; i < collider_count; i++)
						{
							Collider2D collider = m_movingUpColliders[i];
							
							if(collider.tag == "ActorCollider")
							{
								ActorCollider actor_collider = collider.GetComponent<ActorCollider>();
								if (actor_collider.MovableActor 
								    && actor_collider.MovableActor.Behaviour.Type == AbstractActorMovementBehaviour.EType.Gravity
								    && actor_collider.MovableActor.Ground == null)
								{
									GravityActorMovementBehaviour behaviour = actor_collider.MovableActor.Behaviour as GravityActorMovementBehaviour;
									// The handed-on delta is the full 2D step that is about to be
									// applied.
									behaviour.CheckMovingPlatform(m_collider, (Vector3)final_position - Position);
								}
							}
							
						}
					}
                    // Returns here so the zero-duration snap below is not reached.
                    Position = DisplayHelper.PixelPerfectRound(final_position);
                    return;
                }

                Position = m_targetPosition;
            }
		}

		#endregion

		/// <summary>
		/// Returns the new edge's duration. At a dead end, every edge's direction is flipped, not
		/// just the current one, so the whole path reverses.
		/// </summary>
		protected float SelectNextEdge ()
		{
			m_pauseEnabled = false;
			int edge_index = -1;
			for (int i = 0; i < Edges.Length; ++i) {
				Edge edge = Edges [i];
				if (i != m_currentEdgeIndex) {
					if ((edge.Point1 == m_destinationPointIndex && edge.Direction == Edge.EDirection.OneTwo) 
					    || (edge.Point2 == m_destinationPointIndex && edge.Direction == Edge.EDirection.TwoOne) ) {
						edge_index = i;
						break;
					}
				}
			}
			if (edge_index == -1) {
				edge_index = m_currentEdgeIndex;
				foreach(Edge e in Edges)
				{
					e.Direction = e.Direction == Edge.EDirection.OneTwo ? Edge.EDirection.TwoOne : Edge.EDirection.OneTwo;
				}
			}

			return SetCurrentEdge (edge_index);

		}

		/// <summary>
		/// Resets the timer and caches world endpoints, duration and path length for the edge's
		/// stored direction, plus the center or the sample points for curved edges.
		/// </summary>
		protected float SetCurrentEdge (int index)
		{
			m_currentEdgeIndex = index;
			m_currentEdge = Edges [m_currentEdgeIndex];
			if (m_currentEdge.Direction == Edge.EDirection.OneTwo) {
				m_sourcePointIndex = m_currentEdge.Point1;
				m_destinationPointIndex = m_currentEdge.Point2;
			} else {
				m_sourcePointIndex = m_currentEdge.Point2;
				m_destinationPointIndex = m_currentEdge.Point1;
			}
			m_sourcePoint = Points [m_sourcePointIndex];
			m_destinationPoint = Points [m_destinationPointIndex];

			m_startPosition = InitialPosition + m_sourcePoint.Position;
			m_targetPosition = InitialPosition + m_destinationPoint.Position;

			m_positionTimer = 0;
			m_duration = m_currentEdge.Direction == Edge.EDirection.OneTwo ? m_currentEdge.Duration : m_currentEdge.DurationReverse;

            switch (m_currentEdge.Type)
            {
                case Edge.EType.Line:
                    {
                        m_currentEdge.Distance = Vector2.Distance(m_targetPosition, m_startPosition);
                        break;
                    }

                case Edge.EType.SemiCircle:
                    {
                        // The midpoint of the chord, built from the start position plus half the
                        // offset between the two points.
                        m_center = m_startPosition + ((m_destinationPoint.Position - m_sourcePoint.Position) / 2f);
                        // The length of a half circle, π·r, with r half the chord.
                        m_currentEdge.Distance = Mathf.PI * (Vector2.Distance(m_targetPosition, m_startPosition) / 2f);
                        break;
                    }
                case Edge.EType.Bezier:
                    {
                        m_currentEdge.BezierPoints = Helper.Math.GetBezierPointsV2(m_startPosition, InitialPosition + m_currentEdge.ControlPoint, m_targetPosition, m_currentEdge.BezierPrecision);
                        m_currentEdge.Distance = Helper.Math.ComputeApproximativeBezierCurveLength(m_startPosition, InitialPosition + m_currentEdge.ControlPoint, m_targetPosition, m_currentEdge.BezierPrecision);
                        break;
                    }

            }
            return m_duration;
		}


        private void OnGroundChangeEventHandler(PankapuEventArgs args)
        {
            GroundChangeEvent e = args.Event as GroundChangeEvent;

            // Only activates the platform; nothing in this class switches it off again.
            if (GroundActiveTrigger && e.NewGround == gameObject)
            {
                IsActive = true;
            }
        }
    }
}
