/*
 * Stores a moving-platform path as a list of points and a list of edges that join two point
 * indices. Each edge works out its length from its shape: a straight line, a circular arc through
 * a set angle, or a Bezier curve with one control point that is also sampled into points. From
 * that length and the speeds stored on its two endpoints, the edge derives forward and reverse
 * travel durations. Setting a duration does the reverse and writes a speed back onto both
 * endpoints. Edges read the owning path's Points list through Path, so Path and both indices must
 * be valid before ComputeDistance or the duration setters run.
 */
using UnityEngine;
using System.Collections.Generic;
using Pankapu.Helper ;

namespace Pankapu
{
	public class MovingPlatformPath : MonoBehaviour {
		
		[SerializeField]
		private Transform m_transform ;
		public bool IsActive = true ; 
		public List<Point> Points = new List<Point>() ; 
		public List<Edge> Edges = new List<Edge>() ; 
		
		public Vector2 Position {
			get { return m_transform.position ; }
		}

		[System.Serializable]
		public class Point 
		{
			public int Index ; 
			public Vector2 Position ; 
			[Tooltip("Pause lors du passage sur le point")]
			public float Pause ; 
			[Tooltip("Pause lors du passage sur le point lorsque la direction du déplacement de la plateforme est inversée")]
			public float PauseReverse ; 
			public float Speed = 4.0f ; 
			public float SpeedReverse = 4.0f ; 
			
			/// <summary>
			/// Copies only Position, Pause and PauseReverse, so Index is left at 0 and both speeds
			/// at their 4.0 defaults.
			/// </summary>
			public Point( Point other ) { 
				Position = other.Position ; 
				Pause = other.Pause ; 
				PauseReverse = other.PauseReverse ; 
			}
			
			public Point() {
				Pause = 0.0f ; 
				PauseReverse = 0.0f ; 
			}
		}
		
		[System.Serializable]
		public class Edge 
		{
			public enum EDirection{
				OneTwo= 0, 
				TwoOne, 
			}
			public enum EType { 
				Line = 0, 
				ArcCircle, 
				Bezier, 
			}
			
			public MovingPlatformPath Path ; 
			public int Point1, Point2 ; 
			public EDirection Direction ; 
			public EType Type ; 

			//-
			//- Line/ArcCircle 
			//- 
			
			[SerializeField]
			private float m_distance ; 
			
			//-
			//- ArcCircle 
			//- 
			public float CircleAngle = 180.0f ; 
			
			[SerializeField]
			private Vector2 m_circleCenter ; 
			
			[SerializeField]
			private float m_circleRadius ; 
			
			//-
			//- Bezier 
			//- 
			public Vector2 ControlPoint = Vector2.zero ; 
			public int BezierPrecision = 10 ; 
			
			[SerializeField]
			private Vector2[] m_bezierPoints ; 
			
			
			[SerializeField]
			private float m_duration = -1.0f ; 
			[SerializeField]
			private float m_durationReverse = -1.0f ; 
			
			
			public Edge(){ }
			
			public float Duration 
			{
				get{ return m_duration ; }
				// The new duration turns into a speed of Distance/Duration on both endpoints:
				// Distance 8 with Duration 2 gives speed 4 at each end. Those points may be shared
				// with other edges, and those edges keep their stored durations until they are
				// recomputed.
				set { 
					m_duration = value ; 
					
					//@ Update the points speed around the edge 
					Path.Points[Point2].Speed = Path.Points[Point1].Speed = Distance/Duration ; 
				}
			}
			public float DurationReverse 
			{
				get{ return m_durationReverse ; }
				set { 
					m_durationReverse = value ; 
					
					//@ Update the points speed around the edge 
					Path.Points[Point2].SpeedReverse = Path.Points[Point1].SpeedReverse = Distance/DurationReverse ; 
				}
			}
			
			public float Distance {
				get { return m_distance ; }
				// Every new distance recomputes both durations from the endpoints' current speeds,
				// so speeds should be set before ComputeDistance runs.
				protected set { 
					m_distance = value ; 
					
					//@ Update the duration based on the speed
					ComputeDuration() ; 
				}
			}
			
			
			
			public Vector2 CircleCenter {
				get { return m_circleCenter ; }
				protected set { m_circleCenter = value ; }
			}
			public float CircleRadius{
				get { return m_circleRadius ; }
				protected set { m_circleRadius = value ; }
			}
			
			
			public Vector2[] BezierPoints{
				get { return m_bezierPoints ; }
				protected set { m_bezierPoints = value ; }
			}
			
			public void ComputeDistance() 
			{
				switch( Type )
				{
				case EType.Line :
					Distance = Vector2.Distance( Path.Points[Point1].Position, Path.Points[Point2].Position) ;
					break ; 
				case EType.ArcCircle:
					float radius ; 
					Vector2 center ; 
					// The arc's center and radius are cached here because they depend only on the
					// two endpoints and CircleAngle.
					MovingPlatformPath.FindCircleRadiusAndCenter( Path.Points[Point1].Position, Path.Points[Point2].Position, CircleAngle, out radius, out center ) ;
					CircleCenter = center ; 
					CircleRadius = radius ; 
					
					// Arc length is the angle in radians times the radius: 180 degrees with radius
					// 2 gives about 6.28. Abs keeps the length positive for negative angles.
					Distance = Mathf.Abs(CircleAngle * Mathf.Deg2Rad * radius) ; 
					break ; 
				case EType.Bezier:
					// The sampled curve points and the approximate length both use
					// BezierPrecision.
					BezierPoints = Math.GetBezierPointsV2( Path.Points[Point1].Position, ControlPoint, Path.Points[Point2].Position, BezierPrecision ) ;
					Distance = Math.ComputeApproximativeBezierCurveLength( Path.Points[Point1].Position, ControlPoint, Path.Points[Point2].Position, BezierPrecision  ) ; 
					break ; 
				}
			}
			
			public void ComputeDuration()
			{
				// Distance divided by the mean of the two endpoint speeds: distance 6 with speeds
				// 2 and 4 gives 2*6/6 = 2.
				m_duration = 2.0f * Distance / (Path.Points[Point1].Speed + Path.Points[Point2].Speed) ; 
				m_durationReverse = 2.0f * Distance / (Path.Points[Point1].SpeedReverse + Path.Points[Point2].SpeedReverse) ; 
			}
		}
		
		public static void FindCircleRadiusAndCenter( Vector3 pt1, Vector3 pt2, float angle, out float radius, out Vector2 center ) { 
			List<Vector2> centers = new List<Vector2>() ;
			Math.FindCircleRadiusAndCenters( pt1, pt2, angle, out radius, ref centers ) ; 
			
			if( centers.Count == 1 )
				center = centers[0] ; 
			
			else {
				// With two candidate centers, index 1 is picked for angles above 180 or between
				// -180 and 0, and index 0 otherwise. So 90 picks 0, 270 picks 1, -90 picks 1 and
				// -270 picks 0.
				center = centers[ (angle > 180.0f && angle > 0.0f) || (angle <0.0f && angle > -180.0f) ? 1 : 0] ; 
			}
		}
	}
}
