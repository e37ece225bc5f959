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
	/// The player fights in a level run from the start (the example's level scene, typed input),
	/// on the training ground high above it where the "Training" scene starts (see CombatParts):
	/// block, dodge, sword combo, sword throw, charged explosion, bow, aegis switch and unlock,
	/// weapon hits, body contact, hazards, Bravery crystals and the Bravery animyth's upgrades.
	/// </summary>
	public class CombatTests : RunnerTest
	{
		private readonly List<WeaponHitEvent> m_hits = new List<WeaponHitEvent>();

		public CombatTests()
		{
			// The weapon hits that went through (refused ones stop before Indicator).
			EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, Priority.Indicator, OnWeaponHit);
		}

		public override void Dispose()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, Priority.Indicator, OnWeaponHit);
			base.Dispose();
		}

		private void OnWeaponHit(PankapuEventArgs args)
		{
			m_hits.Add((WeaponHitEvent)args.Event);
		}

		#region Scene

		private static int LifePoints
		{
			get { return Player.LifePointsFeature.Value; }
		}

		private static int ActionPoints
		{
			get { return Player.ActionPointsFeature.Value; }
		}

		private static Aegis Bravery
		{
			get { return Player.GetAegisByType(EAegisType.Bravery); }
		}

		private static Aegis Ardour
		{
			get { return Player.GetAegisByType(EAegisType.Ardour); }
		}

		/// <summary>The target enemy of the training ground.</summary>
		private static Gelath Target
		{
			get { return UnityEngine.Object.FindObjectOfType<Gelath>(); }
		}

		private static MeleeWeapon Bite
		{
			get { return Target.GetComponentsInChildren<MeleeWeapon>(true)[0]; }
		}

		/// <summary>
		/// The "Training" scene: the player in game on the training ground's floor at x 0, and the
		/// target in game (its activator wakes it once the camera is there).
		/// </summary>
		private void StartTraining()
		{
			StartLevel(Scenes.TrainingScene);
			RunUntil(() => Target != null && Target.IsInGame);
		}

		/// <summary>Moves the player along the training ground's floor to x (as a walk there would) and runs until it stands there.</summary>
		private void StandAt(float x)
		{
			Player.Position = new Vector3(x, CombatParts.ArenaTop, 0f);
			RunUntil(() => Player.IsGrounded && Player.Ground.name == "ArenaFloor");
			m_runner.Frames(1);
		}

		/// <summary>Jumps under the Bravery animyth and takes it (burn on hit, the crystal destructor, a third strike).</summary>
		private void TakeBraveryAnimyth()
		{
			StandAt(LootParts.BraveryAnimythX);
			Run("press Jump");
			Assert.Contains("event Loot Loot=Animyth_Bravery_1 Looter=Pankapu", m_output.ToString());
			RunUntil(() => Player.IsGrounded);
		}

		/// <summary>Unlocks Ardour through its action data, then switches to it with NextAegis and waits for the change to end.</summary>
		private void TakeArdour()
		{
			new UnlockAegisActionData { Aegis = EAegisType.Ardour }.CreateAction(Player).Start();
			Run("press NextAegis", "wait 25");
			Assert.Same(Ardour, Player.CurrentAegis);
		}

		private static void SetActionPoints(int value)
		{
			new FeatureChangeAction(Player) { FeatureType = EFeatureType.ActionPoints, Operation = EOperationType.Set, BaseModifier = value }.Start();
		}

		#endregion

		#region Jobs

		[Fact]
		public void BlockingBravery_StopsHitsFromTheFacedSide()
		{
			StartTraining();
			Run("hold Block", "wait 2");
			Assert.True(Player.IsBlocking);
			Assert.Equal("OK_block", Display.BraveryBody.AnimationName);
			Run("axis Horizontal 1", "wait 5");
			Assert.False(Player.IsMoving);
			Assert.Equal(0f, Player.Position.x, 3);
			Run("axis Horizontal 0");

			// Blocking toward the target: its bite, told by its machine as the player comes up, and its body do nothing.
			StandAt(2.2f);
			RunUntil(() => m_hits.Any(hit => hit.Weapon == Bite), 5);
			Assert.True(m_hits.Single(hit => hit.Weapon == Bite).IsBlocked);
			Assert.Equal("OK_block_hit", Display.BraveryBody.AnimationName);
			Assert.True(SoundPlayed("BlockHit"));
			Run("wait 10");
			Assert.Contains("event ActorHit Actors=Pankapu Actors=TargetGelath", m_output.ToString());
			Assert.Equal(300, LifePoints);
			Assert.True(Player.IsBlocking);
			AssertNoError();
		}

		[Fact]
		public void BlockIsRefusedInTheAir()
		{
			StartLevel();
			Run("hold Jump", "wait 5", "hold Block", "wait 2");
			Assert.False(Player.IsGrounded);
			Assert.False(Player.IsBlocking);
			RunUntil(() => Player.IsBlocking);
			Assert.True(Player.IsGrounded);
		}

		[Fact]
		public void ArdourDodge_PushesBackUntilItsAnimationEnds()
		{
			StartLevel();
			TakeArdour();
			float start = Player.Position.x;
			Run("press Block");
			Assert.Contains("event DodgeStart Actor=Pankapu", m_output.ToString());
			Assert.Equal("OK_dodge", Display.ArdourBody.AnimationName);
			RunUntil(() => m_output.ToString().Contains("event DodgeEnd Actor=Pankapu"), 30);
			Assert.InRange(start - Player.Position.x, 1.6f, 2f);
			Assert.True(SoundPlayed("Dodge"));
			Run("wait 5");
			Assert.Equal(1, Count("event DodgeStart"));
			AssertNoError();
		}

		[Fact]
		public void BraverySwordCombo_ChainsInsideTheWindowAndHitsWhileTheColliderIsActive()
		{
			StartTraining();
			StandAt(1.5f);
			ComboWeapon sword = Bravery.BaseWeapon;
			Run("press BaseAttack");
			Assert.True(sword.IsAttacking);
			Assert.Equal("OK_attack_01", Display.BraveryBody.AnimationName);
			Assert.False(sword.GetComponent<Collider2D>().enabled);
			RunUntil(() => sword.GetComponent<Collider2D>().enabled, 10);
			Run("wait 1");
			Assert.Equal(90, Target.LifePointsFeature.Value);
			Assert.True(SoundPlayed("Sword1"));

			Run("wait 4", "press BaseAttack");
			Assert.Equal(1, sword.CurrentComboIndex);
			Assert.Contains("event ComboChange Weapon=Sword", m_output.ToString());
			Assert.Equal("OK_attack_02", Display.BraveryBody.AnimationName);
			RunUntil(() => Target.LifePointsFeature.Value < 90, 15);
			Assert.Equal(70, Target.LifePointsFeature.Value);

			RunUntil(() => !sword.IsAttacking, 40);
			Assert.Equal(0, sword.CurrentComboIndex);
			Assert.Equal(2, Count("event AttackEnd Weapon=Sword"));
			AssertNoError();
		}

		[Fact]
		public void BraverySwordThrow_FliesOutAndBack()
		{
			StartTraining();
			StandAt(-1f);
			BraverySwordThrow swordThrow = (BraverySwordThrow)Bravery.SpecialWeapon;
			float rest = swordThrow.LocalPosition.x;
			Run("press SpecialAttack");
			Assert.True(swordThrow.IsAttacking);
			Assert.Equal("OK_specialAttack", Display.BraveryBody.AnimationName);
			Assert.Equal(70, ActionPoints);
			Assert.False(swordThrow.Renderers[0].enabled);

			float farthest = 0f;
			RunUntil(() => { farthest = Mathf.Max(farthest, swordThrow.LocalPosition.x - rest); return !swordThrow.IsAttacking; }, 90);
			Assert.InRange(farthest, 5.9f, 6f);
			Assert.Equal(rest, swordThrow.LocalPosition.x, 1);
			Assert.False(swordThrow.Renderers[0].enabled);
			Assert.Equal(80, Target.LifePointsFeature.Value);
			AssertNoError();
		}

		[Fact]
		public void BraveryChargedExplosion_PreparesExplodesAndThrowsFireballs()
		{
			StartTraining();
			StandAt(1.5f);
			BraveryExplosion explosion = (BraveryExplosion)Bravery.ChargedSpecialWeapon;
			Run("hold SpecialAttack", "wait 22");
			Assert.True(explosion.IsPreparing);
			Assert.Equal("OK_specialAttack_charge_01_startup", Display.BraveryBody.AnimationName);
			Assert.True(explosion.ConcentrateFX.activeSelf);
			Assert.True(SoundPlayed("ExplosionChargeLoop"));

			RunUntil(() => explosion.IsAttacking, 70);
			Assert.Equal("OK_specialAttack_charge_03_release", Display.BraveryBody.AnimationName);
			Assert.True(explosion.ExplosionFX.activeSelf);
			Assert.Equal(50, ActionPoints);
			Run("wait 2", "release SpecialAttack");
			Assert.Equal(60, Target.LifePointsFeature.Value);
			Assert.True(explosion.IsAttacking);

			RunUntil(() => !explosion.IsAttacking, 40);
			Assert.False(explosion.ExplosionFX.activeSelf);
			Assert.InRange(Target.Position.x - CombatParts.TargetX, 2f, 2.3f);
			Assert.Equal(3, Count("event AttackStart Weapon=FireballSatelliteFXItem(Clone)"));

			// The fireballs orbit the player: walked up to the target, they burst on it.
			Run("axis Horizontal 1", "wait 12", "axis Horizontal 0");
			RunUntil(() => Target.LifePointsFeature.Value == 30, 120);
			Assert.Equal(3, Count("event AttackEnd Weapon=FireballSatelliteFXItem(Clone)"));
			// Each goes once its burst's particles are gone.
			RunUntil(() => UnityEngine.Object.FindObjectsOfType<FireballSatelliteFXItem>().Length == 0, 62);
			AssertNoError();
		}

		[Fact]
		public void BraveryChargedExplosion_ReleasedBeforeChargedIsCancelled()
		{
			StartLevel();
			BraveryExplosion explosion = (BraveryExplosion)Bravery.ChargedSpecialWeapon;
			Run("hold SpecialAttack", "wait 40");
			Assert.True(explosion.IsPreparing);
			Run("release SpecialAttack", "wait 2");
			Assert.False(explosion.IsPreparing);
			Assert.False(explosion.ConcentrateFX.activeSelf);
			Run("wait 60");
			Assert.False(explosion.IsAttacking);
			Assert.DoesNotContain("event AttackStart Weapon=Explosion", m_output.ToString());
			Assert.Equal(100, ActionPoints);
			Assert.Equal("OK_static", Display.BraveryBody.AnimationName);

			// Held on the ground, released in a jump onto the moving platform (2.4 up) that lands
			// within the 0.3 s: no preparation once landed.
			Run("axis Horizontal -1", "wait 40", "axis Horizontal 0", "hold SpecialAttack", "wait 1", "hold Jump", "wait 4", "release Jump", "release SpecialAttack");
			Assert.False(Player.IsGrounded);
			RunUntil(() => Player.IsGrounded, 15);
			Run("wait 30");
			Assert.False(explosion.IsPreparing);
			Assert.Equal(1, Count("event AttackPreparationStart"));
		}

		[Fact]
		public void ArdourBow_AimsAtTheNearestOpponentInViewAndHitsOncePerComboStep()
		{
			StartTraining();
			TakeArdour();
			StandAt(-2f);
			ArdourBow bow = (ArdourBow)Ardour.BaseWeapon;
			RunUntil(() => bow.NearestOpponent == Target, 5);
			Assert.True(bow.Targeting.activeSelf);
			Assert.Equal(Target.GetComponentsInChildren<ActorCollider>(true)[0].Collider.bounds.center.x, bow.Targeting.transform.position.x, 2);

			Run("press BaseAttack");
			RunUntil(() => Target.LifePointsFeature.Value < 100, 10);
			Assert.Equal(95, Target.LifePointsFeature.Value);
			Run("wait 5", "press BaseAttack");
			Assert.Equal(1, bow.CurrentComboIndex);
			RunUntil(() => Target.LifePointsFeature.Value < 95, 15);
			Assert.Equal(90, Target.LifePointsFeature.Value);
			RunUntil(() => Target.LifePointsFeature.Value < 90, 10);
			Assert.Equal(85, Target.LifePointsFeature.Value);
			Assert.Equal(3, Count("event LifePointsChange Target=TargetGelath Source=Pankapu Weapon=Bow"));
			AssertNoError();
		}

		[Fact]
		public void AegisSwitch_IsRefusedForALockedAegisAndAllowedOnceItIsUnlocked()
		{
			StartLevel();
			Run("press NextAegis", "wait 10");
			Assert.Same(Bravery, Player.CurrentAegis);
			// Refused: not even its start is told.
			Assert.DoesNotContain("event AegisChange", m_output.ToString());

			new UnlockAegisActionData { Aegis = EAegisType.Ardour }.CreateAction(Player).Start();
			Assert.Contains("event AegisUnlock", m_output.ToString());
			Assert.True(Ardour.IsUnlocked);

			// A switch while charging cancels the charge.
			BraveryExplosion explosion = (BraveryExplosion)Bravery.ChargedSpecialWeapon;
			Run("hold SpecialAttack", "wait 25");
			Assert.True(explosion.IsPreparing);
			Run("press NextAegis", "release SpecialAttack");
			Assert.False(explosion.IsPreparing);
			Assert.Contains("log COMBO SWITCH between Bravery and Ardour", m_output.ToString());
			Assert.Same(Bravery, Player.CurrentAegis);
			Assert.True(Display.ArdourSwitch.activeSelf);
			Assert.True(SoundPlayed("AegisSwitch"));
			RunUntil(() => Player.CurrentAegis == Ardour, 10);
			Assert.True(Display.ArdourBody.gameObject.activeSelf);
			Assert.False(Display.BraveryBody.gameObject.activeSelf);
			Run("wait 20");
			Assert.Contains("event AegisChangeEnd", m_output.ToString());

			// The axes switch once per push.
			Run("axis PreviousAegis 1", "wait 30");
			Assert.Same(Bravery, Player.CurrentAegis);
			Run("wait 30");
			Assert.Same(Bravery, Player.CurrentAegis);
			Run("axis PreviousAegis 0", "axis NextAegis -1", "wait 30", "axis NextAegis 0");
			Assert.Same(Ardour, Player.CurrentAegis);
			Assert.Equal(3, Count("event AegisChangeApply"));

			// SpecialAttack held through a switch to Ardour: the switch drops it.
			Run("press PreviousAegis", "wait 30", "hold SpecialAttack", "wait 2", "press NextAegis", "wait 30", "release SpecialAttack", "wait 2");
			Assert.Same(Ardour, Player.CurrentAegis);
			AssertNoError();
		}

		[Fact]
		public void WeaponHit_DamagesMakeDizzyPushBackAndGiveActionPoints()
		{
			StartTraining();
			StandAt(1.5f);
			SetActionPoints(50);
			Run("press BaseAttack");
			RunUntil(() => Target.LifePointsFeature.Value < 100, 10);
			Assert.Equal(90, Target.LifePointsFeature.Value);
			Assert.True(Target.IsDizzy);
			Assert.Equal(55, ActionPoints);

			// The second strike: the aegis's 20 damage points.
			Run("wait 5", "press BaseAttack");
			RunUntil(() => Target.LifePointsFeature.Value < 90, 15);
			Assert.Equal(70, Target.LifePointsFeature.Value);
			Assert.Equal(60, ActionPoints);

			// Come up in front of it, its bite's 40 damages are capped at 25 on the player, who is pushed back.
			RunUntil(() => !Bravery.BaseWeapon.IsAttacking && !Target.IsDizzy);
			StandAt(2f);
			RunUntil(() => LifePoints < 300, 5);
			Assert.Equal(275, LifePoints);
			Assert.True(Player.IsDizzy);
			Assert.Equal("OK_hit", Display.BraveryBody.AnimationName);
			Run("wait 15");
			Assert.InRange(2f - Player.Position.x, 1.5f, 1.7f);
			AssertNoError();
		}

		[Fact]
		public void WeaponHit_BurnsTheTargetOnceTheBraveryAnimythIsTaken()
		{
			StartTraining();
			StandAt(1.5f);
			Run("press BaseAttack", "wait 30");
			Assert.Equal(90, Target.LifePointsFeature.Value);
			Assert.False(Target.IsBurning);

			// Its burn info change: 5 damages every half second for 2 s, at every hit.
			TakeBraveryAnimyth();
			StandAt(1.5f);
			Run("press BaseAttack");
			RunUntil(() => Target.IsBurning, 10);
			Assert.Equal(80, Target.LifePointsFeature.Value);
			Assert.False(Player.IsBurning);
			Assert.True(Target.GetComponentsInChildren<BurnFX>(true)[0].GetComponent<ParticleSystem>().isPlaying);

			RunUntil(() => !Target.IsBurning, 150);
			Assert.Equal(60, Target.LifePointsFeature.Value);
			Assert.False(Target.GetComponentsInChildren<BurnFX>(true)[0].GetComponent<ParticleSystem>().isPlaying);
			Assert.Equal(300, LifePoints);
			AssertNoError();
		}

		[Fact]
		public void BodyContact_DamagesMakesDizzyThenGivesInvulnerability()
		{
			// From behind the target, out of its bite's machine's zone.
			StartTraining();
			StandAt(5f);
			Run("axis Horizontal -1");
			RunUntil(() => LifePoints < 300, 30);
			Run("axis Horizontal 0");
			Assert.Equal(275, LifePoints);
			Assert.True(Player.IsDizzy);
			Assert.Equal("OK_hit", Display.BraveryBody.AnimationName);
			Assert.True(SoundPlayed("Hurt"));
			Assert.Equal(1, Count("event LifePointsChange Target=Pankapu Source=TargetGelath"));

			// Still touching: no damage while invulnerable (0.6 s), then again.
			Run("wait 30");
			Assert.Equal(275, LifePoints);
			RunUntil(() => LifePoints < 275, 10);
			Assert.Equal(250, LifePoints);
			AssertNoError();
		}

		[Fact]
		public void Hazards_BrambleFallingBlocksAndSpikesHurt()
		{
			StartTraining();
			StandAt(CombatParts.BrambleX - 2f);
			Run("axis Horizontal 1");
			RunUntil(() => LifePoints < 300, 30);
			Run("axis Horizontal 0");
			Assert.Equal(275, LifePoints);
			Assert.True(Player.IsDizzy);
			Run("wait 55");
			Assert.Equal(275, LifePoints);
			RunUntil(() => LifePoints < 275, 10);
			Assert.Equal(250, LifePoints);

			StandAt(CombatParts.FallingBlocksX);
			RunUntil(() => LifePoints < 250, 130);
			Assert.Equal(225, LifePoints);

			StandAt(CombatParts.SpikesX);
			RunUntil(() => LifePoints < 225, 200);
			Assert.Equal(200, LifePoints);
			Assert.Equal("Spike_static_on", Find<SpawningSpikes>("Spikes").Body.AnimationName);
			AssertNoError();
		}

		[Fact]
		public void Hazards_FallingBlocksKeepToTheirSchedule()
		{
			StartTraining();
			MovingBlock block = UnityEngine.Object.FindObjectOfType<MovingBlock>();
			RunUntil(() => !block.gameObject.activeSelf, 130);
			RunUntil(() => block.gameObject.activeSelf, 130);
			int spawn = Time.frameCount;
			// Spawned a frame after its time (each 2 s), it starts that frame into its 1 s fall.
			RunUntil(() => !block.gameObject.activeSelf, 130);
			Assert.Equal(59, Time.frameCount - spawn);
		}

		[Fact]
		public void LightActivator_LightsTheLightForItsTimer()
		{
			StartTraining();
			StandAt(CombatParts.LightX - 2f);
			ActivableLight light = Find<ActivableLight>("Light");
			Assert.Equal(1f, light.transform.localScale.x);
			Run("axis Horizontal 1", "wait 12", "axis Horizontal 0");
			Assert.True(light.LightIsOn);
			Assert.Equal("LightActivatorEnabled", Find<LightActivator>("LightActivator").Animator.lastPlayedState);
			Run("wait 40");
			Assert.Equal(4f, light.transform.localScale.x);
			RunUntil(() => !light.LightIsOn, 200);
			Run("wait 70");
			Assert.Equal(1f, light.transform.localScale.x);

			// A second visit lights it again for its timer: stepping out and back in at once,
			// within the half-second between triggers, does not start it anew.
			StandAt(CombatParts.LightX - 2f);
			StandAt(CombatParts.LightX);
			Assert.True(light.LightIsOn);
			int lit = Time.frameCount;
			Run("wait 15");
			StandAt(CombatParts.LightX - 2f);
			StandAt(CombatParts.LightX);
			RunUntil(() => !light.LightIsOn, 200);
			Assert.InRange(Time.frameCount - lit, 178, 182);
		}

		[Fact]
		public void BraveryCrystal_BreaksOnlyToACrystalDestructor()
		{
			StartTraining();
			StandAt(CombatParts.CrystalX + 1.5f);
			BraveryCrystal crystal = Find<BraveryCrystal>("BraveryCrystal");
			Run("axis Horizontal -1", "wait 5", "axis Horizontal 0");
			Assert.InRange(Player.Position.x, CombatParts.CrystalX + 0.85f, CombatParts.CrystalX + 0.95f);

			// The sword is no destructor: its hit is blocked.
			Run("press BaseAttack", "wait 30");
			Assert.True(m_hits.Single(hit => hit.Target == crystal).IsBlocked);
			Assert.True(crystal.Collider.enabled);

			// The explosion is one.
			Run("hold SpecialAttack");
			RunUntil(() => !crystal.Collider.enabled, 120);
			Run("release SpecialAttack");
			Assert.True(SoundPlayed("CrystalExplosion"));
			RunUntil(() => !crystal.gameObject.activeSelf, 62);
			RunUntil(() => !Bravery.ChargedSpecialWeapon.IsAttacking);

			// Once the Bravery animyth gives the destructor power, the sword breaks them too.
			StartTraining();
			TakeBraveryAnimyth();
			crystal = Find<BraveryCrystal>("BraveryCrystal");
			Run("axis Horizontal -1", "wait 15", "axis Horizontal 0", "press BaseAttack");
			RunUntil(() => !crystal.Collider.enabled, 20);
			AssertNoError();
		}

		#endregion

		#region Rules

		[Fact]
		public void BlockFromBehindIsNotBlocked()
		{
			StartTraining();
			Run("hold Block", "wait 2");
			StandAt(2.2f);
			Run("wait 5");
			Assert.Equal(300, LifePoints);

			// Turned away while blocking, the target's body and bite come from behind.
			Run("axis Horizontal -1", "wait 2", "axis Horizontal 0");
			Assert.False(Player.LookingToTheRight);
			Assert.True(Player.IsBlocking);
			Assert.Equal(275, LifePoints);
		}

		[Fact]
		public void AComboPastMaxComboIsRefused()
		{
			StartTraining();
			StandAt(1.5f);
			ComboWeapon sword = Bravery.BaseWeapon;
			Assert.Equal(2, sword.MaxCombo);
			Run("press BaseAttack", "wait 8", "press BaseAttack", "wait 8", "press BaseAttack");
			Assert.Equal(1, sword.CurrentComboIndex);
			Assert.Equal(2, Count("event AttackStart Weapon=Sword"));

			// The Bravery animyth's max combo raise opens the third strike: 1.5 times the damage
			// points (before the first burn tick), and a push-back.
			RunUntil(() => !sword.IsAttacking);
			TakeBraveryAnimyth();
			Assert.Equal(3, sword.MaxCombo);
			StandAt(1.5f);
			Run("wait 30", "press BaseAttack", "wait 8", "press BaseAttack", "wait 8", "press BaseAttack");
			Assert.Equal(2, sword.CurrentComboIndex);
			RunUntil(() => Count("event LifePointsChange Target=TargetGelath Source=Pankapu Weapon=Sword") == 5, 10);
			Assert.Equal(70 - 10 - 20 - 30, Target.LifePointsFeature.Value);
			RunUntil(() => !sword.IsAttacking);
			Assert.InRange(Target.Position.x - CombatParts.TargetX, 1.5f, 1.7f);

			// Max combo data that sets the maximum rather than adding to it.
			new ComboMaxChangeActionData { AegisType = EAegisType.Bravery, Operation = EOperationType.Set, Modifier = 1 }.CreateAction(Player).Start();
			Assert.Equal(1, sword.MaxCombo);
		}

		[Fact]
		public void AnAttackWithoutItsActionPointsIsRefused()
		{
			StartLevel();
			SetActionPoints(20);
			Run("press SpecialAttack");
			Assert.False(Bravery.SpecialWeapon.IsAttacking);
			Assert.Equal(20, ActionPoints);

			SetActionPoints(30);
			Run("wait 2", "press SpecialAttack");
			Assert.True(Bravery.SpecialWeapon.IsAttacking);
			Assert.Equal(0, ActionPoints);
		}

		#endregion
	}
}
