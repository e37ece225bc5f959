using Pankapu;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		static partial void AddPlatforms(LevelParts level)
		{
			PlatformParts.Build(level);
		}
	}

	/// <summary>
	/// The platforms of a level, high above the ground path (out of the way of the walk from the
	/// Start checkpoint to the EndPoint). Against the wall, at x -4..-2 and 2.2 above the ground,
	/// a moving platform waits for a jump onto it and lifts its rider to the sky walk (top at
	/// SkyTop). From left to right up there: the platform's landing; the loot above x -2..4 (see
	/// Scenes.Loot.cs); a breaking platform (x 4..6) and an instant-breaking one (x 7..9) bridging
	/// gaps; a spring (x 10..13) and a mushroom (x 15..18) lying a little lower in gaps, so one
	/// walks down onto them and jumps out; then a pool (x 18..27, its bottom 1.5 down) with water
	/// and a floating log. Where a breaking platform has broken, one drops back to the ground.
	/// </summary>
	public static class PlatformParts
	{
		/// <summary>Top of the sky walk.</summary>
		public const float SkyTop = 12.4f;

		/// <summary>Tag of the ground an aegis with InstantBreakPlatform breaks (MovableActor).</summary>
		private const string InstantBreakingTag = "InstantBreakingPlatform";

		public static void Build(LevelParts level)
		{
			AddMovingPlatform(level);
			AddSkyWalk(level);
			AddBreakingPlatforms(level);
			AddSpringPlatform(level);
			AddMushroomPlatform(level);
			AddWater(level);

			// The aegis that breaks instant-breaking platforms as soon as it is taken on one.
			level.Ardour.Data.InstantBreakPlatform = true;
		}

		/// <summary>A solid sky slab from x0 to x1 whose top is at top, with a Ground (actors standing on it are tracked).</summary>
		private static GameObject AddSkySlab(LevelParts level, string name, float x0, float x1, float top)
		{
			GameObject slab = level.AddSolid(name, new Rect(x0, top - 0.3f, x1 - x0, 0.3f), LevelParts.GroundLayer);
			slab.AddComponent<Ground>();
			return slab;
		}

		/// <summary>
		/// A platform 2 wide at rest at x -3 (top 2.4), started by the first landing on it: it
		/// rises 10 along its path, waits 2 s, goes back down, waits 1 s... and, once nobody has
		/// stood on it for 5 s, blinks its last 3 s and goes back to rest. Particle trails run up
		/// the path.
		/// </summary>
		private static void AddMovingPlatform(LevelParts level)
		{
			Vector3 rest = new Vector3(-3f, 2.3f, 0f);
			MovingPlatformPath path = null;
			level.Add("MovingPlatformPath", rest, go =>
			{
				path = go.AddComponent<MovingPlatformPath>();
				LevelParts.SetSerialized(path, "m_transform", go.transform);
				path.Points.Add(new MovingPlatformPath.Point { Index = 0, Position = Vector2.zero, PauseReverse = 1f });
				path.Points.Add(new MovingPlatformPath.Point { Index = 1, Position = new Vector2(0f, 10f), Pause = 2f });
				MovingPlatformPath.Edge edge = new MovingPlatformPath.Edge { Path = path, Point1 = 0, Point2 = 1, Type = MovingPlatformPath.Edge.EType.Line };
				// Distance and durations as the path editor stores them.
				edge.ComputeDistance();
				path.Edges.Add(edge);
			});

			level.Add("MovingPlatform", rest, go =>
			{
				go.layer = LevelParts.GroundLayer;
				go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.2f);
				MovingPlatform platform = go.AddComponent<MovingPlatform>();
				platform.Path = path;
				platform.Renderer = LevelParts.AddSprite(go, 2f, 0.2f);
				platform.GroundActiveTrigger = true;
				platform.IsActive = false;
				platform.ResetTimer = 5f;
			});

			// A trail emits for the 10 up the path (3.3 s at its speed 3).
			GameObject trail = LevelParts.Prefab("MovingPlatformTrail", go => LevelParts.AddParticles(go).ParticleSystems[0].duration = 3.3f);
			level.Add("MovingPlatformPathFX", rest, go =>
			{
				CrystalForestMovingPlatformPathFX fx = go.AddComponent<CrystalForestMovingPlatformPathFX>();
				fx.Path = path;
				fx.Prefab = trail.GetComponent<ParticleSystemController>();
			});
		}

		/// <summary>The sky walk between the platforms, and the pool's bottom and far wall.</summary>
		private static void AddSkyWalk(LevelParts level)
		{
			AddSkySlab(level, "SkyGround", -2f, 4f, SkyTop);
			AddSkySlab(level, "SkyGroundBetweenBreakings", 6f, 7f, SkyTop);
			AddSkySlab(level, "SkyGroundBeforeSpring", 9f, 10f, SkyTop);
			AddSkySlab(level, "SkyGroundBetweenSpringAndMushroom", 13f, 15f, SkyTop);
			AddSkySlab(level, "PoolBottom", 18f, 27f, SkyTop - 1.5f);
			level.AddSolid("PoolWall", new Rect(27f, SkyTop - 1.8f, 1f, 3f), LevelParts.WallLayer);
		}

		/// <summary>
		/// Two bridges flush with the sky walk: one fading out over 1 s once landed on and back
		/// 5 s later, one tagged for instant breaking (by an aegis with InstantBreakPlatform),
		/// back 5 s later.
		/// </summary>
		private static void AddBreakingPlatforms(LevelParts level)
		{
			level.Add("BreakingPlatform", new Vector3(5f, SkyTop - 0.15f, 0f), go =>
			{
				go.layer = LevelParts.GroundLayer;
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(2f, 0.3f);
				BreakingPlatform platform = go.AddComponent<BreakingPlatform>();
				platform.Collider = box;
				platform.SpriteRenderer = LevelParts.AddSprite(go, 2f, 0.3f);
			});

			level.Add("InstantBreakingPlatform", new Vector3(8f, SkyTop - 0.15f, 0f), go =>
			{
				go.layer = LevelParts.GroundLayer;
				go.tag = InstantBreakingTag;
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(2f, 0.3f);
				InstantBreakingPlatform platform = go.AddComponent<InstantBreakingPlatform>();
				platform.GroundColliders = new Collider2D[] { box };
				platform.SpriteRenderer = LevelParts.AddSprite(go, 2f, 0.3f);
			});
		}

		/// <summary>A spring 3 wide, its top bobbing about 0.25 under the sky walk; a landing makes it dip and settle.</summary>
		private static void AddSpringPlatform(LevelParts level)
		{
			level.Add("SpringPlatform", new Vector3(11.5f, SkyTop - 0.35f, 0f), go =>
			{
				go.layer = LevelParts.GroundLayer;
				go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.2f);
				go.AddComponent<SpringPlatform>();
				LevelParts.AddSprite(go, 3f, 0.2f);
			});
		}

		/// <summary>
		/// A mushroom 3 wide: its cap about 0.25 under the sky walk, bobbing at rest, dipping when
		/// landed on, its stem (3 high) stretching with it and spores emitted while it is stood on.
		/// </summary>
		private static void AddMushroomPlatform(LevelParts level)
		{
			Vector3 cap = new Vector3(16.5f, SkyTop - 0.35f, 0f);
			GameObject stem = level.Add("MushroomStem", cap + new Vector3(0f, -0.1f, 0f), go =>
			{
				LevelParts.AddSprite(go, 0.6f, 3f);
			});

			level.Add("MushroomPlatform", cap, go =>
			{
				go.layer = LevelParts.GroundLayer;
				go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.2f);
				LevelParts.AddSprite(go, 3f, 0.2f);
				UnderTheRootsMushroomPlatform mushroom = go.AddComponent<UnderTheRootsMushroomPlatform>();
				mushroom.Stem = stem.transform;
				mushroom.StemRenderer = stem.GetComponent<SpriteRenderer>();
				mushroom.StemHeight = 3f;
				level.Add("Spores", cap, spores =>
				{
					mushroom.SporesFX = LevelParts.AddParticles(spores);
					// Emits as long as someone stands on the cap: it does not switch itself off.
					mushroom.SporesFX.AutoDisable = false;
				}, go.transform);
			});
		}

		/// <summary>
		/// The pool: water 8 wide from x 18.5, its surface 0.3 under the sky walk (1.2 above the
		/// pool bottom), with a floating log riding its surface 5 from its left end.
		/// </summary>
		private static void AddWater(LevelParts level)
		{
			Vector3 surface = new Vector3(18.5f, SkyTop - 0.3f, 0f);
			GameObject log = level.Add("FloatingLog", surface + new Vector3(5f, 0f, 0f), go =>
			{
				go.AddComponent<WaterFloatingObject>();
				LevelParts.AddSprite(go, 1f, 0.3f);
			});

			level.Add("Water", surface, go =>
			{
				go.AddComponent<LineRenderer>();
				go.AddComponent<MeshFilter>();
				go.AddComponent<MeshRenderer>();
				Water water = go.AddComponent<Water>();
				water.Width = 8;
				water.Height = 1;
				// A point every 10 cm.
				water.PointsByPixel = 0.1f;
				water.FloatingObjects = new[] { log };
			});
		}
	}
}
