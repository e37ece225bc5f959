/*
 * Static geometry and tweening helpers: quadratic Bezier sampling and length, easing curves chosen
 * by an enum, and closest points on lines, circles and arcs. It also rebuilds a circle from a
 * chord and an angle, intersects segments for an even-odd polygon test, and converts a local rect
 * to world space. Several routines build on the lower-level ones here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pankapu.Helper
{
	public class Math
	{
		#region Known curve

		/// <summary>
		/// Samples precision points along the curve and sums the chord lengths between them. More
		/// points bring the sum closer to the true length from below.
		/// </summary>
		public static float ComputeApproximativeBezierCurveLength (Vector2 p1, Vector2 controlPoint, Vector2 p2, int precision)
		{		
			return ComputeApproximativeBezierCurveLength (GetBezierPointsV2 (p1, controlPoint, p2, precision));		
		}
		
		public static float ComputeApproximativeBezierCurveLength (Vector2[] bezierPoints)
		{		
			float length = 0f;	
			Vector2 lastPoint = bezierPoints [0];	
			for (int i = 1; i < bezierPoints.Length; i++)
			{			
				Vector2 p = bezierPoints [i];			
				length += Vector2.Distance (p, lastPoint);			
				lastPoint = p;		
			}		
			return length;	
		}
		
		public static Vector2 ComputeBezierPosition (Vector2 p0, Vector2 p1, Vector2 p2, float t)
		{		
			// Quadratic Bezier formula: t=0 gives p0, t=1 gives p2, and t=0.5 gives p0/4 + p1/2 +
			// p2/4.
			return ((1f - t) * (1f - t) * p0 + 2f * (1f - t) * t * p1 + t * t * p2);	
		}
		
		public static Vector3[] GetBezierPointsV3 (Vector3 p1, Vector3 controlPoint, Vector3 p2, int precision)
		{		
			Vector3[] points = new Vector3[precision];		
			for (int i = 0; i<precision; i++)
			{			
				// Dividing by precision - 1 spreads t evenly over 0 to 1 inclusive, so both
				// endpoints are in the array. For example, precision 5 gives t = 0, 0.25, 0.5,
				// 0.75 and 1.
				float t = i / (float)(precision - 1);			
				// Computed in 3D: the 2D ComputeBezierPosition would drop z.
				Vector3 p = (1f - t) * (1f - t) * p1 + 2f * (1f - t) * t * controlPoint + t * t * p2;			
				points [i] = p;		
			}		
			return points;	
		}
		
		public static Vector2[] GetBezierPointsV2 (Vector2 p1, Vector2 controlPoint, Vector2 p2, int precision)
		{		
			Vector2[] points = new Vector2[precision];		
			for (int i = 0; i<precision; i++)
			{			
				float t = i / (float)(precision - 1);			
				Vector2 p = ComputeBezierPosition (p1, controlPoint, p2, t);			
				points [i] = p;		
			}		
			return points;	
		}

		#endregion

		#region Ease Functions

		public enum EEasingType
		{
			Linear,
			QuadraticIn,
			QuadraticOut,
			QuadraticInOut,
			ExponentialIn,
			ExponentialOut,
			ExponentialInOut,
			CubicIn,
			CubicOut,
			CubicInOut
		}

		/// <summary>
		/// All curves take (time, start, change, duration) and go from near startValue at time 0 to
		/// startValue + modifier at time duration. snapValue first clamps the time into [0,
		/// duration]. An enum value with no case throws NotImplementedException.
		/// </summary>
		public static float Ease (EEasingType easingType, float timeProgress, float startValue, float modifier, float duration, bool snapValue = true)
		{
			switch (easingType)
			{
				case EEasingType.CubicIn:
					return EaseInCubic (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.CubicOut:
					return EaseOutCubic (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.CubicInOut:
					return EaseInOutCubic (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.ExponentialIn:
					return EaseInExpo (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.ExponentialOut:
					return EaseOutExpo (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.ExponentialInOut:
					return EaseInOutExpo (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.QuadraticIn:
					return EaseInQuad (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.QuadraticOut:
					return EaseOutQuad (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.QuadraticInOut:
					return EaseInOutQuad (timeProgress, startValue, modifier, duration, snapValue);
				case EEasingType.Linear:
					return Linear (timeProgress, startValue, modifier, duration, snapValue);
				default:
					throw new NotImplementedException ();
			}
		}

		public static float Linear(float timeProgress, float startValue, float modifier, float duration, bool snapValue = true)
		{
			// Clamped example: t=3, d=2, c=10, b=5 clamps t to 2 and returns 10*2/2 + 5 = 15.
			return modifier * (snapValue ? Mathf.Max (0, Mathf.Min (duration, timeProgress)) : timeProgress) / duration + startValue;
		}

		public static float EaseInQuad (float timeProgress, float startValue, float modifier, float duration, bool snapValue = true)
		{
			if(snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			// Normalizes time to 0..1. For example, t=1, d=2, c=10 gives 0.5 and 10*0.25 = 2.5, a
			// quarter of the change at half time.
			timeProgress = timeProgress / duration;
			return modifier*timeProgress * timeProgress + startValue;
		}

		public static float EaseOutQuad (float timeProgress, float startValue /* b */, float modifier /*c*/, float duration /*d*/, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			timeProgress = timeProgress / duration;
			// Equals c(2t - t²), which starts fast and has zero slope at the end. Half time gives
			// 0.75c.
			return -modifier * timeProgress * (timeProgress - 2) + startValue;
		}

		public static float EaseInOutQuad (float timeProgress, float startValue /* b */, float modifier /*c*/, float duration /*d*/, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			// Time is counted in half-durations, so values below 1 are the first half, which uses
			// an ease-in scaled to c/2.
			timeProgress = timeProgress / (duration / 2);
			if (timeProgress < 1)
			{
				return modifier / 2 * timeProgress * timeProgress + startValue;
			}

			// The second half is shifted back to 0..1 and mirrored. For example, d=2, t=1.5
			// becomes 0.5, and -c/2*(0.5*-1.5 - 1) = 0.875c.
			timeProgress--;
			return -modifier / 2 * (timeProgress * (timeProgress - 2) - 1) + startValue;
		}

		public static float EaseInExpo (float timeProgress /* t */, float startValue /* b */, float modifier /*c*/, float duration /*d*/, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			// The power reaches 1 at t=d but is 2^-10 at t=0, so the curve starts at b + c/1024
			// rather than exactly b.
			return modifier * Mathf.Pow (2, 10 * (timeProgress / duration - 1)) + startValue;
		}

		public static float EaseOutExpo (float timeProgress, float startValue /* b */, float modifier /*c*/, float duration /*d*/, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			return modifier * (-Mathf.Pow (2, -10 * timeProgress / duration) + 1) + startValue;
		}

		public static float EaseInOutExpo (float timeProgress, float startValue /* b */, float modifier /*c*/, float duration /*d*/, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			// Same half-duration split as EaseInOutQuad. Both halves give c/2 at the midpoint.
			timeProgress = timeProgress / (duration / 2);
			if (timeProgress < 1)
			{
				return modifier / 2 * Mathf.Pow (2, 10 * (timeProgress - 1)) + startValue;
			}

			timeProgress--;
			return modifier / 2 * (-Mathf.Pow (2, -10 * timeProgress) + 2) + startValue;
		}

		public static float EaseInCubic (float timeProgress, float startValue, float modifier, float duration, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			timeProgress = timeProgress / duration;
			return modifier * timeProgress * timeProgress * timeProgress + startValue;
		}

		public static float EaseOutCubic (float timeProgress, float startValue, float modifier, float duration, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			timeProgress = timeProgress / duration;
			// Shifting t to t-1 gives (t-1)³+1, which runs from 0 to 1 and flattens at the end.
			// Half time gives 0.875c.
			timeProgress--;
			return modifier * (timeProgress * timeProgress * timeProgress + 1) + startValue;
		}

		public static float EaseInOutCubic (float timeProgress, float startValue, float modifier, float duration, bool snapValue = true)
		{
			if (snapValue)
				timeProgress = Mathf.Max (0, Mathf.Min (duration, timeProgress));

			timeProgress = timeProgress / (duration / 2);
			if (timeProgress < 1)
			{
				return modifier / 2 * timeProgress * timeProgress * timeProgress + startValue;
			}

			// Shifting by -2 makes (t-2)³+2 run from 1 at the midpoint to 2 at the end, that is,
			// from c/2 to c.
			timeProgress = timeProgress - 2;
			return modifier / 2 * (timeProgress * timeProgress * timeProgress + 2) + startValue;
		}

		#endregion

		/// <summary>
		/// Projects P onto AB using only x and y, with t = (AP·AB)/|AB|². The returned z is
		/// interpolated between A and B. For example, A (0,0), B (4,0), P (1,3) gives t = 0.25 and
		/// the point (1,0). segmentClamp keeps t within [0,1].
		/// </summary>
		public static Vector3 GetClosestPointOnLine(Vector3 A, Vector3 B, Vector3 P, bool segmentClamp)
		{
			Vector3 AP = P - A;
			Vector3 AB = B - A;
			float ab2 = AB.x*AB.x + AB.y*AB.y;
			float ap_ab = AP.x*AB.x + AP.y*AB.y;
			float t = ap_ab / ab2;

			if (segmentClamp) 
			{
				if (t < 0.0f) 
				{
					t = 0.0f;
				} else if (t > 1.0f) {
					t = 1.0f;
				}
			}
 
			return A + AB * t;
		}

		public static Vector3 GetClosestPointOnCircle(Vector3 center, float radius, Vector3 P)
		{
			var delta = P - center;
			// Moves from the center toward P by exactly radius, whether P lies inside or outside
			// the circle.
			return center + delta / delta.magnitude * radius;
		}

		/// <summary>
		/// Works in the xy plane. P counts as on the arc through intermediate when its signed turns
		/// to pt1 and pt2 match those of intermediate; it is then projected onto the circle.
		/// Otherwise, the endpoint nearer in angle is returned.
		/// </summary>
		public static Vector3 GetClosestPointOnArc (Vector3 pt1, Vector3 intermediate, Vector3 pt2, Vector3 center, float radius, Vector3 P)
		{
			// Convert differences to angles (in degrees)
			float theta1 = Mathf.Atan2 (pt1.y - center.y, pt1.x - center.x) * Mathf.Rad2Deg;
			float theta2 = Mathf.Atan2 (pt2.y - center.y, pt2.x - center.x) * Mathf.Rad2Deg;
			float theta3 = Mathf.Atan2 (intermediate.y - center.y, intermediate.x - center.x) * Mathf.Rad2Deg;
			float theta4 = Mathf.Atan2 (P.y - center.y, P.x - center.x) * Mathf.Rad2Deg;

			// DeltaAngle gives the signed shortest difference in [-180, 180], so its sign shows
			// which side of an endpoint an angle lies on.
			float delta1to3 = Mathf.DeltaAngle (theta3, theta1);
			float delta2to3 = Mathf.DeltaAngle (theta3, theta2);
			float delta4to1 = Mathf.DeltaAngle (theta4, theta1);
			float delta4to2 = Mathf.DeltaAngle(theta4, theta2);

			if (Mathf.Sign (delta1to3) == Mathf.Sign (delta4to1) && Mathf.Sign (delta2to3) == Mathf.Sign (delta4to2)) {
				return GetClosestPointOnCircle (center, radius, P);
			} else {
				if (Mathf.Abs (delta4to1) < Mathf.Abs(delta4to2))
					return pt1;
				else
					return pt2;
			}
		}

		/// <summary>
		/// Centers are appended to the caller's list, which is never cleared here.
		/// </summary>
		public static void FindCircleRadiusAndCenters(Vector2 pt1, Vector2 pt2, float angle, out float radius, ref List<Vector2> results)
		{
			radius = FindCircleRadius (pt1, pt2, angle);
			FindCircleCenters (pt1, pt2, radius, ref results);
		}

		public static float FindCircleRadius(Vector2 pt1, Vector2 pt2, float angle)
		{
			// angle is the central angle over the chord. Since cos((180-angle)/2) = sin(angle/2),
			// the radius is half the chord divided by sin(angle/2). For example, points 2 apart at
			// 90 degrees give 1/cos 45 ≈ 1.414.
			angle = (180f - angle) / 2f;
			return Mathf.Abs((pt1 - pt2).magnitude / 2f / Mathf.Cos (angle * Mathf.Deg2Rad));
		}

		public static void FindCircleCenters(Vector2 pt1, Vector2 pt2, float radius, ref List<Vector2> results)
		{
			float distance = Vector2.Distance (pt1, pt2);
			Vector2 middle = (pt1 + pt2) / 2f;

			// Points at least a diameter apart yield a single center, the midpoint.
			if (distance >= radius * 2)
			{
				results.Add (middle);
			}
			else
			{
				// Pythagoras on the half chord gives the distance of each center from the midpoint
				// along the perpendicular bisector. For example, radius 5 and points 6 apart give
				// 4.
				float centerDistance = Mathf.Sqrt (Mathf.Pow (radius, 2) - Mathf.Pow (distance/2, 2));

				// The perpendicular unit vector times centerDistance.
				float xDelta = centerDistance * (pt1.y - pt2.y) / distance;
				float yDelta = centerDistance * (pt2.x - pt1.x) / distance;

				results.Add (new Vector2 (middle.x + xDelta, middle.y + yDelta));
				results.Add (new Vector2 (middle.x - xDelta, middle.y - yDelta));
			}
		}

		public static bool LinesIntersection(Vector2 PointA1, Vector2 PointA2, Vector2 PointB1, Vector2 PointB2, bool clamp, out Vector2 result)
		{
			// Cross product of the two directions. Zero means the lines are parallel or collinear,
			// and the method returns false.
			float denom = (PointB2.y - PointB1.y) * (PointA2.x - PointA1.x) - (PointB2.x - PointB1.x) * (PointA2.y - PointA1.y);
			
			// Lines are parallel
			if (denom == 0)
			{
				result = Vector2.zero;
				return false;
			}

			// q is the intersection's parameter along A, with 0 at PointA1 and 1 at PointA2. With
			// clamp, r is the parameter along B, and both must lie in [0,1].
			float q = ((PointB2.x - PointB1.x) * (PointA1.y - PointB1.y) - (PointB2.y - PointB1.y) * (PointA1.x - PointB1.x)) / denom;
			
			if (clamp)
			{
				float r = ((PointA2.x - PointA1.x) * (PointA1.y - PointB1.y) - (PointA2.y - PointA1.y) * (PointA1.x - PointB1.x)) / denom;
				// Outside segment ranges
				if (q < 0 || q > 1 || r < 0 || r > 1)
				{
					result = Vector2.zero;
					return false;
				}
			}

			result = PointA1 + q * (PointA2 - PointA1);
			return true;
		}


		/// <summary>
		/// Even-odd test: counts the edges crossed by a horizontal segment from the bounding box's
		/// left side to the point, and an odd count means inside. Fewer than two vertices, or a
		/// point outside the box, gives false.
		/// </summary>
		public static bool PolygonContainsPoint(List<Vector2> polygon, Vector2 point)
		{
			if (polygon.Count < 2)
				return false;

			float minX = float.PositiveInfinity;
			float maxX = float.NegativeInfinity;
			float minY = float.PositiveInfinity;
			float maxY = float.NegativeInfinity;

			for(int i=0; i<polygon.Count; i++)
			{
				Vector2 p = polygon[i];

				minX = Mathf.Min(minX, p.x);
				maxX = Mathf.Max(maxX, p.x);
				minY = Mathf.Min(minY, p.y);
				maxY = Mathf.Max(maxY, p.y);
			}

			if (point.x < minX || point.x > maxX || point.y < minY || point.y > maxY) return false;

			int intersections = 0;
			Vector2 start = new Vector2(minX, point.y);
			// next is always the vertex after pi, wrapping to 0 so the last edge closes the
			// polygon.
			int next = 1;

			for (int pi = 0; pi < polygon.Count; pi++)
			{
				Vector2 intersection;
				// An edge parallel to the horizontal segment reports no crossing.
				if (LinesIntersection(polygon[pi], polygon[next], start, point, true, out intersection))
				{
					intersections++;
				}
				next++;
				if (next == polygon.Count)
					next = 0;
			}

			bool isInside = ((intersections & 1) == 1);
			return isInside;
		}

		/// <summary>
		/// Treats the rect's x and y as a local center. It transforms that center to world space,
		/// scales the size by the absolute lossy scale, then moves back half the size so x and y
		/// become the minimum corner. For example, width 2 at scale 3 gives width 6 and x = center
		/// - 3.
		/// </summary>
		public static Rect ConvertFromLocalToWorldSpace(Transform transform, Rect source)
		{
			Vector3 localPosition = new Vector3(source.x, source.y, 0f);

			Vector2 localSize = new Vector2 (source.width * Mathf.Abs(transform.lossyScale.x), source.height * Mathf.Abs(transform.lossyScale.y));

			Rect result = new Rect();

			result.position = transform.TransformPoint(localPosition);
			result.size = localSize;

			result.x -= localSize.x / 2;
			result.y -= localSize.y / 2;

			return result;
		}
	}
}
