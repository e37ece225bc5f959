using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Pankapu;
using UnityEngine;
using Xunit;
using Priority = Pankapu.EventDispatcher.EPriority;

namespace Game.Tests
{
	/// <summary>
	/// The enemies' scene ("Enemies") run from its start: activation and pooling, and each enemy's
	/// behaviour against the player. The player is put in front of each enemy
	/// (as walking there would) and acts through typed input.
	/// </summary>
	public class EnemyTests : RunnerTest
	{
		private readonly List<WeaponHitEvent> m_hits = new List<WeaponHitEvent>();
		private readonly List<KeyValuePair<int, AbstractWeapon>> m_attacks = new List<KeyValuePair<int, AbstractWeapon>>();

		public EnemyTests()
		{
			// The weapon hits that went through, blocked or not.
			EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, Priority.Indicator, OnWeaponHit);
			// The attacks that started, with their frame.
			EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, Priority.Indicator, OnAttackStart);
		}

		public override void Dispose()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, Priority.Indicator, OnWeaponHit);
			EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, Priority.Indicator, OnAttackStart);
			base.Dispose();
		}

		private void OnWeaponHit(PankapuEventArgs args)
		{
			m_hits.Add((WeaponHitEvent)args.Event);
		}

		private void OnAttackStart(PankapuEventArgs args)
		{
			m_attacks.Add(new KeyValuePair<int, AbstractWeapon>(Time.frameCount, ((AttackStartEvent)args.Event).Weapon));
		}

		/// <summary>Frames at which the weapon's attacks started.</summary>
		private int[] AttackFrames(AbstractWeapon weapon)
		{
			return m_attacks.Where(a => a.Value == weapon).Select(a => a.Key).ToArray();
		}

		#region Helpers

		/// <summary>Runs frames, failing if the condition breaks in any of them.</summary>
		private void RunWhile(Func<bool> condition, int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				m_runner.Frames(1);
				Assert.True(condition(), "broken after " + (i + 1) + " frames");
			}
		}

		private static string BodyAnimation(Component actor)
		{
			return actor.transform.FindChild("Body").GetComponent<SkeletonAnimation>().AnimationName;
		}

		/// <summary>Loads the scene and runs until the player is in game and controllable.</summary>
		private void StartScene()
		{
			StartLevel(EnemyScene.Name);
		}

		/// <summary>
		/// Puts the player standing at x on the ground below y, facing right or left, and lets the
		/// camera catch up (as walking there would).
		/// </summary>
		private void PutPlayer(float x, float y, bool facingRight, int frames = 90)
		{
			Player.Position = new Vector3(x, y, 0f);
			Player.LookingToTheRight = facingRight;
			Run("wait " + frames);
		}

		/// <summary>Presses BaseAttack every half second until the condition holds (at most tries presses).</summary>
		private void AttackUntil(Func<bool> condition, int tries = 20)
		{
			for (int i = 0; i < tries && !condition(); i++)
			{
				Run("press BaseAttack");
				for (int frame = 0; frame < 28 && !condition(); frame++)
					m_runner.Frames(1);
			}
			Assert.True(condition(), "not reached in " + tries + " attacks");
		}

		#endregion

		#region Activation and pooling

		[Fact]
		public void AnEnemyWakesWhenTheCameraReachesItsZoneAndSleepsWhenTheCameraLeavesTheLargerOne()
		{
			StartScene();
			Gelath gelath = Find<Gelath>("Gelath");
			Assert.False(gelath.enabled);
			Assert.False(gelath.HasSpawned);

			// Between the zones (the view 9.6 to each side of the player, the activation zone 5
			// and the deactivation zone 30 to each side of the Gelath): still asleep.
			PutPlayer(EnemyScene.GelathX - 20f, 0f, true);
			Assert.False(gelath.enabled);

			PutPlayer(EnemyScene.GelathX - 12f, 0f, true, 30);
			RunUntil(() => gelath.IsInGame);
			Assert.True(gelath.enabled);
			Assert.True(gelath.GetComponent<GelathController>().enabled);
			Assert.Contains("event SpawnStart Target=Gelath", m_output.ToString());

			// Back between the zones: it stays awake.
			PutPlayer(EnemyScene.GelathX - 20f, 0f, true);
			Assert.True(gelath.enabled);

			PutPlayer(EnemyScene.GelathX - 50f, 0f, true);
			Assert.False(gelath.enabled);
			Assert.False(gelath.GetComponent<GelathController>().enabled);
			Assert.True(gelath.HasSpawned);

			// Woken again it goes on living: no second spawn.
			PutPlayer(EnemyScene.GelathX - 12f, 0f, true);
			Assert.True(gelath.enabled);
			Assert.Equal(1, Count("event SpawnStart Target=Gelath"));
			AssertNoError();
		}

		[Fact]
		public void ADeadGelathPlaysItsDeathAndGoesBackToThePoolTheNextSpawnTakesItFrom()
		{
			StartScene();
			// The GelathManager's debug drop (G with a left click): a pair from its pool.
			PutPlayer(40f, 0f, true);
			Vector3 viewport = UnityEngine.Camera.main.WorldToViewportPoint(Player.Position + new Vector3(3f, 0f, 0f));
			Run("keydown G", "click " + viewport.x * Screen.width + " " + viewport.y * Screen.height, "keyup G");
			Gelath[] pair = UnityEngine.Object.FindObjectsOfType<Gelath>().Where(g => g.name.StartsWith("Gelath(Clone)")).ToArray();
			Assert.Equal(2, pair.Length);
			RunUntil(() => pair.All(g => g.IsInGame));
			Assert.Equal(ESpawnType.FromEnemy1, pair[0].SpawnType);
			Assert.Equal(ESpawnType.FromEnemy2, pair[1].SpawnType);

			// Killed (as a weapon's hit would): the death plays out, then it is back in the pool.
			Gelath victim = pair[0];
			new FeatureChangeAction(victim) { FeatureType = EFeatureType.LifePoints, BaseModifier = -20, Reason = EFeatureChangeReason.AttackHit, Source = Player }.Start();
			Assert.True(victim.IsDead);
			Assert.True(SoundPlayed("GelathDeath"));
			Assert.Contains("event DespawnStart Target=" + victim.name, m_output.ToString());
			Assert.Equal("OK_death", BodyAnimation(victim));
			Assert.False(victim.transform.FindChild("Shadow").gameObject.activeSelf);
			Assert.True(victim.gameObject.activeSelf);

			RunUntil(() => !victim.gameObject.activeSelf);
			Assert.False(victim.HasSpawned);

			Actor reused = GelathManager.Singleton.Spawn(Player.Position + new Vector3(3f, 0f, 0f), false, ESpawnType.Instant);
			Assert.Same(victim, reused);
			RunUntil(() => victim.IsInGame);
			Assert.Equal(20, victim.LifePointsFeature.Value);
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Gelath>().Count(g => g.name.StartsWith("Gelath(Clone)")));
			AssertNoError();
		}

		#endregion

		#region Gelath and Gelato

		[Fact]
		public void TheGelathStepsBetweenItsMovementEventsJumpsSometimesAndTurnsAtTheWalls()
		{
			StartScene();
			Gelath gelath = Find<Gelath>("Gelath");
			GravityActorMovementBehaviour movement = gelath.GetComponent<GravityActorMovementBehaviour>();
			PutPlayer(EnemyScene.GelathX - 12f, 0f, true, 30);
			RunUntil(() => gelath.IsInGame);

			// A step: moving only from startMoving (0.05 s into OK_run) to endMoving (0.4 s).
			RunUntil(() => BodyAnimation(gelath) != "OK_run");
			RunUntil(() => BodyAnimation(gelath) == "OK_run");
			Assert.False(gelath.IsMoving);
			RunUntil(() => gelath.IsMoving, 5);
			Assert.Equal("OK_run", BodyAnimation(gelath));
			Run("wait 2");
			Assert.Equal(3f, Mathf.Abs(movement.Velocity.x), 3);
			RunUntil(() => !gelath.IsMoving, 30);

			// Facing left at first, it reaches the left wall (x 51), turns, and later the right one.
			bool turnedRight = false, turnedLeft = false, jumped = false;
			RunUntil(() =>
			{
				jumped |= gelath.IsJumping;
				if (!turnedRight)
					turnedRight = gelath.LookingToTheRight;
				else if (!gelath.LookingToTheRight)
					turnedLeft = true;
				return turnedLeft && jumped;
			}, 3600);
			Assert.Contains("event JumpStart Target=Gelath", m_output.ToString());
			Assert.InRange(gelath.Position.x, 51f, 63f);
			AssertNoError();
		}

		[Fact]
		public void AHitGelathTurnsToThePlayerAndABlockedOneTurnsAway()
		{
			StartScene();
			Gelath gelath = Find<Gelath>("Gelath");
			PutPlayer(EnemyScene.GelathX - 12f, 0f, true, 30);
			RunUntil(() => gelath.IsInGame && gelath.LookingToTheRight && gelath.Position.x > 53f, 3600);

			// From behind, the sword turns it round (once its step is over).
			PutPlayer(gelath.Position.x - 1.4f, 0f, true, 1);
			AttackUntil(() => m_hits.Any(h => h.Target == gelath), 3);
			Assert.Equal(10, gelath.LifePointsFeature.Value);
			Assert.True(SoundPlayed("GelathHurt"));
			RunUntil(() => !gelath.LookingToTheRight, 60);
			Assert.True(gelath.Position.x > Player.Position.x);

			// Blocking, the player stops it: it turns away.
			RunUntil(() => !Player.CurrentAegis.BaseWeapon.IsAttacking, 60);
			Run("hold Block", "wait 2");
			Assert.True(Player.IsBlocking);
			PutPlayer(gelath.Position.x - 0.9f, 0f, true, 1);
			RunUntil(() => m_output.ToString().Contains("event ActorHit"), 120);
			RunUntil(() => gelath.LookingToTheRight, 60);
			Assert.Equal(300, Player.LifePointsFeature.Value);
			AssertNoError();
		}

		[Fact]
		public void AKilledGelatoSplitsIntoTwoGelathsThatJumpOutOfIt()
		{
			StartScene();
			Gelato gelato = Find<Gelato>("Gelato");
			PutPlayer(EnemyScene.GelatoX - 12f, 1f, true, 30);
			RunUntil(() => gelato.IsInGame);
			Assert.Equal("OK_run", BodyAnimation(gelato));

			PutPlayer(gelato.Position.x - 1.6f, 1f, true, 1);
			AttackUntil(() => gelato.IsDead);
			Vector3 deathPosition = gelato.Position;
			Gelath[] pair = UnityEngine.Object.FindObjectsOfType<Gelath>().Where(g => g.name.StartsWith("Gelath(Clone)")).ToArray();
			Assert.Equal(2, pair.Length);
			RunUntil(() => pair.All(g => g.IsSpawning), 5);
			Assert.Equal(ESpawnType.FromEnemy1, pair[0].SpawnType);
			Assert.Equal(ESpawnType.FromEnemy2, pair[1].SpawnType);

			// The first goes straight up, the second drifts back; each ends its spawn once recovered.
			Run("wait 10");
			Assert.All(pair, g => Assert.False(g.IsGrounded));
			Assert.Equal(deathPosition.x, pair[0].Position.x, 3);
			Assert.NotEqual(deathPosition.x, pair[1].Position.x);
			RunUntil(() => pair.All(g => g.IsInGame));
			Assert.Contains("event SpawnEnd Target=Gelath(Clone)", m_output.ToString());
			RunUntil(() => !gelato.gameObject.activeSelf);
			AssertNoError();
		}

		[Fact]
		public void AGelatoKilledByTheBraveryExplosionDoesNotSplit()
		{
			StartScene();
			Gelato gelato = Find<Gelato>("Gelato");
			PutPlayer(EnemyScene.GelatoX - 12f, 1f, true, 30);
			RunUntil(() => gelato.IsInGame);

			// The charged explosion (SpecialAttack held) goes off around the player, as the Gelato
			// comes toward it.
			AbstractWeapon explosion = Player.GetAegisByType(EAegisType.Bravery).ChargedSpecialWeapon;
			Assert.Equal(EWeaponID.BraveryExplosion, explosion.WeaponID);
			RunUntil(() => !gelato.LookingToTheRight && gelato.Position.x > 76f, 1200);
			PutPlayer(gelato.Position.x - 3.2f, 1f, true, 1);
			Run("hold SpecialAttack");
			RunUntil(() => gelato.IsDead, 120);
			Run("release SpecialAttack");
			Assert.Same(explosion, m_hits.Single(h => h.Target == gelato).Weapon);
			Assert.True(gelato.KilledByExplosion);
			RunUntil(() => !gelato.gameObject.activeSelf);
			Assert.DoesNotContain("SpawnStart Target=Gelath(Clone)", m_output.ToString());
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Gelath>().Where(g => g.name.StartsWith("Gelath(Clone)")));
			AssertNoError();
		}

		#endregion

		#region Zoldate, Soush and Slap

		[Fact]
		public void TheZoldateClawsThePlayerInRangeEveryFewSeconds()
		{
			StartScene();
			Zoldate zoldate = Find<Zoldate>("Zoldate");
			PutPlayer(EnemyScene.ZoldateX - 12f, 0f, true, 30);
			RunUntil(() => zoldate.IsInGame);

			// It walks up to the player standing still ahead of it and claws him.
			PutPlayer(zoldate.Position.x - 4f, 1f, true, 1);
			RunUntil(() => zoldate.Weapon.IsAttacking, 150);
			Assert.False(zoldate.IsMoving);
			Assert.Equal("OK_attack_01", BodyAnimation(zoldate));
			Assert.Contains("event AttackStart Weapon=Claw", m_output.ToString());
			Assert.True(SoundPlayed("ZoldateAttack"));
			RunUntil(() => m_hits.Any(h => h.Weapon == zoldate.Weapon), 60);
			Assert.Equal(275, Player.LifePointsFeature.Value);
			Assert.True(Player.IsDizzy);
			// The attack ends with its animation (0.8 s).
			RunUntil(() => !zoldate.Weapon.IsAttacking, 60);
			Assert.Equal(48, Time.frameCount - AttackFrames(zoldate.Weapon)[0], 1f);

			// The next claw comes 2.4 to 2.9 s after the first.
			RunUntil(() => AttackFrames(zoldate.Weapon).Length == 2, 200);
			Assert.InRange(AttackFrames(zoldate.Weapon)[1] - AttackFrames(zoldate.Weapon)[0], 144, 175);
			AssertNoError();
		}

		[Fact]
		public void TheZoldateTurnsBackAtALedgeButWaitsThereWhileItSeesThePlayer()
		{
			StartScene();
			Zoldate zoldate = Find<Zoldate>("Zoldate");
			PutPlayer(EnemyScene.ZoldateX + 30f, 0f, false, 30);
			PutPlayer(EnemyScene.ZoldateX + 12f, 0f, false, 30);
			RunUntil(() => zoldate.IsInGame);

			// Unseen (behind it), it walks to the left ledge (x 92) and turns back.
			RunUntil(() => zoldate.LookingToTheRight, 600);
			Assert.InRange(zoldate.Position.x, 92f, 93.5f);
			Assert.Equal("OK_run", BodyAnimation(zoldate));

			// Seen below the right ledge (x 104), the player keeps it waiting at the edge.
			PutPlayer(107.5f, 0f, false, 1);
			RunUntil(() => !zoldate.IsMoving && zoldate.Position.x > 102.5f, 600);
			RunWhile(() => zoldate.LookingToTheRight && !zoldate.IsMoving, 60);
			Assert.Equal("OK_static", BodyAnimation(zoldate));

			// When the player passes behind it, it turns round at once.
			PutPlayer(zoldate.Position.x - 3f, 1f, false, 2);
			Assert.False(zoldate.LookingToTheRight);
			AssertNoError();
		}

		[Fact]
		public void AZoldateHitFromBehindTurnsToThePlayer()
		{
			StartScene();
			Zoldate zoldate = Find<Zoldate>("Zoldate");
			PutPlayer(EnemyScene.ZoldateX - 12f, 0f, true, 30);
			RunUntil(() => zoldate.IsInGame);
			// Out of its sight (past its vision length, behind it), it patrols.
			PutPlayer(EnemyScene.ZoldateX + 14f, 0f, false, 1);
			RunUntil(() => zoldate.LookingToTheRight && zoldate.Position.x < 100f, 900);

			PutPlayer(zoldate.Position.x - 1.4f, 1f, true, 1);
			AttackUntil(() => m_hits.Any(h => h.Target == zoldate), 3);
			Assert.True(SoundPlayed("ZoldateHurt"));
			RunUntil(() => !zoldate.LookingToTheRight, 60);
			AssertNoError();
		}

		[Fact]
		public void TheSoushThrowsAtThePlayerInRangeAndBlocksWhenThePlayerComesClose()
		{
			StartScene();
			Soush soush = Find<Soush>("Soush");
			PutPlayer(EnemyScene.SoushX - 12f, 0f, true, 30);
			RunUntil(() => soush.IsInGame);

			// Seen on screen and level with it, or in range: it throws a projectile flying
			// straight at speed 2, which hits the player.
			PutPlayer(EnemyScene.SoushX - 5f, 0f, true, 1);
			RunUntil(() => soush.Weapon.IsAttacking, 90);
			Assert.Equal("OK_attack", BodyAnimation(soush));
			SoushProjectile projectile = null;
			RunUntil(() => (projectile = UnityEngine.Object.FindObjectsOfType<SoushProjectile>().SingleOrDefault()) != null, 30);
			float x = projectile.Position.x;
			Run("wait 30");
			Assert.Equal(x - 1f, projectile.Position.x, 2);
			RunUntil(() => m_hits.Any(h => h.Weapon == projectile && h.Target == Player), 180);
			Assert.Equal(275, Player.LifePointsFeature.Value);
			RunUntil(() => !projectile.gameObject.activeSelf, 30);

			// The next throw waits 1.2 to 1.5 s.
			RunUntil(() => AttackFrames(soush.Weapon).Length == 2, 120);
			Assert.InRange(AttackFrames(soush.Weapon)[1] - AttackFrames(soush.Weapon)[0], 72, 91);

			// Close up it blocks, and the sword is blocked; it ends the block once the player goes.
			PutPlayer(EnemyScene.SoushX - 1.2f, 0f, true, 1);
			RunUntil(() => soush.IsBlocking, 30);
			Assert.Contains("event BlockStart Actor=Soush", m_output.ToString());
			AttackUntil(() => m_hits.Any(h => h.Target == soush), 3);
			Assert.True(m_hits.Last(h => h.Target == soush).IsBlocked);
			Assert.Equal(30, soush.LifePointsFeature.Value);
			Run("wait 2");
			Assert.Equal("OK_block_hit", BodyAnimation(soush));

			PutPlayer(EnemyScene.SoushX + 5f, 0f, false, 1);
			Assert.Equal("OK_block_end", BodyAnimation(soush));
			RunUntil(() => !soush.IsBlocking, 30);
			// It always faces the player.
			RunUntil(() => soush.LookingToTheRight, 30);
			AssertNoError();
		}

		[Fact]
		public void ASoushProjectileHittingNothingImpactsAfterItsLifespan()
		{
			StartScene();
			Soush soush = Find<Soush>("Soush");
			PutPlayer(EnemyScene.SoushX - 12f, 0f, true, 30);
			RunUntil(() => soush.IsInGame);
			PutPlayer(EnemyScene.SoushX - 5f, 0f, true, 1);
			SoushProjectile projectile = null;
			RunUntil(() => (projectile = UnityEngine.Object.FindObjectsOfType<SoushProjectile>().SingleOrDefault()) != null, 90);
			// The player is gone (far off): after 5 s of flight it stops and its impact plays.
			PutPlayer(EnemyScene.SoushX - 60f, 0f, true, 1);
			float x = projectile.Position.x;
			RunWhile(() => projectile.gameObject.activeSelf && x != (x = projectile.Position.x), 290);
			Run("wait 1");
			RunUntil(() => x == (x = projectile.Position.x), 30);
			Run("wait 5");
			Assert.Equal(x, projectile.Position.x);
			RunUntil(() => !projectile.gameObject.activeSelf, 30);
			AssertNoError();
		}

		[Fact]
		public void TheSlapSlapsThePlayerInRangeAndIsDizzyWhenItsHitIsBlocked()
		{
			StartScene();
			Slap slap = Find<Slap>("Slap");
			PutPlayer(EnemyScene.SlapX - 12f, 0f, true, 30);
			RunUntil(() => slap.IsInGame);

			PutPlayer(EnemyScene.SlapX + 1.2f, 0f, false, 1);
			RunUntil(() => slap.Weapon.IsAttacking, 10);
			Assert.True(slap.LookingToTheRight);
			Assert.Equal("OK_attack_01", BodyAnimation(slap));
			RunUntil(() => m_hits.Any(h => h.Weapon == slap.Weapon), 60);
			Assert.False(m_hits.Last().IsBlocked);
			Assert.Equal(275, Player.LifePointsFeature.Value);
			RunUntil(() => !slap.Weapon.IsAttacking && !Player.IsDizzy, 120);

			// Facing it and blocking, the player blocks the next slap: the Slap is dizzy.
			Run("hold Block", "wait 2");
			PutPlayer(EnemyScene.SlapX + 1.2f, 0f, false, 1);
			RunUntil(() => m_hits.Count(h => h.Weapon == slap.Weapon) == 2, 120);
			Assert.True(m_hits.Last().IsBlocked);
			Assert.True(slap.IsDizzy);
			Assert.Contains("event DizzinessStart Source=Pankapu Actor=Slap", m_output.ToString());
			Run("wait 2");
			Assert.Equal("OK_hit", BodyAnimation(slap));
			Assert.Equal(275, Player.LifePointsFeature.Value);
			AssertNoError();
		}

		#endregion

		#region RockGelath, CrystalGelath and FlyingGelath

		[Fact]
		public void TheRockGelathWalksBetweenItsWallsAndItsRockBlocksTheSword()
		{
			StartScene();
			RockGelath rock = Find<RockGelath>("RockGelath");
			PutPlayer(EnemyScene.RockGelathX - 12f, 0f, true, 30);
			RunUntil(() => rock.IsInGame);
			RunUntil(() => rock.IsMoving, 5);
			Assert.Equal("OK_run", BodyAnimation(rock));
			RunUntil(() => rock.LookingToTheRight, 300);
			Assert.InRange(rock.Position.x, 151f, 152f);

			PutPlayer(rock.Position.x + 1.5f, 0f, false, 1);
			AttackUntil(() => m_hits.Any(h => h.Target == rock), 3);
			Assert.True(m_hits.Last(h => h.Target == rock).IsBlocked);
			Assert.Equal(20, rock.LifePointsFeature.Value);
			Spine.Skeleton skeleton = rock.transform.FindChild("Body").GetComponent<SkeletonAnimation>().Skeleton;
			Assert.NotNull(skeleton.FindSlot("RockRed").Attachment);
			AssertNoError();
		}

		[Fact]
		public void OnlyTheBraverySpecialAirAttackBreaksTheRock()
		{
			StartScene();
			RockGelath rock = Find<RockGelath>("RockGelath");
			PutPlayer(EnemyScene.RockGelathX - 12f, 0f, true, 30);
			RunUntil(() => rock.IsInGame);
			RunUntil(() => rock.LookingToTheRight && rock.Position.x > 153.5f && rock.Position.x < 158f, 600);

			// In the air (a hop), the special attack is the air attack (no input leads to it:
			// the player's own call).
			PutPlayer(rock.Position.x - 1.5f, 0f, true, 1);
			Run("press Jump");
			Assert.False(Player.IsGrounded);
			Player.SpecialAttack();
			AbstractWeapon air = Player.CurrentAegis.SpecialAirWeapon;
			Assert.True(air.IsAttacking);
			RunUntil(() => m_hits.Any(h => h.Target == rock), 30);
			WeaponHitEvent hit = m_hits.Single(h => h.Target == rock);
			Assert.Same(air, hit.Weapon);
			Assert.False(hit.IsBlocked);
			Assert.True(rock.LifePointsFeature.Value < 20);
			Spine.Skeleton skeleton = rock.transform.FindChild("Body").GetComponent<SkeletonAnimation>().Skeleton;
			Assert.Null(skeleton.FindSlot("RockRed").Attachment);
			Assert.Null(skeleton.FindSlot("RockBlack").Attachment);

			// Now the sword gets through too.
			RunUntil(() => Player.IsGrounded && !air.IsAttacking, 60);
			RunUntil(() => !Player.IsDizzy, 60);
			PutPlayer(rock.Position.x - 1.5f, 0f, true, 1);
			AttackUntil(() => m_hits.Count(h => h.Target == rock) == 2, 3);
			Assert.False(m_hits.Last(h => h.Target == rock).IsBlocked);
			AssertNoError();
		}

		[Fact]
		public void TheCrystalGelathCrawlsRoundItsBlockAndTurnsAtTheSpur()
		{
			StartScene();
			CrystalGelath crystal = Find<CrystalGelath>("CrystalGelath");
			PutPlayer(EnemyScene.CrystalGelathX - 12f, 0f, true, 30);
			RunUntil(() => crystal.IsInGame);
			RunUntil(() => crystal.IsMoving, 5);
			Assert.Equal("OK_run", BodyAnimation(crystal));

			// Going right along the top, it meets the spur (x 177) and goes back.
			RunUntil(() => !crystal.LookingToTheRight, 120);
			Assert.InRange(crystal.Position.x, 176f, 176.6f);
			Assert.Equal(2f, crystal.Position.y);

			// Round the left corner, turning its back to the left (up to 90), down the side to
			// the floor, and back up with the same turn.
			RunUntil(() => crystal.Position.y < 1.5f, 600);
			Assert.Equal(174f, crystal.Position.x, 3);
			Assert.InRange(crystal.transform.eulerAngles.z, 1f, 90f);
			RunUntil(() => crystal.LookingToTheRight, 300);
			Assert.Equal(174f, crystal.Position.x, 3);
			Run("wait 30");
			Assert.InRange(crystal.transform.eulerAngles.z, 1f, 90f);
			AssertNoError();
		}

		[Fact]
		public void TheCrystalGelathCrossingACornerInOneStepStopsAtTheFloorBelow()
		{
			StartScene();
			CrystalGelath crystal = Find<CrystalGelath>("CrystalGelath");
			PutPlayer(EnemyScene.CrystalGelathX - 12f, 0f, true, 30);
			RunUntil(() => crystal.IsInGame);
			RunUntil(() => !crystal.LookingToTheRight && crystal.Position.x < 174.2f, 600);

			// A 2 long step round the corner and down the side: it stops half its width (0.5)
			// above the floor.
			crystal.Speed = 120f;
			Run("wait 1");
			Assert.Equal(new Vector3(174f, 0.5f, 0f), crystal.Position);
			AssertNoError();
		}

		[Fact]
		public void TheCrystalShellBlocksHitsUntilACrystalDestructorBreaksIt()
		{
			StartScene();
			CrystalGelath crystal = Find<CrystalGelath>("CrystalGelath");
			PutPlayer(EnemyScene.CrystalGelathX - 12f, 0f, true, 30);
			RunUntil(() => crystal.IsInGame);
			PutPlayer(172.6f, 0f, true, 1);
			RunUntil(() => crystal.Position.x < 174.1f && crystal.Position.y < 1.2f, 900);

			AttackUntil(() => m_hits.Any(h => h.Target == crystal), 3);
			Assert.True(m_hits.Last(h => h.Target == crystal).IsBlocked);
			Assert.Equal(20, crystal.LifePointsFeature.Value);
			Spine.Skeleton skeleton = crystal.transform.FindChild("Body").GetComponent<SkeletonAnimation>().Skeleton;
			Assert.NotNull(skeleton.FindSlot("upspike_mid").Attachment);

			// The crystal-destructor power (an animyth's action) arms the Bravery weapons: the
			// next hit breaks the shell (blocked still), the one after hurts.
			RunUntil(() => !Player.CurrentAegis.BaseWeapon.IsAttacking, 60);
			new BraveryCrystalDestructorAction().Start();
			RunUntil(() => crystal.Position.x < 174.1f && crystal.Position.y < 1.2f, 900);
			AttackUntil(() => m_hits.Count(h => h.Target == crystal) == 2, 3);
			Assert.True(m_hits.Last(h => h.Target == crystal).IsBlocked);
			Assert.Null(skeleton.FindSlot("upspike_mid").Attachment);
			Assert.Null(skeleton.FindSlot("frontspike_left").Attachment);
			Assert.True(crystal.transform.FindChild("CrystalBreakFX").gameObject.activeSelf);
			Assert.Equal(0.8f, crystal.Collider.size.y);
			Assert.Equal(0.4f, crystal.Collider.offset.y);

			RunUntil(() => !Player.CurrentAegis.BaseWeapon.IsAttacking, 60);
			RunUntil(() => crystal.Position.x < 174.1f && crystal.Position.y < 1.2f, 900);
			AttackUntil(() => m_hits.Count(h => h.Target == crystal) == 3, 3);
			Assert.False(m_hits.Last(h => h.Target == crystal).IsBlocked);
			Assert.True(crystal.LifePointsFeature.Value < 20);
			AssertNoError();
		}

		[Fact]
		public void TheFlyingGelathPatrolsItsZoneAndLobsAtThePlayerInRange()
		{
			StartScene();
			FlyingGelath flying = Find<FlyingGelath>("FlyingGelath");
			PutPlayer(EnemyScene.FlyingGelathX - 30f, 0f, true, 30);
			PutPlayer(EnemyScene.FlyingGelathX - 14f, 0f, true, 30);
			RunUntil(() => flying.IsInGame);

			float left = float.MaxValue, right = float.MinValue, low = float.MaxValue, high = float.MinValue;
			RunWhile(() =>
			{
				left = Mathf.Min(left, flying.Position.x);
				right = Mathf.Max(right, flying.Position.x);
				low = Mathf.Min(low, flying.Position.y);
				high = Mathf.Max(high, flying.Position.y);
				return !flying.Weapon.IsAttacking;
			}, 600);
			Assert.InRange(left, 190f, 193f);
			Assert.InRange(right, 199f, 202f);
			Assert.True(high - low > 0.8f);

			PutPlayer(flying.Position.x - 2f, 0f, true, 1);
			RunUntil(() => flying.Weapon.IsAttacking, 10);
			FlyingGelathProjectile projectile = null;
			RunUntil(() => (projectile = UnityEngine.Object.FindObjectOfType<FlyingGelathProjectile>()) != null, 30);
			Assert.True(projectile.Velocity.y > 0f);
			RunUntil(() => !projectile.gameObject.activeSelf, 120);
			AssertNoError();
		}

		[Fact]
		public void AFlyingGelathHitFromBehindTurnsToThePlayer()
		{
			StartScene();
			FlyingGelath flying = Find<FlyingGelath>("FlyingGelath");
			PutPlayer(EnemyScene.FlyingGelathX - 14f, 0f, true, 30);
			RunUntil(() => flying.IsInGame);
			RunUntil(() => flying.LookingToTheRight && flying.Position.x > 193f && flying.Position.x < 196f, 900);

			// A jump attack from behind it.
			PutPlayer(flying.Position.x - 1f, 0f, true, 1);
			Run("hold Jump", "wait 5", "press BaseAttack", "release Jump");
			RunUntil(() => m_hits.Any(h => h.Target == flying), 30);
			RunUntil(() => !flying.LookingToTheRight, 120);
			Assert.True(flying.Position.x > Player.Position.x);
			AssertNoError();
		}

		#endregion

		#region Tyracine and Gangreyn

		[Fact]
		public void TyracineIsStunnedByEachHitAndBumpedAtItsFloorOfLife()
		{
			StartScene();
			TyracineActor tyracine = Find<TyracineActor>("Tyracine");
			PutPlayer(EnemyScene.TyracineX - 12f, 0f, true, 30);
			Assert.True(tyracine.IsInGame);
			Assert.Equal("OK_Idle", BodyAnimation(tyracine));

			PutPlayer(EnemyScene.TyracineX - 2.2f, 0f, true, 1);
			AttackUntil(() => m_hits.Any(h => h.Target == tyracine), 3);
			Run("wait 2");
			Assert.Equal("OK_Static_stun", BodyAnimation(tyracine));
			Assert.True(tyracine.LifePointsFeature.Value < 900);

			new FeatureChangeAction(tyracine) { FeatureType = EFeatureType.LifePoints, BaseModifier = -1000, Reason = EFeatureChangeReason.AttackHit, Source = Player }.Start();
			Assert.Equal(600, tyracine.LifePointsFeature.Value);
			Assert.False(tyracine.IsDead);
			Run("wait 2");
			Assert.Equal("OK_Bump", BodyAnimation(tyracine));
			Assert.Contains("event InvulnerabilityStart Target=Tyracine", m_output.ToString());
			RunUntil(() => BodyAnimation(tyracine) == "OK_Idle", 90);
			AssertNoError();
		}

		[Fact]
		public void GangreynFiresItsHandOnceEachTimeThePlayerEntersTheZoneInFrontOfIt()
		{
			StartScene();
			GangreynActor gangreyn = Find<GangreynActor>("Gangreyn");
			GangreynController controller = gangreyn.GetComponent<GangreynController>();
			GangreynHandWeapon hand = controller.HandWeapon as GangreynHandWeapon;
			PutPlayer(EnemyScene.GangreynX - 12f, 0f, true, 30);
			RunUntil(() => gangreyn.IsInGame);
			Assert.Equal("static", BodyAnimation(gangreyn));
			Assert.False(hand.Renderer.enabled);

			// Walking into the zone in front of it: its machine sets UseWeapon.
			Run("axis Horizontal 1");
			RunUntil(() => hand.IsAttacking, 120);
			Run("axis Horizontal 0", "wait 1");
			Assert.False(controller.UseWeapon);
			Assert.True(hand.Renderer.enabled);
			Assert.Equal("Attack", hand.Animator.lastPlayedState);
			Assert.Equal("spell+laugh", BodyAnimation(gangreyn));
			RunUntil(() => m_hits.Any(h => h.Weapon == hand && h.Target == Player), 30);

			RunUntil(() => !hand.IsAttacking, 70);
			Assert.Contains("event AttackEnd Weapon=Hand", m_output.ToString());
			Assert.False(hand.Renderer.enabled);
			Run("wait 2");
			Assert.Equal("static", BodyAnimation(gangreyn));

			// Pushed out by the hit, the player walks in again: one more attack, then none while it stands.
			Run("axis Horizontal 1");
			RunUntil(() => AttackFrames(hand).Length == 2, 120);
			Run("axis Horizontal 0", "wait 150");
			Assert.Equal(2, AttackFrames(hand).Length);
			AssertNoError();
		}

		#endregion
	}
}
