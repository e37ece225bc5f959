// Stand-in for the Unity engine (UnityEngine): the Quaternion rotation type.
using System;

namespace UnityEngine
{
	/// <summary>A rotation stored as a unit quaternion.</summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>No rotation.</summary>
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>
		/// Rotation from Euler angles in degrees: z degrees around the z axis first, then x around x,
		/// then y around y (the engine's order).
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			double hx = euler.x * Math.PI / 360.0, hy = euler.y * Math.PI / 360.0, hz = euler.z * Math.PI / 360.0;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// Product of the three axis rotations: y * x * z.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		/// <summary>The Euler angles in degrees (same order as Euler), each within [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				// Entries of the rotation matrix that the angles are read from.
				double m02 = 2.0 * (x * z + y * w);
				double m22 = 1.0 - 2.0 * (x * x + y * y);
				double m10 = 2.0 * (x * y + z * w);
				double m11 = 1.0 - 2.0 * (x * x + z * z);
				double m12 = 2.0 * (y * z - x * w);
				double ax, ay, az;
				if (Math.Abs(m12) < 0.999999)
				{
					ax = Math.Asin(-m12);
					ay = Math.Atan2(m02, m22);
					az = Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: y and z turn about the same axis, so z is taken as 0.
					double m00 = 1.0 - 2.0 * (y * y + z * z);
					double m01 = 2.0 * (x * y - z * w);
					ax = m12 < 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
					ay = Math.Atan2(-m12 * m01, m00);
					az = 0.0;
				}
				return new Vector3(ToDegrees360(ax), ToDegrees360(ay), ToDegrees360(az));
			}
		}

		private static float ToDegrees360(double radians)
		{
			double degrees = radians * 180.0 / Math.PI;
			degrees -= Math.Floor(degrees / 360.0) * 360.0;
			float result = (float)degrees;
			return result >= 360f ? 0f : result;
		}
	}
}
