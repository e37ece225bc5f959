// Stand-in for the Unity engine (UnityEngine): 2D colliders, rigidbodies, layer masks and plain box queries, no physics engine.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Layer index set used by queries; bit i stands for layer i.
	/// </summary>
	public struct LayerMask
	{
		private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>();

		private int m_mask;

		public int value { get { return m_mask; } set { m_mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }

		public static implicit operator LayerMask(int mask) { return new LayerMask { m_mask = mask }; }

		/// <summary>
		/// Index of a named layer, or -1 when no layer has that name.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			int index;
			return layerName != null && s_layers.TryGetValue(layerName, out index) ? index : -1;
		}

		static LayerMask()
		{
			ResetLayers();
		}

		internal static void AddLayer(string name, int index)
		{
			s_layers[name] = index;
		}

		/// <summary>
		/// Back to Unity's built-in layers only.
		/// </summary>
		internal static void ResetLayers()
		{
			s_layers.Clear();
			s_layers.Add("Default", 0);
			s_layers.Add("TransparentFX", 1);
			s_layers.Add("Ignore Raycast", 2);
			s_layers.Add("Water", 4);
			s_layers.Add("UI", 5);
		}
	}

	/// <summary>
	/// Base of the 2D colliders. Only box shapes exist here.
	/// </summary>
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		public bool isTrigger { get; set; }

		/// <summary>
		/// World-space box of the collider (no rotation).
		/// </summary>
		public abstract Bounds bounds { get; }

		/// <summary>
		/// True when both colliders take part in the scene and their boxes overlap or touch.
		/// </summary>
		public bool IsTouching(Collider2D collider)
		{
			return Physics2D.IsLive(this) && Physics2D.IsLive(collider) && Physics2D.Overlap(bounds, collider.bounds);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		/// <summary>
		/// Position plus offset scaled by the lossy scale; size scaled by its absolute value.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 position = transform.position;
				Vector3 scale = transform.lossyScale;
				Vector2 offset = this.offset;
				Vector2 size = this.size;
				return new Bounds(new Vector3(position.x + offset.x * scale.x, position.y + offset.y * scale.y, position.z),
					new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0f));
			}
		}
	}

	/// <summary>
	/// Holder of the body values the code sets and reads; nothing is simulated.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }

		public bool isKinematic { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }

		public Vector2 point { get; set; }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Collision2D
	{
		/// <summary>
		/// The other collider of the contact.
		/// </summary>
		public Collider2D collider { get; internal set; }

		/// <summary>
		/// This body's velocity less the other's: a body falling onto a still one gives the still
		/// one a positive y.
		/// </summary>
		public Vector2 relativeVelocity { get; internal set; }
	}

	/// <summary>
	/// Box queries over the live colliders and the per-frame trigger / collision messages.
	/// </summary>
	public static class Physics2D
	{
		/// <summary>
		/// Unity's default query mask: every layer but "Ignore Raycast".
		/// </summary>
		private const int DefaultRaycastLayers = ~(1 << 2);

		private static HashSet<(Collider2D, Collider2D)> s_triggerPairs = new HashSet<(Collider2D, Collider2D)>();
		private static HashSet<(Collider2D, Collider2D)> s_collisionPairs = new HashSet<(Collider2D, Collider2D)>();

		public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results)
		{
			Bounds area = new Bounds(new Vector3((pointA.x + pointB.x) / 2f, (pointA.y + pointB.y) / 2f, 0f),
				new Vector3(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y), 0f));
			int count = 0;
			foreach (Collider2D collider in LiveColliders())
			{
				if (count == results.Length)
					break;
				if (InMask(collider, DefaultRaycastLayers) && Overlap(area, collider.bounds))
					results[count++] = collider;
			}
			return count;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			return Cast(start, end - start, 1f, layerMask);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			float length = direction.magnitude;
			if (length == 0f)
				return new RaycastHit2D();
			return Cast(origin, new Vector2(direction.x / length, direction.y / length), distance, layerMask);
		}

		/// <summary>
		/// Nearest collider crossed by origin + t * delta for t in [0, maxT]; a collider holding the
		/// origin is hit at the origin.
		/// </summary>
		private static RaycastHit2D Cast(Vector2 origin, Vector2 delta, float maxT, int layerMask)
		{
			RaycastHit2D nearest = new RaycastHit2D();
			float nearestT = float.PositiveInfinity;
			foreach (Collider2D collider in LiveColliders())
			{
				if (!InMask(collider, layerMask))
					continue;
				Bounds box = collider.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				if (!Slab(origin.x, delta.x, box.min.x, box.max.x, ref enter, ref exit)
					|| !Slab(origin.y, delta.y, box.min.y, box.max.y, ref enter, ref exit))
					continue;
				float t = Mathf.Max(enter, 0f);
				if (enter > exit || exit < 0f || t > maxT || t >= nearestT)
					continue;
				nearestT = t;
				nearest.collider = collider;
				nearest.point = new Vector2(origin.x + delta.x * t, origin.y + delta.y * t);
			}
			return nearest;
		}

		private static bool Slab(float origin, float delta, float min, float max, ref float enter, ref float exit)
		{
			if (delta == 0f)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / delta, t2 = (max - origin) / delta;
			enter = Mathf.Max(enter, Mathf.Min(t1, t2));
			exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			return true;
		}

		/// <summary>
		/// Called by the engine host each frame before Update: sends the trigger enter / stay / exit
		/// messages and the collision enter message of overlapping collider pairs.
		/// </summary>
		internal static void Step()
		{
			List<Collider2D> colliders = new List<Collider2D>(LiveColliders());
			var triggerPairs = new HashSet<(Collider2D, Collider2D)>();
			var collisionPairs = new HashSet<(Collider2D, Collider2D)>();
			var enters = new List<(Collider2D, Collider2D)>();
			var stays = new List<(Collider2D, Collider2D)>();
			var collisions = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Bounds a = colliders[i].bounds;
				for (int j = i + 1; j < colliders.Count; j++)
				{
					// Colliders of one object never meet each other.
					if (colliders[i].gameObject == colliders[j].gameObject || !Overlap(a, colliders[j].bounds))
						continue;
					var pair = (colliders[i], colliders[j]);
					if (colliders[i].isTrigger || colliders[j].isTrigger)
					{
						triggerPairs.Add(pair);
						(s_triggerPairs.Contains(pair) ? stays : enters).Add(pair);
					}
					else if (Body(colliders[i]) != null || Body(colliders[j]) != null)
					{
						collisionPairs.Add(pair);
						if (!s_collisionPairs.Contains(pair))
							collisions.Add(pair);
					}
				}
			}
			var exits = new List<(Collider2D, Collider2D)>();
			foreach (var pair in s_triggerPairs)
				if (!triggerPairs.Contains(pair))
					exits.Add(pair);
			s_triggerPairs = triggerPairs;
			s_collisionPairs = collisionPairs;

			foreach (var pair in enters)
				SendPair(pair, "OnTriggerEnter2D");
			foreach (var pair in stays)
				SendPair(pair, "OnTriggerStay2D");
			foreach (var pair in exits)
				SendPair(pair, "OnTriggerExit2D");
			foreach (var (a, b) in collisions)
			{
				if (a != null && b != null)
					Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, relativeVelocity = Velocity(a) - Velocity(b) });
				if (a != null && b != null)
					Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, relativeVelocity = Velocity(b) - Velocity(a) });
			}
		}

		private static void SendPair((Collider2D, Collider2D) pair, string message)
		{
			// A collider destroyed by an earlier message takes part in no further message.
			if (pair.Item1 != null && pair.Item2 != null)
				Send(pair.Item1, message, pair.Item2);
			if (pair.Item1 != null && pair.Item2 != null)
				Send(pair.Item2, message, pair.Item1);
		}

		private static void Send(Collider2D receiver, string message, object argument)
		{
			receiver.gameObject.SendMessageToAll(message, argument);
		}

		private static Rigidbody2D Body(Collider2D collider)
		{
			return collider.GetComponent<Rigidbody2D>();
		}

		private static Vector2 Velocity(Collider2D collider)
		{
			Rigidbody2D body = Body(collider);
			return body != null ? body.velocity : Vector2.zero;
		}

		internal static bool IsLive(Collider2D collider)
		{
			return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		private static IEnumerable<Collider2D> LiveColliders()
		{
			foreach (Collider2D collider in Object.FindAllLive<Collider2D>())
				if (IsLive(collider))
					yield return collider;
		}

		private static bool InMask(Collider2D collider, int layerMask)
		{
			return (layerMask & (1 << collider.gameObject.layer)) != 0;
		}

		internal static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}
	}
}
