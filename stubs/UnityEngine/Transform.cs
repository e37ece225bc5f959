// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local and world position/rotation/scale) and RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
		}

		#region Hierarchy

		/// <summary>Setting it keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_parent))
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;

			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			Lifecycle.OnHierarchyActiveChanged(gameObject, wasActive);
		}

		/// <summary>The direct child with that name, or null.</summary>
		public Transform FindChild(string name)
		{
			// Only direct children are compared, by exact name, so in this stub a path such as
			// "a/b" finds nothing, unlike Unity's Transform.Find, which follows slash-separated
			// paths.
			foreach (Transform child in m_children)
			{
				if (child.name == name)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>AddComponent&lt;RectTransform&gt;: the RectTransform takes this transform's place.</summary>
		internal void ReplaceWith(RectTransform replacement)
		{
			replacement.m_localPosition = m_localPosition;
			replacement.m_localRotation = m_localRotation;
			replacement.m_localScale = m_localScale;
			replacement.m_parent = m_parent;
			if (m_parent != null)
			{
				m_parent.m_children[m_parent.m_children.IndexOf(this)] = replacement;
			}
			foreach (Transform child in m_children)
			{
				child.m_parent = replacement;
				replacement.m_children.Add(child);
			}
			gameObject.m_transform = replacement;
			gameObject.m_components.Remove(this);
			m_destroyed = true;
		}

		#endregion

		#region Local and world values

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : Multiply(m_parent.rotation, m_localRotation); }
			set { m_localRotation = m_parent == null ? value : Multiply(Inverse(m_parent.rotation), value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>Product of the local scales up the hierarchy (rotation ignored).</summary>
		public Vector3 lossyScale
		{
			get
			{
				// In Unity, a rotated parent's scale is applied along the child's rotated axes;
				// here the scales are multiplied axis by axis.
				Vector3 scale = m_localScale;
				for (Transform t = m_parent; t != null; t = t.m_parent)
				{
					scale = new Vector3(scale.x * t.m_localScale.x, scale.y * t.m_localScale.y, scale.z * t.m_localScale.z);
				}
				return scale;
			}
		}

		/// <summary>Local point to world: scale, rotate, translate, then the same for each parent.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 scaled = new Vector3(point.x * m_localScale.x, point.y * m_localScale.y, point.z * m_localScale.z);
			Vector3 result = m_localPosition + Rotate(m_localRotation, scaled);
			return m_parent == null ? result : m_parent.TransformPoint(result);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = m_parent == null ? point : m_parent.InverseTransformPoint(point);
			return Divide(Rotate(Inverse(m_localRotation), local - m_localPosition), m_localScale);
		}

		#endregion

		#region Quaternion helpers

		private static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		private static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		private static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v + w t + q x t, with t = 2 (q x v).
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		/// <summary>Component-wise division; a zero scale gives 0.</summary>
		private static Vector3 Divide(Vector3 v, Vector3 scale)
		{
			return new Vector3(
				scale.x == 0f ? 0f : v.x / scale.x,
				scale.y == 0f ? 0f : v.y / scale.y,
				scale.z == 0f ? 0f : v.z / scale.z);
		}

		#endregion
	}

	/// <summary>
	/// UI transform. Anchors are taken as one point at the parent's pivot, so anchoredPosition is
	/// the local x/y and the rect is sizeDelta around the pivot.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_localPosition.x, m_localPosition.y); }
			set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(m_sizeDelta.x * m_pivot.x, m_sizeDelta.y * m_pivot.y); }
			set { SetOffsets(value, offsetMax); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(m_sizeDelta.x * (1f - m_pivot.x), m_sizeDelta.y * (1f - m_pivot.y)); }
			set { SetOffsets(offsetMin, value); }
		}

		public Rect rect
		{
			get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
		}

		private void SetOffsets(Vector2 min, Vector2 max)
		{
			m_sizeDelta = max - min;
			anchoredPosition = min + new Vector2(m_sizeDelta.x * m_pivot.x, m_sizeDelta.y * m_pivot.y);
		}
	}
}
