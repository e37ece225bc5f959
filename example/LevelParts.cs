using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EngineHost;
using Pankapu;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// A level scene while it is being built (see Scenes.Level.cs): what the base holds and what
	/// the other parts (combat, enemies, loot, story, HUD, pause, effects, machines) join to.
	/// Everything is inactive until the level is complete; then the roots are activated in the
	/// order they were added and the level root last, so every Awake finds its fields set.
	/// </summary>
	public class LevelParts
	{
		#region Layers

		/// <summary>Solid ground (GravityActorMovementBehaviour.GroundMask, ray casts).</summary>
		public const int GroundLayer = 8;

		/// <summary>Solid walls; in the movement's GroundMask too.</summary>
		public const int WallLayer = 9;

		/// <summary>The player's body and ActorCollider; left out of the ground mask.</summary>
		public const int PlayerLayer = 10;

		/// <summary>Ground and wall layers: what actors stand on and are stopped by.</summary>
		public static LayerMask SolidMask
		{
			get { return (1 << GroundLayer) | (1 << WallLayer); }
		}

		#endregion

		#region Parts

		/// <summary>Name of the scene being built.</summary>
		public string Name;

		/// <summary>Scene the EndPoint leads to.</summary>
		public string NextLevel;

		/// <summary>Parent of the level's objects (player, ground, checkpoints, camera...).</summary>
		public GameObject Root;

		/// <summary>
		/// The lasting root (GameScene, kept across loads) holding the level's kept parts; the
		/// title's DestroySingleton destroys it, and them with it.
		/// </summary>
		public Transform GameScene;

		public InGameDialogManager Dialogs;
		public Pankapu.HUD.HUD Hud;
		public GameCamera Camera;

		public Player Player;
		public PlayerAnimator Animator;
		public GravityActorMovementBehaviour Movement;
		public Aegis Bravery;
		public Aegis Ardour;

		/// <summary>The player's ActorCollider (what trigger zones' conditions look for).</summary>
		public ActorCollider PlayerCollider;

		public Checkpoint[] Checkpoints;
		public EndPoint EndPoint;

		private readonly List<GameObject> m_roots = new List<GameObject>();

		#endregion

		#region Building

		/// <summary>
		/// A root object of its own (singletons kept across loads), or under parent (GameScene),
		/// built inactive: setup adds its components and children; it is activated with the level,
		/// after the roots added before it.
		/// </summary>
		public GameObject AddRoot(string name, Action<GameObject> setup, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.parent = parent;
			setup(go);
			m_roots.Add(go);
			return go;
		}

		/// <summary>
		/// An object of the level at a world position, under Root (or parent); setup adds its
		/// components. It wakes up when the level is activated.
		/// </summary>
		public GameObject Add(string name, Vector3 position, Action<GameObject> setup, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent != null ? parent : Root.transform;
			go.transform.position = position;
			setup(go);
			return go;
		}

		/// <summary>A solid box on a layer (GroundLayer or WallLayer) covering area.</summary>
		public GameObject AddSolid(string name, Rect area, int layer)
		{
			return Add(name, new Vector3(area.x + area.width / 2f, area.y + area.height / 2f, 0f), go =>
			{
				go.layer = layer;
				go.AddComponent<BoxCollider2D>().size = new Vector2(area.width, area.height);
			});
		}

		/// <summary>A trigger box of width x height on the object, centred on it.</summary>
		public static BoxCollider2D AddTrigger(GameObject go, float width, float height)
		{
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.isTrigger = true;
			return box;
		}

		/// <summary>A trigger box of width x height standing on the object's position (its bottom edge there).</summary>
		public static BoxCollider2D AddStandingTrigger(GameObject go, float width, float height)
		{
			BoxCollider2D box = AddTrigger(go, width, height);
			box.offset = new Vector2(0f, height / 2f);
			return box;
		}

		/// <summary>A sprite of width x height units on the object.</summary>
		public static SpriteRenderer AddSprite(GameObject go, float width, float height)
		{
			SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = Host.CreateSprite(new Rect(0f, 0f, width * 100f, height * 100f));
			return renderer;
		}

		/// <summary>Particles on the object, a short burst (see Burst), turning it off once played.</summary>
		public static ParticleSystemController AddParticles(GameObject go)
		{
			ParticleSystemController controller = go.AddComponent<ParticleSystemController>();
			controller.ParticleSystems = new[] { Burst(go.GetComponent<ParticleSystem>()) };
			return controller;
		}

		/// <summary>The system made a short burst: 0.5 s of emission, its particles living 0.5 s more.</summary>
		public static ParticleSystem Burst(ParticleSystem system)
		{
			system.loop = false;
			system.duration = 0.5f;
			system.startLifetime = 0.5f;
			return system;
		}

		/// <summary>
		/// An Animator on the object whose controller plays clips (the first is the entry state);
		/// the bool parameter, if any, leads to trueState when it turns true.
		/// </summary>
		public static Animator AddAnimator(GameObject go, string parameter, string trueState, params AnimationClip[] clips)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController { animationClips = clips };
			if (parameter != null)
				controller.boolTransitions.Add(parameter, trueState);
			Animator animator = go.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
			return animator;
		}

		/// <summary>Activates the roots, then the level root.</summary>
		internal void Activate()
		{
			foreach (GameObject root in m_roots)
			{
				root.SetActive(true);
			}
			Root.SetActive(true);
		}

		#endregion

		#region Assets

		private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

		/// <summary>
		/// The prefab of that name, built once by build (an asset: no messages, kept across loads,
		/// rebuilt after an engine reset); Instantiate it for live copies.
		/// </summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			GameObject prefab;
			if (!s_prefabs.TryGetValue(name, out prefab) || prefab == null)
			{
				prefab = Host.CreatePrefab(name);
				build(prefab);
				s_prefabs[name] = prefab;
			}
			return prefab;
		}

		/// <summary>A child of a prefab under construction.</summary>
		public static GameObject PrefabChild(GameObject prefab, string name)
		{
			GameObject child = Host.CreatePrefab(name);
			child.transform.SetParent(prefab.transform, false);
			return child;
		}

		/// <summary>The placeholder skeleton shipped as Resources/Spine/&lt;name&gt;.json.</summary>
		public static Spine.SkeletonData Skeleton(string name)
		{
			return Spine.SkeletonData.FromJson(File.ReadAllText(Path.Combine(Host.ResourcesPath, "Spine", name + ".json")));
		}

		/// <summary>A blank sound clip.</summary>
		public static AudioClip Clip(string name)
		{
			return new AudioClip { name = name };
		}

		/// <summary>An animation clip of length seconds (an Animator's state); eventAtEnd, if any, is called at its end.</summary>
		public static AnimationClip Animation(string name, float length = 0f, bool loop = false, string eventAtEnd = null)
		{
			AnimationClip clip = new AnimationClip { name = name, length = length, isLooping = loop };
			if (eventAtEnd != null)
				clip.events = new[] { new AnimationEvent { functionName = eventAtEnd, time = length } };
			return clip;
		}

		/// <summary>Sets a private [SerializeField] field, as the scene's serialized data would.</summary>
		public static void SetSerialized(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		#endregion
	}
}
