using EngineHost;
using HutongGames.PlayMaker.Actions;
using Pankapu;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The fighting part of a level (see CombatParts): the aegises' and weapons' data and the
	/// fireball satellites of the player, and the training ground high above.
	/// </summary>
	public static partial class Scenes
	{
		static partial void AddCombat(LevelParts level)
		{
			CombatParts.Build(level);
		}
	}

	/// <summary>
	/// What a level holds for fighting. On the player, as its prefab holds them: the data of
	/// both aegises and of their weapons (Bravery: a combo of 2 out of 3 sword strikes, the sword
	/// throw, the charged explosion with its fireball satellites, the air attack; Ardour: the
	/// auto-aiming bow). High above the level (floor top at ArenaTop, walls at x -11 and 40), a
	/// training ground holding, from left to right: a Bravery crystal (x -4), the target enemy,
	/// a Gelath without its controller that bites when the player comes up in front of it (x 3, facing left), a lethal
	/// bramble (x 10), timed spikes (x 14), falling blocks (x 18) and a light (x 22) with its
	/// activator. In the "Training" scene its checkpoint "Training" (x 0) is the Default one.
	/// </summary>
	public static class CombatParts
	{
		/// <summary>Top of the training ground's floor.</summary>
		public const float ArenaTop = 40f;

		/// <summary>Layer of the obstacles weapons hit (HittingWeapon: "Obstacle"): the crystal.</summary>
		public const int ObstacleLayer = 15;

		public const float CrystalX = -4f, TargetX = 3f, BrambleX = 10f, SpikesX = 14f, FallingBlocksX = 18f, LightX = 22f;

		public static void Build(LevelParts level)
		{
			Host.AddLayer("Obstacle", ObstacleLayer);
			// The crystal is ground one stands on and a wall one stops at.
			level.Movement.GroundMask = level.Movement.GroundMask | (1 << ObstacleLayer);

			SetUpBravery(level);
			SetUpArdour(level);

			level.AddSolid("ArenaFloor", new Rect(-11f, ArenaTop - 1f, 52f, 1f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("ArenaWallLeft", new Rect(-11f, ArenaTop, 1f, 10f), LevelParts.WallLayer);
			level.AddSolid("ArenaWallRight", new Rect(40f, ArenaTop, 1f, 10f), LevelParts.WallLayer);
			AddCrystal(level);
			AddTarget(level);
			AddBramble(level);
			AddSpikes(level);
			AddFallingBlocks(level);
			AddLight(level);

			if (level.Name == Scenes.TrainingScene)
			{
				level.Checkpoints[0].Default = false;
				LevelBase.AddCheckpoint(level, Scenes.TrainingScene, new Vector3(0f, ArenaTop, 0f), true);
			}
		}

		#region The player

		/// <summary>
		/// Bravery: damage points 20, combos of 2 (a max combo raise opens the third). Sword strikes
		/// of 10, once the damage points and 1.5 times them (with a push-back), each giving action
		/// points; the throw (30 action points) and the explosion (50, charged for 1 s, the crystal
		/// destructor) cost some. The fireball satellites join the explosion.
		/// </summary>
		private static void SetUpBravery(LevelParts level)
		{
			GameObject body = level.Animator.BraveryBody.gameObject;
			level.Bravery.Data.MaxCombo = 2;
			level.Bravery.Data.Damages = 20;

			MeleeWeaponData sword = ((MeleeWeapon)level.Bravery.BaseWeapon).Data;
			sword.BraveryCrystalDestructorAnimythGain = true;
			Strike(sword, 0, 10, 5);
			Strike(sword, 1, 0, 5).RelativeDamages = true;
			AttackInfo third = Strike(sword, 2, 0, 10);
			third.RelativeDamages = true;
			third.RelativeDamagesValue = 1.5f;
			third.CausePushBack = true;
			third.PushBackDistance = 1.5f;

			BraverySwordThrow thrown = (BraverySwordThrow)level.Bravery.SpecialWeapon;
			// Hidden until thrown.
			thrown.Renderers[0].enabled = false;
			MeleeWeaponData swordThrow = thrown.Data;
			swordThrow.SpecialWeapon = true;
			swordThrow.BraveryCrystalDestructorAnimythGain = true;
			Strike(swordThrow, 0, 20, 0).ActionPointsCost = 30;

			BraveryExplosion explosion = (BraveryExplosion)level.Bravery.ChargedSpecialWeapon;
			explosion.ColliderActivationDuration = 0.2f;
			// Around the player rather than in front.
			explosion.transform.position = body.transform.position + new Vector3(0f, 1.5f, 0f);
			explosion.GetComponent<BoxCollider2D>().size = new Vector2(5f, 3f);
			MeleeWeaponData charged = explosion.Data;
			charged.SpecialWeapon = true;
			charged.NeedPreparation = true;
			charged.PreparationDuration = 1f;
			charged.PreparationLockMovement = true;
			charged.PreparationLockJump = true;
			charged.PreparationLockBlock = true;
			charged.PreparationLockAttack = true;
			charged.ActivateOnAttackStart = true;
			charged.BraveryCrystalDestructor = true;
			AttackInfo blast = Strike(charged, 0, 40, 0);
			blast.ActionPointsCost = 50;
			blast.CausePushBack = true;
			blast.PushBackDistance = 2f;
			blast.PushBackDuration = 0.3f;

			MeleeWeaponData air = ((MeleeWeapon)level.Bravery.SpecialAirWeapon).Data;
			air.SpecialWeapon = true;
			air.AirWeapon = true;
			air.AttackStoppedWhenGrounded = true;
			air.ActivateOnAttackStart = true;
			air.BraveryCrystalDestructorAnimythGain = true;
			Strike(air, 0, 15, 0);

			AddSatellites(level, body);
		}

		/// <summary>
		/// Three fireballs thrown 0.2 s apart when the explosion goes off, orbiting the player (1.5
		/// around, bobbing 0.3) until they hit something or the next explosion replaces them.
		/// </summary>
		private static void AddSatellites(LevelParts level, GameObject body)
		{
			GameObject fireball = LevelParts.Prefab("FireballSatelliteFXItem", BuildFireball);
			level.Add("FireballSatellite", body.transform.position + new Vector3(0f, 1f, 0f), go =>
			{
				FireballSatellite satellite = go.AddComponent<FireballSatellite>();
				satellite.Owner = level.Player;
				satellite.Data = ScriptableObject.CreateInstance<ThrowingWeaponData>();
				satellite.Data.AegisType = EAegisType.Bravery;
				satellite.Data.EndAttackWhenAllProjectilesAreThrowed = true;
				FreeOfLocks(satellite.Data);
				ThrowingWeaponAttackInfo throws = new ThrowingWeaponAttackInfo { ThrowTimers = new[] { 0f, 0.2f, 0.4f } };
				LevelParts.SetSerialized(satellite.Data, "m_combos", new[] { throws });
				satellite.ProjectilePrefab = fireball.GetComponent<FireballSatelliteFXItem>();
				satellite.Aegis = (BraveryAegis)level.Bravery;
				satellite.AegisRenderer = body.GetComponent<MeshRenderer>();
				satellite.Radius = 1.5f;
				satellite.VerticalOffset = 0.3f;
				satellite.VerticalPhaseMultiplier = 2f;
				satellite.Speed = 6f;
				satellite.BackSortingOrder = -1;
				satellite.FrontSortingOrder = 1;
			}, body.transform);
		}

		/// <summary>
		/// A fireball: its trigger (a "Weapon"), the pop, loop and explosion particles. Inactive, so
		/// the pooled copies wake once thrown, their owner set.
		/// </summary>
		private static void BuildFireball(GameObject go)
		{
			go.SetActive(false);
			go.tag = "Weapon";
			LevelParts.AddTrigger(go, 0.6f, 0.6f);
			FireballSatelliteFXItem item = go.AddComponent<FireballSatelliteFXItem>();
			item.Data = ScriptableObject.CreateInstance<ProjectileData>();
			item.Data.AegisType = EAegisType.Bravery;
			FreeOfLocks(item.Data);
			item.Data.m_combos = new[] { new AttackInfo { Damages = 10, CauseDizziness = true } };
			item.Pop = LevelParts.PrefabChild(go, "Pop");
			GameObject loop = LevelParts.PrefabChild(go, "Loop");
			loop.AddComponent<ParticleSystem>();
			loop.AddComponent<ParticleSystemRenderer>();
			item.Loop = loop.AddComponent<FireballSatelliteFXItemLoop>();
			item.Explosion = LevelParts.PrefabChild(go, "Explosion");
			LevelParts.Burst(item.Explosion.AddComponent<ParticleSystem>());
		}

		/// <summary>
		/// Ardour: damage points 10, combos of 2; bow shots of 5, 5 and the damage points, each
		/// giving action points; walls, ground and obstacles hide a target.
		/// </summary>
		private static void SetUpArdour(LevelParts level)
		{
			level.Ardour.Data.MaxCombo = 2;
			level.Ardour.Data.Damages = 10;

			ArdourBow bow = (ArdourBow)level.Ardour.BaseWeapon;
			bow.ObstacleLayer = LevelParts.SolidMask | (1 << ObstacleLayer);
			Strike(bow.Data, 0, 5, 5);
			Strike(bow.Data, 1, 5, 5);
			AttackInfo last = Strike(bow.Data, 2, 0, 5);
			last.RelativeDamages = true;
		}

		/// <summary>Attack combo of the data: its damages and the action points a hit gives; it makes dizzy.</summary>
		private static AttackInfo Strike(AbstractWeaponData data, int combo, int damages, int actionPointsGain)
		{
			AttackInfo attack = (AttackInfo)data.Combos[combo];
			attack.Damages = damages;
			attack.ActionPointsGainOnHit = actionPointsGain;
			attack.CauseDizziness = true;
			return attack;
		}

		/// <summary>A weapon that runs beside the others: it locks nothing, nothing locks or interrupts it.</summary>
		private static void FreeOfLocks(AbstractWeaponData data)
		{
			LevelBase.LockNothing(data);
			data.AttackLockableByAttack = false;
		}

		#endregion

		#region The training ground

		/// <summary>A Bravery crystal 1 wide and 2 high on the floor: solid, it breaks only to a crystal-destructor weapon.</summary>
		private static void AddCrystal(LevelParts level)
		{
			level.Add("BraveryCrystal", new Vector3(CrystalX, ArenaTop, 0f), go =>
			{
				go.layer = ObstacleLayer;
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1f, 2f);
				box.offset = new Vector2(0f, 1f);
				BraveryCrystal crystal = go.AddComponent<BraveryCrystal>();
				crystal.Collider = box;
				crystal.Renderer = go.AddComponent<SpriteRenderer>();
				crystal.ExplosionSound = LevelParts.Clip("CrystalExplosion");
				crystal.Explosion = LevelParts.AddParticles(LevelBase.AddFX(level, go, "Explosion", new Vector3(0f, 1f, 0f)));
			});
		}

		/// <summary>
		/// The target: a Gelath (100 life points, 1 x 1) facing left, woken by its activator when
		/// the camera comes near; no controller moves it. Its bite (40 damages, dizziness and a
		/// push-back) reaches 1.2 on both sides, told by its machine; it lasts until the target is
		/// made dizzy. Its burn effect plays while it burns.
		/// </summary>
		private static void AddTarget(LevelParts level)
		{
			level.Add("TargetGelath", new Vector3(TargetX, ArenaTop, 0f), go =>
			{
				EnemyScene.FaceLeft(go);
				Gelath gelath = LevelBase.AddActor<Gelath>(go, new Vector2(1f, 1f));
				gelath.Data = ScriptableObject.CreateInstance<SimpleEnemyData>();
				GravityActorMovementBehaviour movement = LevelBase.AddGravity(go, gelath);
				SkeletonAnimation body = LevelBase.AddBody(level, go, "Body", "Gelath");
				GelathAnimator animator = go.AddComponent<GelathAnimator>();
				animator.Actor = gelath;
				animator.Behaviour = movement;
				animator.Body = body;
				LevelBase.AddActorCollider(level, go, gelath);

				MeleeWeapon bite = LevelBase.AddMelee<MeleeWeapon>(level, go, "Bite", gelath, body, Vector2.zero, new Vector2(3.4f, 1f), LevelBase.NewWeaponData(EAegisType.None, 1));
				bite.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0.5f);
				bite.Data.ActivateOnAttackStart = true;
				AttackInfo attack = Strike(bite.Data, 0, 40, 0);
				attack.CausePushBack = true;
				attack.PushBackDistance = 1.5f;

				// It bites as the player comes up in front of it on the floor (PlayMaker's Send Message
				// calling the bite's Use), then again once the player has stepped back to x 0.5.
				Collider2D biteZone = level.Add("BiteZone", new Vector3(TargetX - 0.5f, ArenaTop, 0f), zone => LevelParts.AddStandingTrigger(zone, 1f, 1f), go.transform).GetComponent<Collider2D>();
				PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
				fsm.AddState("Waiting", Scenes.Entered(level.PlayerCollider, "ENTER", biteZone));
				fsm.AddState("Biting", new SendMessageAction { Target = bite.gameObject, MethodName = "Use" });
				fsm.AddState("Out", Scenes.Entered(level.PlayerCollider, "ENTER", Scenes.Zone(level, "BackZone", new Vector3(TargetX - 2.5f, ArenaTop, 0f), go.transform)));
				Scenes.Chain(fsm, "Waiting", "ENTER", "Biting", "FINISHED", "Out", "ENTER", "Waiting");

				level.Add("BurnFX", go.transform.position, child =>
				{
					BurnFX burn = child.AddComponent<BurnFX>();
					burn.Actor = gelath;
					burn.ParticleSystems = new[] { child.GetComponent<ParticleSystem>() };
					burn.AutoDisable = false;
				}, go.transform);

				ActorActivator activator = EnemyScene.AddActivator(go, gelath, animator, movement, null);
				activator.ActivationZone = new Rect(0f, 2f, 24f, 12f);
				activator.DeactivationZone = new Rect(0f, 2f, 60f, 40f);
				activator.ActivateController = false;
			});
		}

		/// <summary>A bramble 1 x 1 on the floor: 25 life points at once, then every second one stays in it.</summary>
		private static void AddBramble(LevelParts level)
		{
			level.Add("Bramble", new Vector3(BrambleX, ArenaTop, 0f), go =>
			{
				LevelParts.AddStandingTrigger(go, 1f, 1f);
				go.AddComponent<LethalObstacle>().DamagesPerHit = 25;
			});
		}

		/// <summary>
		/// Spikes out from 1 s to 2 s of every 3 s (their pop starting 0.2 s before), hurting like
		/// a bramble while out.
		/// </summary>
		private static void AddSpikes(LevelParts level)
		{
			SpawningSpikes spikes = null;
			level.Add("Spikes", new Vector3(SpikesX, ArenaTop, 0f), go =>
			{
				BoxCollider2D box = LevelParts.AddStandingTrigger(go, 1f, 0.8f);
				spikes = go.AddComponent<SpawningSpikes>();
				spikes.Collider2D = box;
				spikes.LethalObstacle = go.AddComponent<LethalObstacle>();
				spikes.BeforeEnableDuration = 0.2f;
				spikes.Body = LevelBase.AddBody(level, go, "Body", "Spikes");
			});
			level.Add("SpikesSequencer", new Vector3(SpikesX, ArenaTop, 0f), go =>
			{
				Sequencer sequencer = go.AddComponent<Sequencer>();
				sequencer.RepeatTimer = 3f;
				Sequencer.Item item = new Sequencer.Item();
				item.Targets.Add(spikes);
				item.Visible.Add(new Sequencer.Item.VisibleInfo { Show = 1f, Hide = 2f });
				sequencer.Items.Add(item);
			});
		}

		/// <summary>A block 1 x 1 falling every 2 s from 5.5 above the floor onto it in 1 s: 25 life points to whom it meets.</summary>
		private static void AddFallingBlocks(LevelParts level)
		{
			GameObject block = LevelParts.Prefab("MovingBlock", go =>
			{
				LevelParts.AddTrigger(go, 1f, 1f);
				go.AddComponent<MovingBlock>().Damages = 25;
				go.AddComponent<SpriteRenderer>();
			});
			level.Add("FallingBlocks", new Vector3(FallingBlocksX, ArenaTop + 5.5f, 0f), go =>
			{
				MovingObstacleSpawnPoint spawnPoint = go.AddComponent<MovingObstacleSpawnPoint>();
				spawnPoint.Prefab = block.GetComponent<MovingBlock>();
				spawnPoint.SpawnTimers = new[] { 0f };
				spawnPoint.RepeatTimer = 2f;
				spawnPoint.MoveDuration = 1f;
				spawnPoint.EndPosition = new Vector2(0f, -5f);
			});
		}

		/// <summary>A light 4 above the floor, lit for 3 s by the player entering its activator's trigger.</summary>
		private static void AddLight(LevelParts level)
		{
			ActivableLight light = null;
			level.Add("Light", new Vector3(LightX, ArenaTop + 4f, 0f), go =>
			{
				light = go.AddComponent<ActivableLight>();
				light.EnabledTransitionDuration = 0.5f;
			});
			level.Add("LightActivator", new Vector3(LightX, ArenaTop, 0f), go =>
			{
				LevelParts.AddStandingTrigger(go, 1f, 2f);
				LightActivator activator = go.AddComponent<LightActivator>();
				activator.Light = light;
				activator.Animator = go.AddComponent<Animator>();
				activator.ActivatedFX = go.AddComponent<ParticleSystem>();
				activator.Timer = 3f;
			});
		}

		#endregion
	}
}
