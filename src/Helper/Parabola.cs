/*
 * Models y = A(x - Vertex.x)² + Vertex.y with A fitted from one other point. For example, vertex
 * (0,0) and (2,8) give A = 2, FindY(1) = 2 and FindX(8) = 2.
 */
using UnityEngine;

namespace Pankapu.Helper
{
	public class Parabola
	{
		public Parabola (Vector2 vertex, Vector2 otherPoint)
		{
			this.Vertex = vertex;
			float deltax = otherPoint.x - vertex.x;
			this.A = (otherPoint.y - vertex.y) / (deltax * deltax);
		}

		public Vector2 Vertex
		{
			get;
			protected set;
		}

		public float A
		{
			get;
			protected set;
		}

		public float FindY(float x)
		{
			float deltax = (x - Vertex.x);

			return this.A * deltax * deltax + Vertex.y;
		}

		public float FindX(float y)
		{
			return Mathf.Sqrt ((y - Vertex.y) / this.A) + Vertex.x;
		}
	}
}
