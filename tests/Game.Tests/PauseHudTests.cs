/*
 * Plays the intro level from its start with typed input and checks what shows over the play: the
 * pause menu and its selection, the HUD's life orbs and action point bar, rising damage numbers,
 * the camera's modes and its low limit in the pit, and the screen fades around level start and
 * end. Each test starts through the shared RunnerTest helpers and reads scene objects again on
 * every access, so a reloaded scene is always the one being checked. Pause menu selection is read
 * off text colour compared with the Continue button's over colour.
 */
using System;
using System.Linq;
using Example;
using Pankapu;
using Pankapu.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// What a level shows over its play, run from the start (the example's level scene, typed
	/// input): the pause menu, the HUD, damage numbers, the camera, the fades.
	/// </summary>
	public class PauseHudTests : RunnerTest
	{
		/// <summary>
		/// Runs after the base constructor, so these settings hold for every test in this class.
		/// </summary>
		public PauseHudTests()
		{
			DataLoader.DebugMode = false;
			ControlsScreen.GoBackToMainScreen = true;
		}

		private static PauseMenu Menu
		{
			get { return UnityEngine.Object.FindObjectOfType<PauseMenu>(); }
		}

		private static bool MenuShown
		{
			// Both must hold: the menu counts as shown only with its background enabled and its
			// main panel active.
			get { return Menu.Background.enabled && Menu.PauseMainMenu.gameObject.activeSelf; }
		}

		#region Pause

		[Fact]
		public void PauseStopsThePlayAndPauseContinueOrValidateCloseIt()
		{
			StartLevel();
			Run("axis Horizontal 1", "wait 5", "press Pause");
			Assert.True(MenuShown);
			Assert.True(GameManager.Singleton.IsPaused);
			// The player's body animation is frozen too, not just movement.
			Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<PlayerAnimator>().BraveryBody.state.TimeScale);
			float x = Player.Position.x;
			Run("wait 10");
			Assert.Equal(x, Player.Position.x);
			// On opening, the first button, Continue, is the selected one.
			Assert.Equal(PauseOverColor, Find<Text>("Continue").color);

			Run("press Pause");
			Assert.False(MenuShown);
			Assert.False(GameManager.Singleton.IsPaused);
			Run("wait 5");
			Assert.True(Player.Position.x > x);

			// Closing through a click on Continue and through Validate, with Continue still
			// selected, must both unpause.
			Run("press Pause", "ui click Continue");
			Assert.False(MenuShown);
			Run("press Pause", "press Validate");
			Assert.False(MenuShown);
			Assert.False(GameManager.Singleton.IsPaused);
			AssertNoError();
		}

		/// <summary>
		/// The colour a selected button's text takes, used to tell which button is selected.
		/// </summary>
		private static Color PauseOverColor
		{
			get { return Find<PauseMainMenuButton>("Continue").OverColor; }
		}

		[Fact]
		public void QuitGoesBackToTheTitleWhereANewGameRuns()
		{
			StartLevel();
			// Holding the vertical axis down for two frames and releasing it moves the selection
			// one button down, here onto Quit.
			Run("press Pause", "axis Vertical -1", "wait 2", "axis Vertical 0");
			Assert.Equal(PauseOverColor, Find<Text>("Quit").color);
			Run("press Validate");
			Assert.Equal(Scenes.TitleScene, Application.loadedLevelName);
			// The title's DestroySingleton takes the level's GameScene (pause menu, HUD) and music; the cursor shows.
			Assert.Null(Menu);
			Assert.Null(UnityEngine.Object.FindObjectOfType<HUD>());
			Assert.Null(MusicPlayer.Singleton);
			Assert.True(Cursor.visible);
			// Pause on the title does nothing: the count stays at the one pause from the level.
			Run("press Pause");
			Assert.Equal(1, Count("event PauseStart"));

			// Two Validates on the title start a new game, which loads the intro level again.
			Run("press Validate", "press Validate");
			RunUntil(() => Application.loadedLevelName == "Ch1_00_intro");
			RunUntil(() => Player != null && Player.IsInGame && Player.GetComponent<PlayerController>().enabled);
			Assert.False(GameManager.Singleton.IsPaused);
			Run("axis Horizontal 1", "wait 10");
			// The player started near the origin, so being past 1 shows play runs unpaused.
			Assert.True(Player.Position.x > 1f);
			AssertNoError();
		}

		[Fact]
		public void TheReopenedMenuStepsFromItsFirstButton()
		{
			StartLevel();
			// The menu is closed with Quit selected and reopened; one step down lands on Quit
			// again only if the selection restarted at Continue.
			Run("press Pause", "axis Vertical -1", "wait 2", "axis Vertical 0", "press Pause");
			Run("press Pause", "axis Vertical -1", "wait 2", "axis Vertical 0");
			Assert.Equal(PauseOverColor, Find<Text>("Quit").color);
			Run("press Validate");
			Assert.Equal(Scenes.TitleScene, Application.loadedLevelName);
		}

		[Fact]
		public void ADialogPauseBlocksThePauseButtonUntilItEnds()
		{
			StartLevel();
			Run("key F1");
			// Waits until the dialog shows text, so the Pause press falls inside the dialog.
			RunUntil(() => Find<Text>("DialogText").text != "");
			Run("press Pause");
			Assert.False(MenuShown);

			Run("press Validate", "press Validate");
			RunUntil(() => m_output.ToString().Contains("event DialogClosed"));
			Run("press Pause");
			Assert.True(MenuShown);
			Run("press Pause");
			AssertNoError();
		}

		#endregion

		#region HUD and damage numbers

		[Fact]
		public void TheHudShowsThePlayersLifeOrbsAndActionPointsFromTheLevelStart()
		{
			StartLevel();
			Assert.True(HUD.Singleton.IsVisible);
			// With 2400 as the largest life and 24 orbs, each orb stands for 100, so 300 life
			// lights 3 orbs.
			RawImage[] orbs = Find<LifePointsDisplay>("LifePoints").Items;
			// 300 of the largest 2400 life: 3 of the 24 orbs, each full.
			Assert.Equal(3, orbs.Count(orb => orb.gameObject.activeSelf));
			// A full orb's texture rect starts at x 0.8; an empty one at 0, as checked after the
			// fall.
			Assert.All(orbs.Take(3), orb => Assert.Equal(0.8f, orb.uvRect.x));
			Material bar = Find<Image>("Bar").material;
			// The bar's fill is action points over 1200 (see the check after the hit), so
			// 100/1200, about 0.0833, to four decimals.
			Assert.Equal(100f / 1200f, bar.GetFloat("_Fill"), 4);
			Assert.Equal(100f / 1200f, bar.GetFloat("_Width"), 4);

			Run("axis Horizontal 1");
			RunUntil(() => Player.LifePointsFeature.Value <= 0);
			Assert.All(orbs.Take(3), orb => Assert.Equal(0f, orb.uvRect.x));
			AssertNoError();
		}

		[Fact]
		public void AHitEnemyShowsItsDamageRisingOverIt()
		{
			StartLevel();
			// A Gelath pair dropped ahead (the debug key); sword strikes at the nearer one (they hop
			// about at random) until one is hit.
			Run("keydown G", "click 1200 540", "keyup G", "wait 45");
			// Up to 20 tries: each steers toward the nearest spawned Gelath, holding the axis 5
			// frames when it is over 1.5 away, else 1, then attacks and waits up to 20 frames for
			// a number. For dx = -2.3 it holds left for 5 frames.
			for (int i = 0; i < 20 && !UnityEngine.Object.FindObjectsOfType<TextOverlay>().Any(); i++)
			{
				float dx = UnityEngine.Object.FindObjectsOfType<Gelath>().Where(g => g.name == "Gelath(Clone)")
					.Select(g => g.Position.x - Player.Position.x).OrderBy(Mathf.Abs).First();
				Run("axis Horizontal " + (dx > 0f ? "1" : "-1"), "wait " + (Mathf.Abs(dx) > 1.5f ? 5 : 1), "axis Horizontal 0", "press BaseAttack");
				for (int frame = 0; frame < 20 && !UnityEngine.Object.FindObjectsOfType<TextOverlay>().Any(); frame++)
					m_runner.Frames(1);
			}
			TextOverlay number = UnityEngine.Object.FindObjectOfType<TextOverlay>();
			Assert.NotNull(number);
			// The Gelath hit is the damaged clone whose x is closest to where the number started.
			Gelath hit = UnityEngine.Object.FindObjectsOfType<Gelath>().Where(g => g.name == "Gelath(Clone)" && g.LifePointsFeature.Value < g.LifePointsFeature.MaxValue)
				.OrderBy(g => Mathf.Abs(g.Position.x - number.OriginalPosition.x)).First();
			Text text = number.GetComponent<Text>();
			// The number shows the damage taken, max life minus current life.
			Assert.Equal((hit.LifePointsFeature.MaxValue - hit.LifePointsFeature.Value).ToString(), text.text);
			Assert.Equal(new[] { 1f, 1f, 1f }, new[] { text.color.r, text.color.g, text.color.b });
			// Over its box's top (the Gelath, 0.9 high, may have moved on since).
			Assert.InRange(number.OriginalPosition.y - hit.Position.y, 0.4f, 1.4f);
			Assert.InRange(number.OriginalPosition.x - hit.Position.x, -1f, 1f);

			// The hit's action point gain reaches the bar.
			Assert.Equal(Player.ActionPointsFeature.Value / 1200f, Find<Image>("Bar").material.GetFloat("_Fill"), 4);

			Run("wait 6");
			// The number fades in over 0.2 of its lifetime: at LifeTime 0.1 alpha is 0.5.
			Assert.Equal(number.LifeTime / 0.2f, text.color.a, 3);
			Vector3 viewport = UnityEngine.Camera.main.WorldToViewportPoint(number.OriginalPosition);
			// On a 1080-high canvas centred at the middle of the view, the number starts level
			// with its world point and rises 20 units per unit of LifeTime: at 0.1 it is 2 above
			// its start.
			Assert.Equal((viewport.y - 0.5f) * 1080f + 20f * number.LifeTime, number.Transform.anchoredPosition.y, 0);
			RunUntil(() => number.LifeTime > 0.3f, 20);
			Assert.Equal(1f, text.color.a);
			RunUntil(() => !number.gameObject.activeSelf, 60);
			AssertNoError();
		}

		#endregion

		#region Camera and fades

		[Fact]
		public void TheCameraFollowsIsHeldOverThePitByItsZoneAndStaysAboveThePitBottom()
		{
			StartLevel();
			Assert.Equal(GameCamera.ECameraType.Centered, Camera.CameraType);
			Assert.Equal(Player.Position.x, Camera.Position.x, 1);

			Run("axis Horizontal 1");
			RunUntil(() => Player.Position.x > 15.5f);
			Assert.Equal(GameCamera.ECameraType.Fixed, Camera.CameraType);
			Run("axis Horizontal 0", "wait 60");
			// The zone holds the camera at (22, 1) whatever the player's position.
			Assert.Equal(22f, Camera.Position.x, 1);
			Assert.Equal(1f, Camera.Position.y, 1);

			Run("axis Horizontal 1");
			RunUntil(() => Player.Position.x > 20f);
			Assert.Equal(GameCamera.ECameraType.Centered, Camera.CameraType);
			// Down in the pit, the camera stops at the limit: its view's bottom on the pit's bottom.
			float lowest = 0f;
			// The lowest camera height is sampled every frame until the level ends, since the
			// camera may move back afterwards.
			RunUntil(() =>
			{
				lowest = Mathf.Min(lowest, Camera.Position.y);
				return m_output.ToString().Contains("event LevelEnd");
			});
			Run("wait 20");
			lowest = Mathf.Min(lowest, Camera.Position.y);
			Assert.Equal(-10f, Player.Position.y, 3);
			// The pit's bottom at -11 plus 5.4 up to the view's centre puts the limit at -5.6; the
			// range allows for the last 0.1.
			Assert.InRange(lowest, -11f + 5.4f, -5.5f);
			AssertNoError();
		}

		[Fact]
		public void TheForwardCameraWithoutATargetLeadsFromTheOrigin()
		{
			StartLevel();
			// No target is given to the camera, so the forward lead is measured from the origin.
			new CameraModeAction(Camera) { Mode = GameCamera.ECameraType.Forward }.Start();
			Run("wait 120");
			// The lead is a tenth of the view's width: with orthographic size 5.4 and a 16:9
			// aspect the view is 19.2 wide, so x settles near 1.92.
			Assert.Equal(UnityEngine.Camera.main.orthographicSize * 2f * UnityEngine.Camera.main.aspect / 10f, Camera.Position.x, 1);
			AssertNoError();
		}

		[Fact]
		public void TheScreenFadesInAtTheLevelStartAndOutBeforeTheLevelChange()
		{
			m_runner.Start("Ch1_00_intro");
			Image fade = Find<Image>("CameraFade");
			Assert.Equal(1f, fade.color.a);
			RunUntil(() => m_output.ToString().Contains("event LevelStart"));
			Run("wait 15");
			// About 15 frames after LevelStart the fade is halfway, and fully clear by 31.
			Assert.InRange(fade.color.a, 0.4f, 0.6f);
			Run("wait 16");
			Assert.Equal(0f, fade.color.a);

			RunUntil(() => Player.IsInGame);
			Run("axis Horizontal 1");
			RunUntil(() => m_output.ToString().Contains("event LevelEnd"));
			Run("axis Horizontal 0", "wait 15");
			Assert.InRange(fade.color.a, 0.4f, 0.6f);
			// Halfway through the fade-out the level has not changed yet; the change waits for
			// full black.
			Assert.DoesNotContain("event LevelChange", m_output.ToString());
			RunUntil(() => m_output.ToString().Contains("event LevelChange"));
			Assert.Equal(1f, fade.color.a);
			AssertNoError();
		}

		[Fact]
		public void AFadeInDuringTheFadeOutReversesItWithoutALevelChange()
		{
			StartLevel();
			Image fade = Find<Image>("CameraFade");
			Run("axis Horizontal 1");
			RunUntil(() => m_output.ToString().Contains("event LevelEnd"));
			Run("axis Horizontal 0", "wait 15");
			// A fade-in started mid fade-out turns it back, and the pending level change never
			// happens.
			UnitySingleton<CameraFade>.Singleton.FadeIn();
			Run("wait 60");
			Assert.Equal(0f, fade.color.a);
			Assert.DoesNotContain("event LevelChange", m_output.ToString());
		}

		#endregion
	}
}
