using Example;
using Pankapu;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The effects whose result is computed from the game's state, in the example's level: the
	/// shadow on the ground below the player, the parallax offset, the sky and the UI fitted to the
	/// (letterboxed) screen, the darken and distortion cameras following the main camera, the hills'
	/// tiles rebuilt.
	/// </summary>
	public class EffectTests : RunnerTest
	{
		[Fact]
		public void TheShadowStaysOnTheGroundBelowThePlayerAndShrinksWithHeight()
		{
			StartLevel();
			Transform shadow = Find<ActorShadow>("Shadow").transform;
			Assert.Equal(0f, shadow.position.y, 3);
			Assert.Equal(0.5f, shadow.localScale.x, 3);

			Run("hold Jump", "wait 20");
			float height = Player.Position.y;
			Assert.True(height > 2f);
			Assert.Equal(Player.Position.x, shadow.position.x, 3);
			Assert.Equal(0f, shadow.position.y, 3);
			Assert.Equal(0.5f - 0.3f * height / 8f, shadow.localScale.x, 3);
			Assert.Equal(shadow.localScale.x, shadow.localScale.y, 3);

			// Over the pit there is ground only far below.
			Run("release Jump", "axis Horizontal 1");
			RunUntil(() => Player.Position.x > 21f);
			Assert.Equal(-10f, shadow.position.y, 3);
			AssertNoError();
		}

		[Fact]
		public void AParallaxLayerMovesByItsShareOfTheCameraMotion()
		{
			StartLevel();
			Transform camera = UnityEngine.Object.FindObjectOfType<GameCamera>().transform;
			Transform layer = Find<Parallax>("FarLayer").transform;
			Vector3 camera0 = camera.position, layer0 = layer.position;

			Run("axis Horizontal 1", "wait 60", "axis Horizontal 0", "wait 30");
			Vector3 moved = camera.position - camera0;
			Assert.True(moved.x > 5f);
			Assert.Equal(layer0.x + moved.x * (1f - Scenes.FarLayerSpeed.x), layer.position.x, 3);
			Assert.Equal(layer0.y + moved.y * (1f - Scenes.FarLayerSpeed.y), layer.position.y, 3);
			AssertNoError();
		}

		[Fact]
		public void TheHillsBandRebuiltDownwardsKeepsItsTilesSprites()
		{
			StartLevel();
			SpriteTiler hills = Find<SpriteTiler>("Hills");
			Sprite hill = hills.GetComponent<SpriteRenderer>().sprite;
			hills.LoopSprites.Add(EngineHost.Host.CreateSprite(new Rect(0f, 0f, 1920f, 400f)));

			hills.GenerateUpwards = false;
			Run("wait 1");
			SpriteRenderer[] tiles = hills.GetComponentsInChildren<SpriteRenderer>(false);
			Assert.Equal(3, tiles.Length);
			Assert.All(tiles, tile => Assert.Same(hill, tile.sprite));
			AssertNoError();
		}

		[Fact]
		public void OnA4By3ScreenTheUIFitsTheScreenAndTheLetterboxedCamera()
		{
			EngineHost.Host.ScreenWidth = 1024;
			EngineHost.Host.ScreenHeight = 768;
			StartLevel();
			Camera main = UnityEngine.Camera.main;

			// 16:9 in 4:3: the camera's viewport is 3/4 high, centred.
			Assert.Equal(0.75f, main.rect.height, 3);
			Assert.Equal(0.125f, main.rect.y, 3);

			RectTransform container = Find<UIContainer>("Container").Transform;
			Assert.Equal(new Vector2(0f, 96f), container.offsetMin);
			Assert.Equal(new Vector2(0f, -96f), container.offsetMax);

			// The 16:9 background covers the screen: full height, overflowing sideways.
			RectTransform background = Find<FullscreenImage>("Background").Transform;
			Assert.Equal(768f * 16f / 9f, background.sizeDelta.x, 2);
			Assert.Equal(768f, background.sizeDelta.y, 2);

			// Smaller than 1280x1024: the canvas shrinks by the tighter ratio.
			Assert.Equal(0.75f, UnityEngine.Object.FindObjectOfType<CanvasScaleManagement>().CanvasScaler.scaleFactor, 3);
			AssertNoError();
		}

		[Fact]
		public void TheSkyAndTheDarkenAndDistortionCamerasFollowTheMainCamera()
		{
			EngineHost.Host.ScreenWidth = 1024;
			EngineHost.Host.ScreenHeight = 768;
			StartLevel();
			Run("axis Horizontal 1", "wait 40");
			Camera main = UnityEngine.Camera.main;

			// The sky (2:1) is wider than the view: it matches the view's height.
			Transform sky = Find<FullscreenSprite>("Sky").transform;
			float scale = main.orthographicSize * 2f / 10.24f;
			Assert.Equal(scale, sky.localScale.x, 3);
			Assert.Equal(scale, sky.localScale.y, 3);
			Assert.Equal(main.transform.position.x, sky.position.x, 3);
			Assert.Equal(main.transform.position.y, sky.position.y, 3);
			Assert.Equal(50f, sky.position.z, 3);

			// Full-screen cameras over the main camera's 3/4-high viewport see as far up and down.
			foreach (Camera effect in new Camera[] { DarkenManager.Singleton.GetComponent<Camera>(), DistortionManager.Singleton.GetComponent<Camera>() })
			{
				Assert.Equal(main.transform.position, effect.transform.position);
				Assert.Equal(main.orthographicSize / 0.75f, effect.orthographicSize, 3);
			}
			AssertNoError();
		}
	}
}
