// Stand-in for the Unity engine (UnityEngine): the Rect and Bounds value types.
namespace UnityEngine
{
	/// <summary>A 2D axis-aligned rectangle given by its minimum corner (x, y) and its size.</summary>
	public struct Rect
	{
		private float m_x;
		private float m_y;
		private float m_width;
		private float m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		/// <summary>Setting it moves the rectangle; the size is kept.</summary>
		public Vector2 position { set { m_x = value.x; m_y = value.y; } }
		public Vector2 size { get { return new Vector2(m_width, m_height); } set { m_width = value.x; m_height = value.y; } }

		/// <summary>The corner (x, y).</summary>
		public Vector2 min { get { return new Vector2(m_x, m_y); } }
		/// <summary>The corner (x + width, y + height).</summary>
		public Vector2 max { get { return new Vector2(m_x + m_width, m_y + m_height); } }

		/// <summary>True when the interiors share some area; rectangles that only touch do not overlap.</summary>
		public bool Overlaps(Rect other)
		{
			return other.max.x > min.x && other.min.x < max.x && other.max.y > min.y && other.min.y < max.y;
		}
	}

	/// <summary>A 3D axis-aligned box given by its center and its size.</summary>
	public struct Bounds
	{
		private Vector3 m_center;
		private Vector3 m_size;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_center = center;
			m_size = size;
		}

		public Vector3 center { get { return m_center; } }
		public Vector3 size { get { return m_size; } }
		/// <summary>center - size / 2.</summary>
		public Vector3 min { get { return m_center - m_size * 0.5f; } }
		/// <summary>center + size / 2.</summary>
		public Vector3 max { get { return m_center + m_size * 0.5f; } }
	}
}
