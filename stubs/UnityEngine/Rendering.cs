// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, meshes and particle systems as plain value holders (particle systems live for their timing); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
	}

	/// <summary>
	/// A movie that is always ready and plays nothing.
	/// </summary>
	public class MovieTexture : Texture
	{
		private AudioClip m_audioClip;

		public bool isReadyToPlay { get { return true; } }

		public AudioClip audioClip
		{
			get
			{
				if (m_audioClip == null)
					m_audioClip = new AudioClip { name = name };
				return m_audioClip;
			}
		}

		public void Play()
		{
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
		}

		/// <summary>
		/// A copy of the source's texture and values.
		/// </summary>
		public Material(Material source)
		{
			mainTexture = source.mainTexture;
			m_floats = new Dictionary<string, float>(source.m_floats);
		}

		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value)
		{
			m_floats[name] = value;
		}

		/// <summary>
		/// Last value given to SetFloat, else 0.
		/// </summary>
		public float GetFloat(string name)
		{
			float value;
			return m_floats.TryGetValue(name, out value) ? value : 0f;
		}
	}

	/// <summary>
	/// Copies nothing: there is no image.
	/// </summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	/// <summary>
	/// A sprite is only its pixel rect and its world-space bounds (pivot at the centre).
	/// </summary>
	public class Sprite : Object
	{
		internal Rect m_rect;
		internal float m_pixelsPerUnit = 100f;

		public Rect rect { get { return m_rect; } }

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f)); }
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		public Material material { get; set; }

		public int sortingLayerID { get; set; }

		public int sortingOrder { get; set; }

		/// <summary>
		/// World-space box of what is drawn; a point at the transform position by default.
		/// </summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>
		/// True when enabled, active, and the bounds meet the view of a live enabled camera.
		/// </summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				Bounds box = bounds;
				foreach (Camera camera in Object.FindAllLive<Camera>())
				{
					if (!camera.isActiveAndEnabled)
						continue;
					Vector3 position = camera.transform.position;
					float halfHeight = camera.orthographicSize, halfWidth = halfHeight * camera.aspect;
					if (box.min.x <= position.x + halfWidth && box.max.x >= position.x - halfWidth
						&& box.min.y <= position.y + halfHeight && box.max.y >= position.y - halfHeight)
						return true;
				}
				return false;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		/// <summary>
		/// The sprite bounds placed at the transform and scaled by its lossy scale.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 position = transform.position;
				if (sprite == null)
					return new Bounds(position, Vector3.zero);
				Vector3 scale = transform.lossyScale;
				Bounds local = sprite.bounds;
				return new Bounds(new Vector3(position.x + local.center.x * scale.x, position.y + local.center.y * scale.y, position.z),
					new Vector3(local.size.x * Mathf.Abs(scale.x), local.size.y * Mathf.Abs(scale.y), 0f));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }

		public Vector2[] uv { get; set; }

		public int[] triangles { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	/// <summary>
	/// A line through points given in the local space of its transform.
	/// </summary>
	public class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		public override Bounds bounds
		{
			get
			{
				if (m_positions.Length == 0)
					return base.bounds;
				Vector3 min = transform.TransformPoint(m_positions[0]), max = min;
				for (int i = 1; i < m_positions.Length; i++)
				{
					Vector3 point = transform.TransformPoint(m_positions[i]);
					min = new Vector3(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y), Mathf.Min(min.z, point.z));
					max = new Vector3(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y), Mathf.Max(max.z, point.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	/// <summary>
	/// Remembers its play state and the particles given to it; it draws nothing. It plays from
	/// Play, or when its object becomes active (play on awake). A playing system is alive for as
	/// long as it loops, else until duration and then its particles' startLifetime have passed
	/// since Play; particles set through SetParticles keep it alive too.
	/// </summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
		}

		private Particle[] m_particles = new Particle[0];
		private float m_playTime;

		public bool enableEmission { get; set; } = true;

		public bool isPlaying { get; private set; }

		public bool isPaused { get; private set; }

		/// <summary>Seconds it emits for, once started (the engine's default 5).</summary>
		public float duration { get; set; } = 5f;

		public bool loop { get; set; } = true;

		public float startLifetime { get; set; } = 5f;

		/// <summary>Most particles alive at once (the engine's default 1000).</summary>
		public int maxParticles { get; set; } = 1000;

		public void Play()
		{
			isPlaying = true;
			isPaused = false;
			m_playTime = Time.time;
		}

		public void Pause()
		{
			isPaused = isPlaying || isPaused;
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			isPaused = false;
		}

		public void Clear()
		{
			m_particles = new Particle[0];
		}

		public bool IsAlive()
		{
			return m_particles.Length > 0 || (isPlaying && (loop || Time.time < m_playTime + duration + startLifetime));
		}

		public int GetParticles(Particle[] particles)
		{
			int count = Mathf.Min(particles.Length, m_particles.Length);
			System.Array.Copy(m_particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new Particle[size];
			System.Array.Copy(particles, m_particles, size);
		}
	}
}
