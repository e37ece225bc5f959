using System;
using System.Linq;
using Example;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Loot, platforms and water, in the example's level: the moving platform by the
	/// wall lifts the player to the sky walk, where the loot hangs (one jumps to take it) and the
	/// breaking, spring and mushroom platforms and the water pool are.
	/// </summary>
	public class LootTests : RunnerTest
	{
		/// <summary>Animyth_Ardour_1: (100 + Ardour) * 100 + 1.</summary>
		private const int ArdourAnimythID = 10201;


		public LootTests()
		{
			DataLoader.DebugMode = false;
		}

		#region Helpers

		private static T Find<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		private static GameObject Named(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name);
		}

		/// <summary>The component of the active object of that name.</summary>
		private static T Named<T>(string name) where T : Component
		{
			return Named(name).GetComponent<T>();
		}

		private static bool StandsOn(Component ground)
		{
			return Player.Ground == ground.gameObject;
		}

		/// <summary>Runs left to the wall and jumps onto the moving platform, which starts.</summary>
		private void BoardTheMovingPlatform()
		{
			MovingPlatform platform = Named<MovingPlatform>("MovingPlatform");
			Run("axis Horizontal -1");
			RunUntil(() => Player.GetComponent<GravityActorMovementBehaviour>().CollisionAtLeft);
			Run("axis Horizontal 0", "hold Jump");
			RunUntil(() => StandsOn(platform));
			Run("release Jump");
		}

		/// <summary>Rides the moving platform up to the sky walk and steps onto it.</summary>
		private void RideUp()
		{
			BoardTheMovingPlatform();
			RunUntil(() => Named<MovingPlatform>("MovingPlatform").Position.y == 12.3f);
			WalkTo(-1.5f);
		}

		/// <summary>Runs to x (stopping within a frame's run past it).</summary>
		private void WalkTo(float x)
		{
			float direction = Math.Sign(x - Player.Position.x);
			Run("axis Horizontal " + direction);
			RunUntil(() => (Player.Position.x - x) * direction >= 0f);
			Run("axis Horizontal 0");
		}

		/// <summary>Runs right until standing on that ground, and stops there.</summary>
		private void WalkOnto(Component ground)
		{
			Run("axis Horizontal 1");
			RunUntil(() => StandsOn(ground));
			Run("axis Horizontal 0");
		}

		/// <summary>A short hop in place (the loot hangs within its reach).</summary>
		private void Hop()
		{
			Run("press Jump");
			RunUntil(() => Player.IsGrounded);
		}

		#endregion

		#region Loot

		[Fact]
		public void AMudjinCaughtIsRecordedForItsChapterAndCountedOnTheHud()
		{
			StartLevel();
			MudjinLoot mudjin = Named<MudjinLoot>("Mudjin_1_3");
			Text counter = Named("MudjinCount").GetComponent<Text>();
			Assert.Equal("00", counter.text);

			RideUp();
			WalkTo(LootParts.MudjinX);
			Run("press Jump");
			Assert.Contains("event Loot Loot=Mudjin_1_3 Looter=Pankapu", m_output.ToString());
			Assert.Contains("event MudjinCountChange", m_output.ToString());
			Assert.Equal(new[] { 3 }, GameDataManager.Singleton.CurrentData.MudjinsCaught[0]);
			Assert.False(mudjin.Body.activeSelf);

			// The counter changes when its count-up clip reaches its event.
			Assert.Equal("00", counter.text);
			RunUntil(() => counter.text == "01", 40);
			// Gone once its loot FX is over (0.5 s of burst, its particles living 0.5 s more).
			Assert.True(mudjin.LootFX.gameObject.activeSelf);
			RunUntil(() => !mudjin.gameObject.activeSelf, 60);
			AssertNoError();
		}

		[Fact]
		public void AnAnimythCaughtRunsItsUpgradesAndTheNextLevelStartReplaysThem()
		{
			StartLevel();
			AnimythLoot animyth = Named<AnimythLoot>("Animyth_Ardour_1");
			Assert.False(Player.GetAegisByType(EAegisType.Ardour).IsUnlocked);
			Assert.Equal(300, Player.LifePointsFeature.MaxValue);

			RideUp();
			WalkTo(LootParts.AnimythX);
			Run("press Jump");
			Assert.Contains("event Loot Loot=Animyth_Ardour_1 Looter=Pankapu", m_output.ToString());
			Assert.Contains(ArdourAnimythID, GameDataManager.Singleton.CurrentData.CaughtAnimyths);
			Assert.True(Player.GetAegisByType(EAegisType.Ardour).IsUnlocked);
			Assert.Equal(400, Player.LifePointsFeature.MaxValue);
			Assert.False(animyth.gameObject.activeSelf);

			StartLevel("CrystalForest_PGW");
			Assert.True(Player.GetAegisByType(EAegisType.Ardour).IsUnlocked);
			Assert.Equal(400, Player.LifePointsFeature.MaxValue);
			Assert.Null(Named("Animyth_Ardour_1"));
			AssertNoError();
		}

		[Fact]
		public void ALifeOrbRestoresLife()
		{
			GameDataManager.Singleton.CurrentData.LifePoints = 200;
			StartLevel();
			FeatureLoot orb = Named<FeatureLoot>("LifeOrb");
			Assert.Equal(200, Player.LifePointsFeature.Value);

			RideUp();
			WalkTo(LootParts.LifeOrbX);
			Run("press Jump");
			Assert.Contains("event LifePointsChange Target=Pankapu Source=LifeOrb", m_output.ToString());
			// +10, counted in the player's whole units of 25.
			Assert.Equal(225, Player.LifePointsFeature.Value);
			Assert.True(Find<PlayerAnimator>().OrbLifeTakenFX.activeSelf);
			Assert.False(orb.gameObject.activeSelf);
			AssertNoError();
		}

		[Fact]
		public void ACaughtMudjinIsRememberedByChapter()
		{
			StartLevel();
			RideUp();
			WalkTo(LootParts.MudjinX);
			Hop();

			// Chapter 1's mudjin 3 is gone from its level from then on; the counter starts at 1.
			StartLevel();
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<MudjinLoot>(), mudjin => mudjin.name == "Mudjin_1_3");
			Assert.Equal("01", Named("MudjinCount").GetComponent<Text>().text);

			// Mudjin 3 of chapter 2 is another one.
			StartLevel("CrystalForest_PGW");
			Assert.NotNull(Named<MudjinLoot>("Mudjin_2_3"));
			Assert.False(GameDataManager.Singleton.HasCaughtMudjin(2, 3));
			AssertNoError();
		}

		#endregion

		#region Platforms

		[Fact]
		public void TheMovingPlatformCarriesItsRiderAlongItsPathAndGoesBackToRestOnceLeft()
		{
			StartLevel();
			MovingPlatform platform = Named<MovingPlatform>("MovingPlatform");
			SpriteRenderer sprite = platform.GetComponent<SpriteRenderer>();
			Assert.False(platform.IsActive);

			BoardTheMovingPlatform();
			Assert.True(platform.IsActive);
			Run("wait 30");
			Assert.InRange(platform.Position.y, 3.5f, 5f);
			Assert.Equal(platform.Position.y + 0.1f, Player.Position.y, 3);

			// It waits 2 s at the top.
			RunUntil(() => platform.Position.y == 12.3f);
			Run("wait 60");
			Assert.Equal(12.3f, platform.Position.y);
			Assert.Equal(12.4f, Player.Position.y, 3);

			WalkTo(-1.5f);
			Assert.Equal("SkyGround", Player.Ground.name);

			// Then it goes down along its path (no jump), with nobody on it.
			RunUntil(() => platform.Position.y < 12.3f);
			Assert.InRange(platform.Position.y, 12f, 12.3f);
			Run("wait 30");
			Assert.InRange(platform.Position.y, 9.5f, 11f);

			// Left 5 s, it blinks its last 3 s, then is back at rest, waiting.
			RunUntil(() => !sprite.enabled);
			RunUntil(() => !platform.IsActive, 300);
			Assert.True(sprite.enabled);
			// (The reset frame still moves it one step on from its start.)
			float rest = platform.Position.y;
			Assert.Equal(-3f, platform.Position.x);
			Assert.InRange(rest, 2.3f, 2.38f);
			Run("wait 30");
			Assert.Equal(rest, platform.Position.y);
			AssertNoError();
		}

		[Fact]
		public void WithoutReversalTheMovingPlatformStaysAtTheEndOfItsCurve()
		{
			m_runner.Start("Ch1_00_intro");
			MovingPlatform platform = Named<MovingPlatform>("MovingPlatform");
			MovingPlatformPath.Edge edge = platform.Edges[0];
			edge.Type = MovingPlatformPath.Edge.EType.Bezier;
			edge.ControlPoint = new Vector2(2f, 5f);
			edge.ComputeDistance();
			platform.ReverseDirectionAtEnd = false;
			RunUntil(() => Player.IsInGame && Player.GetComponent<PlayerController>().enabled);

			BoardTheMovingPlatform();
			RunUntil(() => platform.Position.y == 12.3f);
			// Through its 2 s pause on the end point and on.
			for (int i = 0; i < 200; i++)
			{
				Run("wait 1");
				Assert.Equal(new Vector3(-3f, 12.3f, 0f), platform.Position);
			}
			AssertNoError();
		}

		/// <summary>An old-style platform at (-10, 5) in the level, on points (0, 0), (4, 0) and (4, 4), one edge between each two.</summary>
		private static MovingPlatformDeprecated OldPlatform()
		{
			GameObject go = new GameObject("OldPlatform");
			go.transform.position = new Vector3(-10f, 5f, 0f);
			go.AddComponent<BoxCollider2D>();
			MovingPlatformDeprecated platform = go.AddComponent<MovingPlatformDeprecated>();
			platform.Points = new MovingPlatformDeprecated.Point[] { new MovingPlatformDeprecated.Point() };
			platform.Edges = new MovingPlatformDeprecated.Edge[0];
			platform.AddPoint(new Vector2(4f, 0f), 0);
			platform.AddPoint(new Vector2(4f, 4f), 1);
			return platform;
		}

		[Fact]
		public void TheOldMovingPlatformPausesOnTheEndOfABezierEdge()
		{
			StartLevel();
			MovingPlatformDeprecated platform = OldPlatform();
			platform.Points[1].Pause = 1f;
			platform.Edges[0].Type = MovingPlatformDeprecated.Edge.EType.Bezier;
			platform.Edges[0].ControlPoint = new Vector2(2f, 2f);
			platform.Edges[0].Duration = 1f;
			platform.IsActive = true;
			Run("wait 70");
			Assert.Equal(new Vector3(-6f, 5f, 0f), platform.Position);
			AssertNoError();
		}

		[Fact]
		public void TheOldMovingPlatformsPathIsEditedPointByPointAndEdgeByEdge()
		{
			StartLevel();
			MovingPlatformDeprecated platform = OldPlatform();
			MovingPlatformDeprecated.Edge second = platform.Edges[1];
			second.Type = MovingPlatformDeprecated.Edge.EType.SemiCircle;
			MovingPlatformDeprecated.Edge copy = new MovingPlatformDeprecated.Edge(second);
			Assert.Equal(new[] { 1, 2 }, new[] { copy.Point1, copy.Point2 });
			Assert.Equal(MovingPlatformDeprecated.Edge.EType.SemiCircle, copy.Type);

			platform.RemoveEdge(0);
			Assert.Same(second, platform.Edges.Single());

			platform.RemovePoint(0);
			Assert.Equal(new[] { new Vector2(4f, 0f), new Vector2(4f, 4f) }, platform.Points.Select(p => p.Position));
			Assert.Equal(new[] { 0, 1 }, new[] { second.Point1, second.Point2 });
		}

		[Fact]
		public void ABreakingPlatformFadesOutInASecondDropsItsRiderAndComesBack()
		{
			StartLevel();
			BreakingPlatform platform = Named<BreakingPlatform>("BreakingPlatform");
			RideUp();
			WalkOnto(platform);
			int landing = Time.frameCount;
			WalkTo(platform.Position.x);

			Run("wait 24");
			Assert.InRange(platform.SpriteRenderer.color.a, 0.4f, 0.6f);
			Assert.True(StandsOn(platform));

			RunUntil(() => !platform.Collider.enabled);
			int broken = Time.frameCount;
			Assert.InRange(broken - landing, 59, 62);
			Assert.False(platform.SpriteRenderer.enabled);
			Run("wait 1");
			Assert.False(Player.IsGrounded);
			RunUntil(() => Player.IsGrounded);
			Assert.Equal("Ground", Player.Ground.name);

			// Back 5 s after breaking, opaque.
			RunUntil(() => platform.Collider.enabled, 400);
			Assert.InRange(Time.frameCount - broken, 295, 310);
			Assert.True(platform.SpriteRenderer.enabled);
			Assert.Equal(1f, platform.SpriteRenderer.color.a);
			AssertNoError();
		}

		[Fact]
		public void AnInstantBreakingPlatformBreaksAsSoonAsTheAegisThatBreaksThemIsTakenOnIt()
		{
			// The Ardour animyth caught earlier: its unlock is replayed at the level start.
			GameDataManager.Singleton.CurrentData.CaughtAnimyths.Add(ArdourAnimythID);
			StartLevel();
			InstantBreakingPlatform platform = Named<InstantBreakingPlatform>("InstantBreakingPlatform");
			Collider2D collider = platform.GroundColliders[0];
			RideUp();
			WalkOnto(platform);
			WalkTo(platform.Position.x);

			// Bravery does not break it.
			Run("wait 60");
			Assert.True(collider.enabled);
			Assert.True(StandsOn(platform));

			Run("press NextAegis");
			RunUntil(() => !collider.enabled, 30);
			int broken = Time.frameCount;
			Assert.Same(Player.GetAegisByType(EAegisType.Ardour), Player.CurrentAegis);
			Assert.False(platform.SpriteRenderer.enabled);
			Assert.False(Player.IsGrounded);
			RunUntil(() => Player.IsGrounded);
			Assert.Equal("Ground", Player.Ground.name);

			RunUntil(() => collider.enabled, 400);
			Assert.InRange(Time.frameCount - broken, 290, 305);
			Assert.True(platform.SpriteRenderer.enabled);
			AssertNoError();
		}

		[Fact]
		public void TheSpringBobsAtRestAndDipsUnderALandingCarryingItsRider()
		{
			StartLevel();
			SpringPlatform spring = Named<SpringPlatform>("SpringPlatform");
			float rest = spring.transform.position.y;
			float low = rest, high = rest;
			for (int i = 0; i < 240; i++)
			{
				Run("wait 1");
				low = Mathf.Min(low, spring.Position.y);
				high = Mathf.Max(high, spring.Position.y);
			}
			Assert.InRange(high - low, 0.04f, 0.21f);

			RideUp();
			// Where it was when landed on: the dip goes from there, and it settles there.
			float before = 0f;
			Run("axis Horizontal 1");
			RunUntil(() => { bool landed = StandsOn(spring); if (!landed) before = spring.Position.y; return landed; });
			Run("axis Horizontal 0");
			low = before;
			for (int i = 0; i < 30; i++)
			{
				Run("wait 1");
				Assert.Equal(spring.Position.y + 0.1f, Player.Position.y, 2);
				low = Mathf.Min(low, spring.Position.y);
			}
			Assert.InRange(before - low, 0.17f, 0.23f);

			// The dip dies out, and the spring bobs again about where it was.
			RunUntil(() => Mathf.Abs(spring.Position.y - before) < 0.001f, 60);
			Run("wait 30");
			Assert.InRange(spring.Position.y, before - 0.1f, before + 0.1f);
			Assert.True(StandsOn(spring));
			AssertNoError();
		}

		[Fact]
		public void TheMushroomDipsUnderALandingAndEmitsSporesWhileStoodOn()
		{
			StartLevel();
			UnderTheRootsMushroomPlatform mushroom = Named<UnderTheRootsMushroomPlatform>("MushroomPlatform");
			ParticleSystem spores = mushroom.SporesFX.GetComponent<ParticleSystem>();
			Transform stem = mushroom.Stem;
			// At rest it bobs 0.04 about its rest height, a loop in 5 to 6 s.
			float rest = PlatformParts.SkyTop - 0.35f, top = rest, bottom = rest;
			for (int i = 0; i < 360; i++)
			{
				Run("wait 1");
				top = Mathf.Max(top, mushroom.Position.y);
				bottom = Mathf.Min(bottom, mushroom.Position.y);
			}
			Assert.InRange(top - rest, 0.035f, 0.041f);
			Assert.InRange(rest - bottom, 0.035f, 0.041f);
			RideUp();
			WalkOnto(Named<SpringPlatform>("SpringPlatform"));
			Run("axis Horizontal 1", "press Jump");
			RunUntil(() => StandsOn(mushroom));
			Run("axis Horizontal 0");
			Assert.True(spores.isPlaying);
			Assert.True(spores.enableEmission);

			float low = mushroom.Position.y;
			for (int i = 0; i < 20; i++)
			{
				Run("wait 1");
				low = Mathf.Min(low, mushroom.Position.y);
				// The stem stretches with the cap (3 high, from its rest height).
				Assert.Equal(1f + (mushroom.Position.y - (PlatformParts.SkyTop - 0.35f)) / 3f, stem.localScale.y, 3);
			}
			// Down 0.08 and back where it was, and there it stays while stood on.
			float landed = mushroom.Position.y;
			Assert.InRange(landed - low, 0.079f, 0.081f);
			Run("wait 30");
			Assert.Equal(landed, mushroom.Position.y);
			Assert.True(spores.enableEmission);

			// Off it, the spores stop and the cap bobs again.
			Run("axis Horizontal 1");
			RunUntil(() => !StandsOn(mushroom));
			Run("axis Horizontal 0");
			Assert.False(spores.enableEmission);
			float a = mushroom.Position.y;
			Run("wait 60");
			Assert.NotEqual(a, mushroom.Position.y);
			AssertNoError();
		}

		#endregion

		#region Water

		[Fact]
		public void TheWaterSplashesWhereClickedAndTheLogRidesItsSurface()
		{
			StartLevel();
			Water water = Named<Water>("Water");
			Transform log = Named("FloatingLog").transform;
			RideUp();
			WalkOnto(Named<SpringPlatform>("SpringPlatform"));
			Run("axis Horizontal 1", "press Jump");
			RunUntil(() => Player.IsGrounded && Player.Ground.name == "PoolBottom");
			Run("axis Horizontal 0", "wait 30");

			// The log rides the background waves.
			float low = float.MaxValue, high = float.MinValue;
			for (int i = 0; i < 60; i++)
			{
				Run("wait 1");
				low = Mathf.Min(low, log.localPosition.y);
				high = Mathf.Max(high, log.localPosition.y);
			}
			Assert.Same(water.transform, log.parent);
			Assert.True(high > low);
			Assert.InRange(low, -0.3f, 0.3f);
			Assert.InRange(high, -0.3f, 0.3f);

			// A click on the surface where the log is pushes it down.
			Vector3 viewport = UnityEngine.Camera.main.WorldToViewportPoint(water.transform.position + new Vector3(5.2f, 0f, 0f));
			Run(FormattableString.Invariant($"click {viewport.x * Screen.width} {viewport.y * Screen.height}"), "wait 5");
			Assert.True(log.localPosition.y < -0.5f);
			Vector3[] surface = water.GetComponent<MeshFilter>().mesh.vertices;
			Assert.True(surface[4 * water.GetPointIndexByLocalPosition(5.2f)].y < -0.5f);
			Assert.InRange(surface[4 * water.GetPointIndexByLocalPosition(1f)].y, -0.3f, 0.3f);
			AssertNoError();
		}

		[Fact]
		public void TheLogRidesTheSurfaceOfTheSlotItFloatsIn()
		{
			StartLevel();
			Water water = Named<Water>("Water");
			Transform log = Named("FloatingLog").transform;
			// In the right half of the slot 4.8..5.6 (ten slots 0.8 wide), whose surface point is 5.2.
			log.localPosition = new Vector3(5.5f, 0f, 0f);
			Vector3 viewport = UnityEngine.Camera.main.WorldToViewportPoint(water.transform.position + new Vector3(5.2f, 0f, 0f));
			Run(FormattableString.Invariant($"click {viewport.x * Screen.width} {viewport.y * Screen.height}"), "wait 5");
			Assert.True(log.localPosition.y < -0.5f);
			AssertNoError();
		}

		#endregion
	}
}
