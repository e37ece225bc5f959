/*
 * Exercises game rules on enemies built in code, with no scene or input runner: life-point changes
 * through FeatureChangeAction, timed and endless actions advanced by explicit ActionManager.Run
 * calls, and a lock that refuses movement for its own target only. Each test starts after
 * Host.Reset, and Dispose stops every action still thrown before resetting again, so nothing
 * carries into the next test.
 */
using System;
using EngineHost;
using Pankapu;
using UnityEngine;
using Xunit;
using Priority = Pankapu.EventDispatcher.EPriority;

namespace Game.Tests
{
	/// <summary>The game's rules for features, refused actions, timed actions, locks and action points.</summary>
	public class GameRulesTests : IDisposable
	{
		public GameRulesTests()
		{
			// xUnit builds a new instance for each test, so this reset runs before every one of
			// them.
			Host.Reset();
		}

		public void Dispose()
		{
			// The list is copied first because stopped actions leave ThrowedActions while the loop
			// runs.
			foreach (IAbstractAction action in ActionManager.Singleton.ThrowedActions.ToArray())
				action.Stop();
			Host.Reset();
		}

		/// <summary>An enemy spawned into the game the way ActorActivator spawns one.</summary>
		private static Gelath NewGelath(string name)
		{
			GameObject go = new GameObject(name);
			// Adding the component while the object is inactive defers its Awake until activation,
			// so Data is already set when it wakes.
			go.SetActive(false);
			Gelath gelath = go.AddComponent<Gelath>();
			gelath.Data = ScriptableObject.CreateInstance<SimpleEnemyData>();
			go.SetActive(true);
			new SpawnAction { Target = gelath, SpawnType = ESpawnType.Instant }.Start();
			// The spawn only takes effect once the manager runs; after that the enemy counts as in
			// game.
			ActionManager.Singleton.Run();
			Assert.True(gelath.IsInGame);
			return gelath;
		}

		private static FeatureChangeAction Change(GameElement target, EOperationType operation, int baseModifier, int maximumModifier = 0)
		{
			return new FeatureChangeAction(target) { FeatureType = EFeatureType.LifePoints, Operation = operation, BaseModifier = baseModifier, MaximumModifier = maximumModifier };
		}

		[Fact]
		public void LifeChangesFollowTheOperationCapAndBounds()
		{
			Gelath gelath = NewGelath("gelath");
			Gelath other = NewGelath("other");
			int seenByCondition = -1;
			// Registered at Condition priority, it reads 70 after the first change, so the new
			// value is already applied when Condition handlers run.
			PankapuEventHandler condition = args => seenByCondition = gelath.LifePointsFeature.Value;
			EventDispatcher.Singleton.addEventHandler(EEventType.LifePointsChange, Priority.Condition, condition);

			Change(gelath, EOperationType.Add, -30).Start();
			Assert.Equal(70, gelath.LifePointsFeature.Value);
			Assert.Equal(70, seenByCondition);
			Assert.Equal(100, other.LifePointsFeature.Value);

			// Base -50 with maximum modifier -25 ends at 45, which is 25 below 70.
			Change(gelath, EOperationType.Add, -50, -25).Start();
			Assert.Equal(45, gelath.LifePointsFeature.Value);

			// +500 stops at 100, the full life seen at the start.
			Change(gelath, EOperationType.Add, 500).Start();
			Assert.Equal(100, gelath.LifePointsFeature.Value);

			Change(gelath, EOperationType.Set, 10).Start();
			Assert.Equal(10, gelath.LifePointsFeature.Value);

			// A divisor of zero kills the enemy.
			Change(gelath, EOperationType.Divide, 0).Start();
			Assert.True(gelath.IsDead);
			EventDispatcher.Singleton.removeEventHandler(EEventType.LifePointsChange, Priority.Condition, condition);
		}

		[Fact]
		public void TimedActionStopsItselfAfterItsDuration()
		{
			Gelath gelath = NewGelath("gelath");
			DizzinessInvulnerabilityAction timed = new DizzinessInvulnerabilityAction(gelath) { Duration = 0.1f };
			DizzinessInvulnerabilityAction endless = new DizzinessInvulnerabilityAction(gelath);
			Assert.True(timed.Start());
			Assert.True(endless.Start());

			for (int frame = 0; frame < 5; frame++)
				ActionManager.Singleton.Run();
			Assert.True(timed.IsRunning);
			// While the invulnerability runs, a new dizziness is refused.
			Assert.False(new DizzinessAction(gelath).Start());

			for (int frame = 0; frame < 2; frame++)
				ActionManager.Singleton.Run();
			Assert.False(timed.IsRunning);
			// With no Duration, the action runs until it is stopped.
			Assert.True(endless.IsRunning);
			endless.Stop();

			// Two started together stop in the same run: the second is not skipped as the first
			// leaves the manager's list.
			DizzinessInvulnerabilityAction first = new DizzinessInvulnerabilityAction(gelath) { Duration = 0.1f };
			DizzinessInvulnerabilityAction second = new DizzinessInvulnerabilityAction(gelath) { Duration = 0.1f };
			Assert.True(first.Start());
			Assert.True(second.Start());
			// Only the first is waited on; the second must have stopped in that same run.
			while (first.IsRunning)
				ActionManager.Singleton.Run();
			Assert.False(second.IsRunning);
		}

		[Fact]
		public void LockCancelsItsEventOnlyForItsOwnTargets()
		{
			Gelath locked = NewGelath("locked");
			Gelath free = NewGelath("free");
			LockMovementAction lockMovement = new LockMovementAction(locked);
			lockMovement.Start();

			MovementAction moveLocked = new MovementAction(locked);
			MovementAction moveFree = new MovementAction(free);
			Assert.False(moveLocked.Start());
			Assert.False(locked.IsMoving);
			Assert.True(moveFree.Start());
			Assert.True(free.IsMoving);

			lockMovement.Stop();
			Assert.True(moveLocked.Start());
			moveLocked.Stop();
			moveFree.Stop();
		}
	}
}
