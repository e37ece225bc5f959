/*
 * Plays the intro level step by step through typed commands (wait, axis, press, hold, release) and
 * checks the log, the player and the game managers: the delayed first spawn at the default
 * checkpoint, checkpoint activation and its data snapshot, death in the gap with respawn and data
 * rollback, the end point leading through the Loading scene to the next level, and running, jump
 * height, air jumps, coyote time and jump buffering. Each jump that goes through is collected in
 * m_jumps by a handler added per test instance and removed in Dispose.
 */
using System.Collections.Generic;
using System.Linq;
using Pankapu;
using UnityEngine;
using Xunit;
using Priority = Pankapu.EventDispatcher.EPriority;

namespace Game.Tests
{
	/// <summary>
	/// A level run from the start (the example's level scene, typed input): spawn, checkpoints,
	/// death and respawn, level end; the player runs and jumps.
	/// </summary>
	public class LevelTests : RunnerTest
	{
		/// <summary>
		/// Filled in event order, so index 0 is the test's first jump; a test that restarts the
		/// level clears it itself.
		/// </summary>
		private readonly List<JumpStartEvent> m_jumps = new List<JumpStartEvent>();

		public LevelTests()
		{
			// The jumps that went through (cancelled ones stop before Indicator).
			EventDispatcher.Singleton.addEventHandler(EEventType.JumpStart, Priority.Indicator, OnJumpStart);
		}

		public override void Dispose()
		{
			// Removed before the base teardown so the dispatcher singleton stops adding later
			// jumps to this instance.
			EventDispatcher.Singleton.removeEventHandler(EEventType.JumpStart, Priority.Indicator, OnJumpStart);
			base.Dispose();
		}

		private void OnJumpStart(PankapuEventArgs args)
		{
			m_jumps.Add((JumpStartEvent)args.Event);
		}

		private static GravityActorMovementBehaviour Movement
		{
			get { return Player.GetComponent<GravityActorMovementBehaviour>(); }
		}

		private static Checkpoint Checkpoint(string identifier)
		{
			// Single throws unless exactly one checkpoint in the scene has that identifier.
			return UnityEngine.Object.FindObjectsOfType<Checkpoint>().Single(c => c.Identifier == identifier);
		}

		/// <summary>The animation the player's body plays.</summary>
		private static string BodyAnimation
		{
			get { return Display.BraveryBody.AnimationName; }
		}

		#region Level flow

		[Fact]
		public void LevelStartsAfterHalfASecondAndThePlayerSprintsInAtTheDefaultCheckpoint()
		{
			m_runner.Start("Ch1_00_intro");
			// 29 waits in, the player has not spawned and its controller is still disabled.
			Run("wait 29");
			Assert.False(Player.HasSpawned);
			Assert.False(Player.GetComponent<PlayerController>().enabled);

			Run("wait 3");
			// Both lines carry the [30] stamp: the level start and the spawn happen on the same
			// step.
			Assert.Contains("[30] event LevelStart", m_output.ToString());
			Assert.Contains("[30] event SpawnStart Target=Pankapu", m_output.ToString());
			Assert.True(Player.IsInGame);
			Assert.Equal(ESpawnType.Sprint, Player.SpawnType);
			Assert.Equal(Checkpoint("Start").Position, Player.Position);
			Assert.True(Player.IsGrounded);
			Assert.True(Player.GetComponent<PlayerController>().enabled);
			Assert.True(UnityEngine.Object.FindObjectOfType<GameCamera>().IsEnabled);
			Assert.Same(Player.GetAegisByType(EAegisType.Bravery), Player.CurrentAegis);
			Assert.Equal(300, Player.LifePointsFeature.Value);
			Assert.Equal("OK_static", BodyAnimation);
			AssertNoError();
		}

		[Fact]
		public void WithoutADefaultCheckpointThePlayerSpawnsWhereAsked()
		{
			m_runner.Start("Ch1_00_intro");
			// Clearing Default on every checkpoint before the first spawn makes the player appear
			// at x 0 instead of at Start.
			foreach (Checkpoint checkpoint in UnityEngine.Object.FindObjectsOfType<Checkpoint>())
				checkpoint.Default = false;
			RunUntil(() => Player.IsInGame);
			Assert.Equal(0f, Player.Position.x);
			AssertNoError();
		}

		[Fact]
		public void APauseBeforeTheFirstSpawnHoldsTheLevel()
		{
			m_runner.Start("Ch1_00_intro");
			Run("wait 10");
			// Pausing and unpausing before anything spawned must not keep the player from spawning
			// afterwards.
			PauseAction pause = new PauseAction { PauseType = EPauseType.Pause };
			pause.Start();
			Assert.True(GameManager.Singleton.IsPaused);
			pause.Stop();
			Assert.False(GameManager.Singleton.IsPaused);
			RunUntil(() => Player.IsInGame);
			AssertNoError();
		}

		[Fact]
		public void ReachingACheckpointActivatesItAndSnapshotsTheGameData()
		{
			StartLevel();
			Assert.Same(Checkpoint("Start"), GameManager.Singleton.LastCheckPoint);

			Run("axis Horizontal 1");
			RunUntil(() => GameManager.Singleton.LastCheckPoint == Checkpoint("Middle"));
			Assert.Contains("event CheckpointActivate Checkpoint=Checkpoint_Middle", m_output.ToString());
			Assert.Equal("activate", Checkpoint("Middle").Body.AnimationName);
			Assert.Equal("static_off", Checkpoint("Start").Body.AnimationName);
			// The snapshot is a separate object from the current data, holding the 300 life and
			// the Bravery aegis as they were at activation.
			GameDataManager.GameData snapshot = GameDataManager.Singleton.CheckpointData;
			Assert.NotSame(GameDataManager.Singleton.CurrentData, snapshot);
			Assert.Equal(300, snapshot.LifePoints);
			Assert.Equal(EAegisType.Bravery, snapshot.SelectedAegis);

			// Once its activate clip ends, the middle checkpoint settles into static_on.
			Run("wait 30");
			Assert.Equal("static_on", Checkpoint("Middle").Body.AnimationName);
			AssertNoError();
		}

		[Fact]
		public void FallingIntoTheGapKillsAndThePlayerRespawnsAtTheLastCheckpointWithItsData()
		{
			StartLevel();
			Run("axis Horizontal 1");
			RunUntil(() => GameManager.Singleton.LastCheckPoint == Checkpoint("Middle"));
			// Added after the snapshot, so the rollback on death has to drop it.
			GameDataManager.Singleton.CurrentData.DialogsSeen.Add("AfterTheCheckpoint");

			// Still holding right, the player runs past Middle into the gap and dies between x 20
			// and 24.
			RunUntil(() => Player.IsDead);
			Assert.InRange(Player.Position.x, 20f, 24f);
			Assert.False(Player.IsInGame);
			Assert.Equal("OK_death", BodyAnimation);
			Run("axis Horizontal 0");

			// A death reloads the same level through the Loading scene, entering at the last
			// checkpoint reached.
			RunUntil(() => m_output.ToString().Contains("scene Loading"));
			Assert.Equal("Ch1_00_intro", Loading.LevelToLoad);
			Assert.Equal(ELevelEndReason.Death, GameManager.Singleton.LevelEndReason);
			Assert.Equal("Middle", GameManager.Singleton.EntryPoint);
			Assert.DoesNotContain("AfterTheCheckpoint", GameDataManager.Singleton.CurrentData.DialogsSeen);

			RunUntil(() => Player != null && Player.IsSpawning);
			Assert.Equal(ESpawnType.Respawn, Player.SpawnType);
			Assert.Equal(Checkpoint("Middle").Position, Player.Position);
			// The respawning body starts hidden, then shows playing OK_respawn; the player counts
			// as in game only after that, back at 300 life.
			Assert.False(Display.BraveryBody.GetComponent<MeshRenderer>().enabled);
			RunUntil(() => Display.BraveryBody.GetComponent<MeshRenderer>().enabled);
			Assert.Equal("OK_respawn", BodyAnimation);
			Assert.False(Player.IsInGame);
			RunUntil(() => Player.IsInGame);
			Assert.Equal(300, Player.LifePointsFeature.Value);
			AssertNoError();
		}

		[Fact]
		public void TheEndPointLeadsThroughLoadingToTheNextLevelAtItsEntryPoint()
		{
			StartLevel();
			GameDataManager.Singleton.CurrentData.DialogsSeen.Add("OnTheWay");
			Run("axis Horizontal 1");
			// Jumping once past x 18.5 clears the gap; the end point then stops the player between
			// x 33 and 34 and turns its controller off.
			RunUntil(() => Player.Position.x > 18.5f);
			Run("hold Jump");
			RunUntil(() => m_output.ToString().Contains("event LevelEnd"));
			Assert.InRange(Player.Position.x, 33f, 34f);
			Assert.False(Player.GetComponent<PlayerController>().enabled);
			Assert.Equal("CrystalForest_PGW", GameManager.Singleton.NextLevel);
			Assert.Equal(ELevelEndReason.EndReached, GameManager.Singleton.LevelEndReason);
			Run("axis Horizontal 0", "release Jump");

			RunUntil(() => Application.loadedLevelName == "CrystalForest_PGW");
			Assert.Contains("scene Loading", m_output.ToString());
			RunUntil(() => Player.IsInGame);
			Assert.Equal(ESpawnType.Sprint, Player.SpawnType);
			Assert.Equal(Checkpoint("Middle").Position, Player.Position);
			// An ended level keeps the data gathered on the way, unlike a death.
			Assert.Contains("OnTheWay", GameDataManager.Singleton.CurrentData.DialogsSeen);
			AssertNoError();
		}

		#endregion

		#region Running and jumping

		[Fact]
		public void TheHorizontalAxisRunsThePlayerUntilTheWall()
		{
			StartLevel();
			// An axis of -0.1 is too small to start a run.
			Run("axis Horizontal -0.1", "wait 5");
			Assert.False(Player.IsMoving);

			Run("axis Horizontal -1", "wait 10");
			Assert.True(Player.IsMoving);
			Assert.Contains("event MovementStart Target=Pankapu", m_output.ToString());
			// Compared to 3 decimal places: a full left axis gives an x velocity of -8.
			Assert.Equal(-8f, Movement.Velocity.x, 3);
			Assert.False(Player.LookingToTheRight);
			Assert.Equal("OK_run", BodyAnimation);
			Assert.True(SoundPlayed("GrassStep1"));

			Run("wait 60");
			// The wall stops the player at x -3.6.
			Assert.Equal(-3.6f, Player.Position.x, 3);
			Assert.True(Movement.CollisionAtLeft);

			Run("axis Horizontal 0", "wait 2");
			Assert.False(Player.IsMoving);
			Assert.Contains("event MovementEnd Target=Pankapu", m_output.ToString());
			Assert.Equal("OK_static", BodyAnimation);
			AssertNoError();
		}

		[Fact]
		public void JumpHeightFollowsHowLongTheButtonIsHeld()
		{
			StartLevel();
			float top = 0f;
			// A held jump peaks between 2.8 and 3.05; the press below, without a hold, peaks only
			// between 0.5 and 1.5.
			Run("hold Jump", "wait 1");
			Assert.True(Player.IsJumping);
			Assert.False(m_jumps[0].AirJump);
			Assert.True(SoundPlayed("Jump"));
			Assert.True(Display.JumpRightFX.gameObject.activeSelf);
			RunUntil(() => { top = Mathf.Max(top, Player.Position.y); return Player.IsGrounded; });
			Assert.InRange(top, 2.8f, 3.05f);
			Assert.False(Player.IsJumping);
			Assert.Contains("event JumpEnd Target=Pankapu", m_output.ToString());

			float hop = 0f;
			// Releasing and waiting one step makes the next press count as a new press.
			Run("release Jump", "wait 1", "press Jump");
			RunUntil(() => { hop = Mathf.Max(hop, Player.Position.y); return Player.IsGrounded; });
			Assert.InRange(hop, 0.5f, 1.5f);
			Assert.Equal(2, m_jumps.Count);
			AssertNoError();
		}

		[Fact]
		public void TheAegisGivesOneAirJumpThatLandingGivesBack()
		{
			StartLevel();
			Assert.Equal(1, Player.MaxAirJump);

			// The second press, ten steps into the first jump, is the single air jump; the third,
			// still in the air, is ignored.
			Run("press Jump", "wait 10", "press Jump");
			Assert.Equal(2, m_jumps.Count);
			Assert.True(m_jumps[1].AirJump);
			Assert.Equal(1, Player.CurrentAirJumpIndex);
			Assert.Equal("OK_doublejump_rise", BodyAnimation);
			Assert.True(Display.DoubleJumpFX.gameObject.activeSelf);

			Run("wait 5", "press Jump");
			Assert.Equal(2, m_jumps.Count);

			RunUntil(() => Player.IsGrounded);
			Assert.Equal(0, Player.CurrentAirJumpIndex);
			// Landing resets the air-jump index, so two more jumps go through.
			Run("wait 2", "press Jump", "wait 10", "press Jump");
			Assert.Equal(4, m_jumps.Count);
			AssertNoError();
		}

		#endregion

		#region Jump rules

		[Fact]
		public void JumpIsRefusedWhileBlocking()
		{
			StartLevel();
			// A jump pressed while blocking is refused and never reaches Indicator.
			Run("hold Block", "wait 2");
			Assert.True(Player.IsBlocking);
			Run("press Jump");
			Assert.Empty(m_jumps);
			Assert.True(Player.IsGrounded);

			Run("release Block", "wait 2", "press Jump");
			Assert.Single(m_jumps);
		}

		[Fact]
		public void OffALedgeTheGroundJumpLastsOnlyTheCoyoteTime()
		{
			StartLevel();
			// With no air jumps, any jump off the ledge that goes through is a ground jump: 3
			// steps after leaving the ground it is still allowed, 10 steps after it is refused.
			Player.MaxAirJump = 0;
			Run("axis Horizontal 1");
			RunUntil(() => !Player.IsGrounded);
			Run("wait 3", "press Jump");
			Assert.Single(m_jumps);
			Assert.False(m_jumps[0].AirJump);

			// Cleared because StartLevel restarts the level, but this list belongs to the test
			// instance.
			m_jumps.Clear();
			StartLevel();
			Player.MaxAirJump = 0;
			Run("axis Horizontal 1");
			RunUntil(() => !Player.IsGrounded);
			Run("wait 10", "press Jump");
			Assert.Empty(m_jumps);
			Assert.False(Player.IsJumping);
		}

		[Fact]
		public void AJumpPressedJustBeforeLandingIsBufferedWhileHeld()
		{
			StartLevel();
			Run("press Jump", "wait 5", "press Jump");
			Assert.Equal(2, m_jumps.Count);
			// Falling below 1.5 after the double jump; the jump held from here must not fire in
			// the air, only on landing as a ground jump.
			RunUntil(() => Movement.Velocity.y < 0f && Player.Position.y < 1.5f);

			Run("hold Jump", "wait 1");
			Assert.Equal(2, m_jumps.Count);
			Assert.False(Player.IsGrounded);
			RunUntil(() => m_jumps.Count == 3, 8);
			Assert.False(m_jumps[2].AirJump);
		}

		#endregion

		#region Checkpoint data rules

		[Fact]
		public void CheckpointDataIsRestoredOnDeathButNotOnLevelEnd()
		{
			StartLevel();
			GameDataManager.Singleton.CurrentData.DialogsSeen.Add("SinceTheCheckpoint");
			GameDataManager.Singleton.CurrentData.LifePoints = 125;
			// Ending the level at its end keeps the added dialog and the 125 life.
			new LevelEndAction { Reason = ELevelEndReason.EndReached, NextScene = "CrystalForest_PGW" }.Start();
			Assert.Contains("SinceTheCheckpoint", GameDataManager.Singleton.CurrentData.DialogsSeen);
			Assert.Equal(125, GameDataManager.Singleton.CurrentData.LifePoints);

			// A death ending restores the checkpoint snapshot (300 life, no dialog) into an object
			// distinct from the snapshot itself.
			new LevelEndAction { Reason = ELevelEndReason.Death }.Start();
			Assert.DoesNotContain("SinceTheCheckpoint", GameDataManager.Singleton.CurrentData.DialogsSeen);
			Assert.Equal(300, GameDataManager.Singleton.CurrentData.LifePoints);
			Assert.NotSame(GameDataManager.Singleton.CheckpointData, GameDataManager.Singleton.CurrentData);
		}

		#endregion
	}
}
