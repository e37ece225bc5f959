using System.Collections.Generic;
using EngineHost;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The level's effects and screen fitting, each where its job shows it: on the player (shadow,
	/// burn particles, hit tint, the aegis displays' hit sparks and FX), in the scenery (the sky
	/// fitted to the camera, parallax layers, a tiled hill band and a tiled tree behind the wall),
	/// the darken and distortion cameras following the main camera, and a UI canvas fitted to the
	/// screen and to the letterboxed camera.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>Parallax speed of the far layer (1 moves with the world, 0 stays on screen).</summary>
		public static readonly Vector2 FarLayerSpeed = new Vector2(0.2f, 0.5f);

		/// <summary>The UI's reference size: the background image's own size.</summary>
		public static readonly Vector2 BackgroundSize = new Vector2(1920f, 1080f);

		static partial void AddEffects(LevelParts level)
		{
			AddPlayerEffects(level);
			AddAegisDisplays(level);
			AddEffectsScenery(level);
			AddCameraEffects(level);
			AddFittedInterface(level);
		}

		/// <summary>The shadow on the ground below the player, its burn particles, a red hit tint.</summary>
		private static void AddPlayerEffects(LevelParts level)
		{
			Transform player = level.Player.transform;
			level.Add("Shadow", player.position, go =>
			{
				go.AddComponent<SpriteRenderer>().sprite = Host.CreateSprite(new Rect(0f, 0f, 120f, 30f));
				ActorShadow shadow = go.AddComponent<ActorShadow>();
				shadow.Actor = level.Player;
				shadow.GravityBehaviour = level.Movement;
			}, player);

			level.Add("BurnFX", player.position + new Vector3(0f, 0.9f, 0f), go =>
			{
				BurnFX burn = go.AddComponent<BurnFX>();
				burn.Actor = level.Player;
				// Plays while burning, stops when the burn ends: it stays active.
				burn.AutoDisable = false;
				burn.ParticleSystems = new[] { go.GetComponent<ParticleSystem>() };
			}, player);

			level.Animator.HitTint = new Color(1f, 0.2f, 0.2f, 1f);
		}

		/// <summary>
		/// The aegis displays under the player's Display: pooled hit sparks and blocked-hit FX where
		/// the player's weapons land, the bow and dodge FX. Every FX is a particle controller that
		/// disables itself once its particles are gone.
		/// </summary>
		private static void AddAegisDisplays(LevelParts level)
		{
			Transform display = level.Animator.transform;
			level.Add("BraveryFX", display.position, go =>
			{
				BraveryAegisDisplay bravery = go.AddComponent<BraveryAegisDisplay>();
				bravery.Player = level.Player;
				bravery.BraveryHitFX = new[] { EffectPrefab("BraveryHitFX1"), EffectPrefab("BraveryHitFX2") };
				bravery.HitBlockedFX = EffectPrefab("BraveryHitBlockedFX");
			}, display);

			level.Add("ArdourFX", display.position, go =>
			{
				ArdourAegisDisplay ardour = go.AddComponent<ArdourAegisDisplay>();
				ardour.Player = level.Player;
				ardour.ArdourAegis = level.Ardour;
				ardour.DodgeToLeftFX = EffectObject(level, go, "DodgeToLeftFX");
				ardour.DodgeToLeftStopFX = EffectObject(level, go, "DodgeToLeftStopFX");
				ardour.DodgeToRightFX = EffectObject(level, go, "DodgeToRightFX");
				ardour.DodgeToRightStopFX = EffectObject(level, go, "DodgeToRightStopFX");
				ardour.BowFirstAttackLeftFX = EffectObject(level, go, "BowFirstAttackLeftFX");
				ardour.BowFirstAttackLeftSmokeFX = EffectObject(level, go, "BowFirstAttackLeftSmokeFX");
				ardour.BowFirstAttackRightFX = EffectObject(level, go, "BowFirstAttackRightFX");
				ardour.BowFirstAttackRightSmokeFX = EffectObject(level, go, "BowFirstAttackRightSmokeFX");
				ardour.BowSecondAttackLeftFX = EffectObject(level, go, "BowSecondAttackLeftFX");
				ardour.BowSecondAttackRightFX = EffectObject(level, go, "BowSecondAttackRightFX");
				ardour.BowThirdAttackLeftFX = EffectObject(level, go, "BowThirdAttackLeftFX");
				ardour.BowThirdAttackRightFX = EffectObject(level, go, "BowThirdAttackRightFX");
				ardour.BowThirdAttackLandingLeftFX = EffectObject(level, go, "BowThirdAttackLandingLeftFX");
				ardour.BowThirdAttackLandingRightFX = EffectObject(level, go, "BowThirdAttackLandingRightFX");
				ardour.HitFX = new[] { EffectPrefab("ArdourHitFX") };
				ardour.HitBlockedFX = EffectPrefab("ArdourHitBlockedFX");
			}, display);
		}

		/// <summary>A particle effect prefab that disables itself once its particles are gone.</summary>
		private static GameObject EffectPrefab(string name)
		{
			return LevelParts.Prefab(name, go => LevelParts.AddParticles(go));
		}

		/// <summary>An inactive particle effect under parent, switched on by its display.</summary>
		private static GameObject EffectObject(LevelParts level, GameObject parent, string name)
		{
			return LevelParts.AddParticles(LevelBase.AddFX(level, parent, name, Vector3.zero)).gameObject;
		}

		/// <summary>
		/// Behind the level: the sky fitted to the camera, a far parallax layer, a band of hills
		/// tiled three times that moves at half speed and loops, and a tree tiled behind the wall.
		/// </summary>
		private static void AddEffectsScenery(LevelParts level)
		{
			level.Add("Sky", new Vector3(0f, 0f, 50f), go =>
			{
				SpriteRenderer renderer = AddBackdrop(go, Host.CreateSprite(new Rect(0f, 0f, 2048f, 1024f)), -100);
				go.AddComponent<FullscreenSprite>().Renderer = renderer;
			});

			level.Add("FarLayer", new Vector3(0f, 3f, 40f), go =>
			{
				AddBackdrop(go, Host.CreateSprite(new Rect(0f, 0f, 4000f, 600f)), -90);
				AddParallax<Parallax>(level, go, FarLayerSpeed);
			});

			level.Add("Hills", new Vector3(-9.6f, 1f, 30f), go =>
			{
				Sprite hill = Host.CreateSprite(new Rect(0f, 0f, 1920f, 400f));
				SpriteRenderer renderer = AddBackdrop(go, hill, -80);

				// The editor's tiling tool laid the band out; the scene keeps its copies.
				SpriteTiler tiler = go.AddComponent<SpriteTiler>();
				LevelParts.SetSerialized(tiler, "m_tile", new Vector2(3f, 1f));
				tiler.Refresh();

				SpriteParallax parallax = AddParallax<SpriteParallax>(level, go, new Vector2(0.5f, 1f));
				parallax.Renderer = renderer;
				Vector2 tile = hill.bounds.size;
				LevelParts.SetSerialized(parallax, "m_spriteSize", tile);
				LevelParts.SetSerialized(parallax, "m_tiles", new Vector2(3f, 1f));
				LevelParts.SetSerialized(parallax, "m_size", new Vector2(tile.x * 3f, tile.y));
				LevelParts.SetSerialized(parallax, "m_horizontalLoop", true);
			});

			AddTiledTree(level, new Vector3(-7f, 0f, 5f));
		}

		/// <summary>
		/// A tree behind the wall as the tree tool left it: a bottom, Tile trunk pieces and a top,
		/// with its collider along the trunk.
		/// </summary>
		private static void AddTiledTree(LevelParts level, Vector3 position)
		{
			level.Add("Tree", position, go =>
			{
				TreeTiler tree = go.AddComponent<TreeTiler>();
				tree.Tile = 3;
				tree.TileOffset = 0f;
				tree.BottomOffset = new Vector2(0f, 0.5f);
				tree.TopOffset = new Vector2(0f, 1f);
				tree.BottomSprite = Host.CreateSprite(new Rect(0f, 0f, 200f, 100f));
				tree.LoopSprites = new List<Sprite> { Host.CreateSprite(new Rect(0f, 0f, 100f, 200f)) };
				tree.TopSprite = Host.CreateSprite(new Rect(0f, 0f, 300f, 200f));

				float trunk = tree.LoopSprites[0].bounds.size.y + tree.TileOffset;
				float start = tree.BottomOffset.y + tree.BottomSprite.bounds.size.y / 2f + trunk / 2f;
				List<GameObject> pieces = new List<GameObject>();
				for (int i = 0; i < tree.Tile; i++)
				{
					pieces.Add(TiledTreePiece(level, go, "Trunk" + i, tree.LoopSprites[0], new Vector2(0f, start + i * trunk)));
				}
				GameObject bottom = TiledTreePiece(level, go, "Bottom", tree.BottomSprite, tree.BottomOffset);
				GameObject top = TiledTreePiece(level, go, "Top", tree.TopSprite, new Vector2(tree.TopOffset.x, start + tree.Tile * trunk + tree.TopOffset.y));

				BoxCollider2D box = go.GetComponent<BoxCollider2D>();
				box.size = new Vector2(1f, tree.Tile * trunk);
				box.offset = new Vector2(0f, start - trunk / 2f + tree.Tile * trunk / 2f);
				LevelParts.SetSerialized(tree, "m_childs", pieces);
				LevelParts.SetSerialized(tree, "m_bottom", bottom);
				LevelParts.SetSerialized(tree, "m_top", top);
				LevelParts.SetSerialized(tree, "m_boxCollider", box);
			});
		}

		private static GameObject TiledTreePiece(LevelParts level, GameObject tree, string name, Sprite sprite, Vector2 offset)
		{
			return level.Add(name, tree.transform.position + (Vector3)offset, go => AddBackdrop(go, sprite, -70), tree.transform);
		}

		/// <summary>A sprite drawn behind the level (sorting order below 0).</summary>
		private static SpriteRenderer AddBackdrop(GameObject go, Sprite sprite, int sortingOrder)
		{
			SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = sprite;
			renderer.sortingOrder = sortingOrder;
			return renderer;
		}

		/// <summary>A parallax layer following the level's camera at speed (1 moves with the world, 0 stays on screen).</summary>
		private static T AddParallax<T>(LevelParts level, GameObject go, Vector2 speed) where T : Parallax
		{
			T parallax = go.AddComponent<T>();
			parallax.GameCamera = level.Camera;
			parallax.GameCameraTransform = level.Camera.transform;
			parallax.Transform = go.transform;
			parallax.SpeedRatio = speed;
			return parallax;
		}

		/// <summary>The darken and distortion cameras, each drawing the frame through its shader where the main camera looks.</summary>
		private static void AddCameraEffects(LevelParts level)
		{
			level.AddRoot("DarkenCamera", go =>
			{
				go.transform.position = level.Camera.transform.position;
				go.AddComponent<Camera>();
				go.AddComponent<DarkenManager>().DarkenShader = new Shader { name = "Darken" };
			}, level.GameScene);
			level.AddRoot("DistortionCamera", go =>
			{
				go.transform.position = level.Camera.transform.position;
				go.AddComponent<Camera>();
				DistortionManager distortion = go.AddComponent<DistortionManager>();
				distortion.DistortionShader = new Shader { name = "Distortion" };
				distortion.Amplitude = 10f;
			}, level.GameScene);
		}

		/// <summary>
		/// A UI canvas that shrinks on small screens, shown in play by its controller, with a
		/// background image covering the screen and a container inset to the camera's viewport.
		/// </summary>
		private static void AddFittedInterface(LevelParts level)
		{
			level.AddRoot("UI", root =>
			{
				GameObject canvas = new GameObject("UICanvas");
				canvas.transform.SetParent(root.transform, false);
				canvas.AddComponent<Canvas>();
				CanvasScaleManagement scale = canvas.AddComponent<CanvasScaleManagement>();
				scale.CanvasScaler = canvas.AddComponent<CanvasScaler>();

				GameObject background = new GameObject("Background");
				background.transform.SetParent(canvas.transform, false);
				FullscreenImage image = background.AddComponent<FullscreenImage>();
				image.Transform = background.AddComponent<RectTransform>();
				image.InitialSize = BackgroundSize;
				background.AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);

				GameObject container = new GameObject("Container");
				container.transform.SetParent(canvas.transform, false);
				container.AddComponent<UIContainer>().Transform = container.AddComponent<RectTransform>();

				root.AddComponent<CanvasController>().Canvas = canvas;
			});
		}
	}
}
