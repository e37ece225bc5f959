using System;
using System.Collections.Generic;
using EngineHost;
using Pankapu;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The enemies' part of the scenes: the "Enemies" scene (see EnemyScene), a level base with
	/// the player's fighting part, its own ground and the enemies.
	/// </summary>
	public static partial class Scenes
	{
		static partial void RegisterEnemyLevels()
		{
			Host.RegisterScene(EnemyScene.Name, () =>
			{
				LevelParts level = LevelBase.Build(EnemyScene.Name, TitleScene);
				AddCombat(level);
				EnemyScene.BuildGround(level);
				AddEnemies(level);
				level.Activate();
			});
		}

		static partial void AddEnemies(LevelParts level)
		{
			if (level.Name == EnemyScene.Name)
				EnemyScene.AddEnemies(level);
		}
	}

	/// <summary>
	/// The enemies' scene ("Enemies"): the level base with its floor carried on to the right (a
	/// bridge over the pit, the EndPoint moved to the far end) and, apart from each other, one of
	/// each enemy as its prefab builds it: actor, movement, animator with its Spine body,
	/// controller, ActorCollider, weapons, and an ActorActivator that wakes it when the camera
	/// comes near. A GelathManager pools the Gelaths a Gelato splits into.
	/// </summary>
	public static class EnemyScene
	{
		public const string Name = "Enemies";

		/// <summary>The enemies' bodies, ActorColliders and weapons (left out of their own ground probes).</summary>
		public const int EnemyLayer = 11;

		/// <summary>Where each enemy stands (x); the player starts at 0.</summary>
		public const float GelathX = 57f, GelatoX = 78f, ZoldateX = 98f, SoushX = 118f, SlapX = 136f,
			RockGelathX = 157f, CrystalGelathX = 176f, FlyingGelathX = 196f, TyracineX = 216f, GangreynX = 236f;

		/// <summary>
		/// Past the base: a bridge over the pit, the floor on to x 270 with its end wall, low walls
		/// (2 high: the player jumps them, a Gelath does not) around the Gelath's and the
		/// RockGelath's stretches, raised blocks for the Gelato and the Zoldate (ledges at both
		/// ends), the block the CrystalGelath crawls on (a spur on its top), and the EndPoint at 262.
		/// </summary>
		internal static void BuildGround(LevelParts level)
		{
			level.AddSolid("Bridge", new Rect(20f, -1f, 4f, 1f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("Floor", new Rect(46f, -10f, 225f, 10f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("EndWall", new Rect(270f, 0f, 1f, 10f), LevelParts.WallLayer);

			level.AddSolid("GelathWallLeft", new Rect(50f, 0f, 1f, 2f), LevelParts.WallLayer);
			level.AddSolid("GelathWallRight", new Rect(63f, 0f, 1f, 2f), LevelParts.WallLayer);
			level.AddSolid("GelatoBlock", new Rect(72f, 0f, 12f, 1f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("ZoldateBlock", new Rect(92f, 0f, 12f, 1f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("RockGelathWallLeft", new Rect(150f, 0f, 1f, 2f), LevelParts.WallLayer);
			level.AddSolid("RockGelathWallRight", new Rect(163f, 0f, 1f, 2f), LevelParts.WallLayer);
			level.AddSolid("CrystalBlock", new Rect(174f, 0f, 4f, 2f), LevelParts.GroundLayer).AddComponent<Ferr2DT_PathTerrain>();
			level.AddSolid("CrystalBlockSpur", new Rect(177f, 2f, 0.4f, 1f), LevelParts.WallLayer);

			level.EndPoint.transform.position = new Vector3(262f, 0f, 0f);
		}

		/// <summary>One of each enemy, apart from each other, and the GelathManager.</summary>
		internal static void AddEnemies(LevelParts level)
		{
			Host.AddLayer("Enemy", EnemyLayer);

			level.AddRoot("GelathManager", go => go.AddComponent<GelathManager>().Actor = GelathPrefab(level).GetComponent<Gelath>());
			level.Add("Gelath", new Vector3(GelathX, 0f, 0f), go => BuildGelath(level, go));
			level.Add("Gelato", new Vector3(GelatoX, 1f, 0f), go => BuildGelato(level, go));
			level.Add("Zoldate", new Vector3(ZoldateX, 1f, 0f), go => BuildZoldate(level, go));
			level.Add("Soush", new Vector3(SoushX, 0f, 0f), go => BuildSoush(level, go));
			level.Add("Slap", new Vector3(SlapX, 0f, 0f), go => BuildSlap(level, go));
			level.Add("RockGelath", new Vector3(RockGelathX, 0f, 0f), go => BuildRockGelath(level, go));
			level.Add("CrystalGelath", new Vector3(CrystalGelathX, 2f, 0f), go => BuildCrystalGelath(level, go));
			level.Add("FlyingGelath", new Vector3(FlyingGelathX, 3.5f, 0f), go => BuildFlyingGelath(level, go));
			level.Add("Tyracine", new Vector3(TyracineX, 0f, 0f), go => BuildTyracine(level, go));
			level.Add("Gangreyn", new Vector3(GangreynX, 0f, 0f), go => BuildGangreyn(level, go));
		}

		#region Parts every enemy has

		/// <summary>The actor on the enemy's root, off until its activator wakes it; its box stands on the root.</summary>
		private static T AddActor<T>(GameObject go, Vector2 size) where T : Actor
		{
			go.layer = EnemyLayer;
			T actor = go.AddComponent<T>();
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			box.size = size;
			box.offset = new Vector2(0f, size.y / 2f);
			go.GetComponent<Rigidbody2D>().isKinematic = true;
			actor.enabled = false;
			return actor;
		}

		/// <summary>Turns the actor to the left (the player comes from there).</summary>
		private static void FaceLeft(GameObject go)
		{
			go.transform.localScale = new Vector3(-1f, 1f, 1f);
		}

		private static SimpleEnemyData EnemyData(int lifePoints, float speed)
		{
			SimpleEnemyData data = ScriptableObject.CreateInstance<SimpleEnemyData>();
			data.LifePoints = lifePoints;
			data.Speed = speed;
			return data;
		}

		private static GravityActorMovementBehaviour AddGravity(GameObject go, MovableActor actor)
		{
			GravityActorMovementBehaviour movement = go.AddComponent<GravityActorMovementBehaviour>();
			movement.Actor = actor;
			movement.GroundMask = LevelParts.SolidMask;
			movement.enabled = false;
			actor.Behaviour = movement;
			return movement;
		}

		/// <summary>The Spine body, a child at the root.</summary>
		private static SkeletonAnimation AddBody(LevelParts level, GameObject go, string skeleton)
		{
			return level.Add("Body", go.transform.position, body =>
			{
				body.AddComponent<SkeletonAnimation>().skeletonData = LevelParts.Skeleton(skeleton);
				body.AddComponent<MeshRenderer>();
			}, go.transform).GetComponent<SkeletonAnimation>();
		}

		/// <summary>The trigger box the player's weapons and body meet, as large as the actor's.</summary>
		private static BoxCollider2D AddActorCollider(LevelParts level, GameObject go, Actor actor)
		{
			BoxCollider2D body = go.GetComponent<BoxCollider2D>();
			return level.Add("ActorCollider", go.transform.position, child =>
			{
				child.layer = EnemyLayer;
				child.tag = "ActorCollider";
				BoxCollider2D box = child.AddComponent<BoxCollider2D>();
				box.size = body.size;
				box.offset = body.offset;
				box.isTrigger = true;
				child.AddComponent<ActorCollider>().Actor = actor;
			}, go.transform).GetComponent<BoxCollider2D>();
		}

		private static void AddShadow(LevelParts level, GameObject go, Actor actor, GravityActorMovementBehaviour movement)
		{
			level.Add("Shadow", go.transform.position, child =>
			{
				ActorShadow shadow = child.AddComponent<ActorShadow>();
				shadow.Actor = actor;
				shadow.GravityBehaviour = movement;
			}, go.transform);
		}

		/// <summary>
		/// The ActorActivator on the root: it turns the actor's parts on when the camera's view
		/// meets ActivationZone (around the actor), and off once it leaves DeactivationZone.
		/// </summary>
		private static ActorActivator AddActivator(GameObject go, Actor actor, ActorAnimator animator, AbstractActorMovementBehaviour movement, ActorController controller, bool warpToGround = true)
		{
			ActorActivator activator = go.AddComponent<ActorActivator>();
			activator.Transform = go.transform;
			activator.WarpToGround = warpToGround;
			activator.Actors.Add(actor);
			activator.Animators.Add(animator);
			activator.ActivateBehaviour = movement != null;
			if (movement != null)
				activator.Behaviours.Add(movement);
			activator.Controllers.Add(controller);
			animator.enabled = false;
			controller.enabled = false;
			actor.Activator = activator;
			return activator;
		}

		/// <summary>A melee weapon on its own child at offset (facing right), its trigger box off until it activates.</summary>
		private static T AddMelee<T>(LevelParts level, GameObject go, string name, Actor owner, SkeletonAnimation skeleton, Vector2 offset, Vector2 size, MeleeWeaponData data) where T : MeleeWeapon
		{
			T weapon = null;
			level.Add(name, go.transform.position + new Vector3(offset.x * go.transform.localScale.x, offset.y, 0f), child =>
			{
				child.layer = EnemyLayer;
				BoxCollider2D box = child.AddComponent<BoxCollider2D>();
				box.size = size;
				box.isTrigger = true;
				weapon = child.AddComponent<T>();
				weapon.Owner = owner;
				weapon.Skeleton = skeleton;
				weapon.Data = data;
			}, go.transform);
			return weapon;
		}

		/// <summary>One attack of damages (25: one of the player's life orbs), with dizziness and a push-back on the one hit.</summary>
		private static MeleeWeaponData EnemyWeaponData(int damages)
		{
			MeleeWeaponData data = LevelBase.NewWeaponData(EAegisType.None, 1);
			AttackInfo attack = (AttackInfo)data.Combos[0];
			attack.Damages = damages;
			attack.CauseDizziness = true;
			attack.CausePushBack = true;
			attack.PushBackDistance = 1f;
			return data;
		}

		/// <summary>One throw, at delay seconds into the attack.</summary>
		private static ThrowingWeaponData ThrowData(float delay)
		{
			ThrowingWeaponData data = ScriptableObject.CreateInstance<ThrowingWeaponData>();
			LevelParts.SetSerialized(data, "m_combos", new[] { new ThrowingWeaponAttackInfo { ThrowTimers = new[] { delay } } });
			return data;
		}

		/// <summary>
		/// A thrown projectile's data: it hits while flying (active from its attack start) and
		/// nothing its owner does ends or locks its flight.
		/// </summary>
		private static ProjectileData ProjectileData(int damages)
		{
			ProjectileData data = ScriptableObject.CreateInstance<ProjectileData>();
			data.m_combos = new[] { new AttackInfo { Damages = damages } };
			data.ActivateOnAttackStart = true;
			data.AttackLockAttack = data.AttackLockAttackPreparation = data.AttackLockBlock = data.AttackLockDodge = false;
			data.AttackLockJump = data.AttackLockMovement = data.AttackLockAegisChange = false;
			data.AttackInterruptedByAttack = data.AttackInterruptedByAttackPreparation = data.AttackInterruptedByBlock = false;
			data.AttackInterruptedByDizziness = data.AttackInterruptedByDodge = data.AttackInterruptedByJump = data.AttackInterruptedByMovement = false;
			return data;
		}

		/// <summary>A projectile prefab: its trigger box, tagged Weapon, then setup.</summary>
		private static GameObject ProjectilePrefab(string name, Action<GameObject> setup)
		{
			return LevelParts.Prefab(name, go =>
			{
				go.layer = EnemyLayer;
				go.tag = "Weapon";
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(0.5f, 0.5f);
				box.isTrigger = true;
				setup(go);
			});
		}

		/// <summary>An Animator whose controller plays clips (the first is the entry state).</summary>
		private static Animator AddAnimator(GameObject go, Dictionary<string, string> boolTransitions, params AnimationClip[] clips)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController { animationClips = clips };
			if (boolTransitions != null)
			{
				foreach (KeyValuePair<string, string> transition in boolTransitions)
					controller.boolTransitions.Add(transition.Key, transition.Value);
			}
			Animator animator = go.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
			return animator;
		}

		private static AnimationClip Clip(string name, float length, bool loop, string eventAtEnd = null)
		{
			AnimationClip clip = new AnimationClip { name = name, length = length, isLooping = loop };
			if (eventAtEnd != null)
				clip.events = new[] { new AnimationEvent { functionName = eventAtEnd, time = length } };
			return clip;
		}

		#endregion

		#region Gelath and Gelato

		/// <summary>The Gelath the GelathManager pools (a Gelato's split spawns copies of it).</summary>
		public static GameObject GelathPrefab(LevelParts level)
		{
			return LevelParts.Prefab("Gelath", go => BuildGelath(level, go));
		}

		/// <summary>Small hopping blob (its jump is 1.5 high: the low walls keep it in).</summary>
		private static void BuildGelath(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Gelath gelath = AddActor<Gelath>(go, new Vector2(0.9f, 0.9f));
			gelath.Data = EnemyData(20, 3f);
			GravityActorMovementBehaviour movement = AddGravity(go, gelath);
			movement.JumpHeight = 1.5f;
			SkeletonAnimation body = AddBody(level, go, "Gelath");

			GelathAnimator animator = go.AddComponent<GelathAnimator>();
			animator.Actor = gelath;
			animator.Behaviour = movement;
			animator.Body = body;

			GelathController controller = go.AddComponent<GelathController>();
			controller.Actor = gelath;
			controller.Behaviour = movement;
			controller.Animator = animator;

			GelathSoundManager sounds = go.AddComponent<GelathSoundManager>();
			sounds.Gelath = gelath;
			sounds.HurtSound = LevelParts.Clip("GelathHurt");
			sounds.DeathSound = LevelParts.Clip("GelathDeath");

			AddActorCollider(level, go, gelath);
			AddShadow(level, go, gelath, movement);
			AddActivator(go, gelath, animator, movement, controller);
		}

		/// <summary>Big blob walking on the Gelato block (ledges at both ends).</summary>
		private static void BuildGelato(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Gelato gelato = AddActor<Gelato>(go, new Vector2(1.6f, 1.6f));
			gelato.Data = EnemyData(30, 2f);
			GravityActorMovementBehaviour movement = AddGravity(go, gelato);
			SkeletonAnimation body = AddBody(level, go, "Gelato");

			GelatoAnimator animator = go.AddComponent<GelatoAnimator>();
			animator.Actor = gelato;
			animator.Behaviour = movement;
			animator.Body = body;

			GelatoController controller = go.AddComponent<GelatoController>();
			controller.Actor = gelato;
			controller.Behaviour = movement;
			controller.Animator = animator;

			AddActorCollider(level, go, gelato);
			AddShadow(level, go, gelato, movement);
			AddActivator(go, gelato, animator, movement, controller);
		}

		#endregion

		#region Zoldate, Soush and Slap

		/// <summary>Soldier patrolling the Zoldate block: eye, sight past the solid layers, claw in front.</summary>
		private static void BuildZoldate(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Zoldate zoldate = AddActor<Zoldate>(go, new Vector2(1f, 1.9f));
			zoldate.Data = EnemyData(30, 2.5f);
			GravityActorMovementBehaviour movement = AddGravity(go, zoldate);
			SkeletonAnimation body = AddBody(level, go, "Zoldate");

			ZoldateAnimator animator = go.AddComponent<ZoldateAnimator>();
			animator.Actor = zoldate;
			animator.Behaviour = movement;
			animator.Body = body;

			ZoldateController controller = go.AddComponent<ZoldateController>();
			controller.Actor = zoldate;
			controller.Behaviour = movement;
			controller.ObstacleLayer = LevelParts.SolidMask;
			controller.ClawRange = new Rect(1.1f, 0.95f, 1.4f, 1.9f);
			controller.Eye = level.Add("Eye", go.transform.position + new Vector3(-0.3f, 1.6f, 0f), eye => { }, go.transform).transform;

			zoldate.Weapon = AddMelee<MeleeWeapon>(level, go, "Claw", zoldate, body, new Vector2(1f, 0.95f), new Vector2(1.4f, 1.6f), EnemyWeaponData(25));

			ZoldateSoundManager sounds = go.AddComponent<ZoldateSoundManager>();
			sounds.Zoldate = zoldate;
			sounds.AttackSound = LevelParts.Clip("ZoldateAttack");
			sounds.HurtSound = LevelParts.Clip("ZoldateHurt");
			sounds.DeathSound = LevelParts.Clip("ZoldateDeath");

			AddActorCollider(level, go, zoldate);
			AddShadow(level, go, zoldate, movement);
			AddActivator(go, zoldate, animator, movement, controller);
		}

		/// <summary>Stationary turret: blocks close up, throws straight projectiles from further off.</summary>
		private static void BuildSoush(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Soush soush = AddActor<Soush>(go, new Vector2(1.2f, 1.4f));
			soush.LifePoints = 30;
			SkeletonAnimation body = AddBody(level, go, "Soush");

			SoushAnimator animator = go.AddComponent<SoushAnimator>();
			animator.Actor = soush;
			animator.Body = body;

			SoushController controller = go.AddComponent<SoushController>();
			controller.Soush = soush;
			controller.Animator = animator;
			controller.Renderer = body.GetComponent<MeshRenderer>();

			level.Add("Thrower", go.transform.position + new Vector3(-0.7f, 0.7f, 0f), child =>
			{
				SoushThrowingWeapon weapon = child.AddComponent<SoushThrowingWeapon>();
				soush.Weapon = weapon;
				weapon.Owner = soush;
				weapon.Data = ThrowData(0.3f);
				weapon.ObstacleLayer = LevelParts.SolidMask;
				weapon.FX_StartUp = level.Add("FX_StartUp", child.transform.position, fx => fx.SetActive(false), child.transform);
				weapon.ProjectilePrefab = ProjectilePrefab("SoushProjectile", projectile =>
				{
					SoushProjectile soushProjectile = projectile.AddComponent<SoushProjectile>();
					soushProjectile.Data = ProjectileData(25);
					soushProjectile.Animator = AddAnimator(projectile, new Dictionary<string, string> { { "impact", "Impact" } },
						Clip("Fly", 0.5f, true), Clip("Impact", 0.3f, false, "OnImpactAnimationEnded"));
				}).GetComponent<Projectile>();
			}, go.transform);

			AddActorCollider(level, go, soush);
			AddActivator(go, soush, animator, null, controller);
		}

		/// <summary>Stationary melee: faces the player and slaps when the player is in range.</summary>
		private static void BuildSlap(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Slap slap = AddActor<Slap>(go, new Vector2(1.2f, 1.6f));
			slap.LifePoints = 30;
			SkeletonAnimation body = AddBody(level, go, "Slap");

			SlapAnimator animator = go.AddComponent<SlapAnimator>();
			animator.Actor = slap;
			animator.Body = body;

			SlapController controller = go.AddComponent<SlapController>();
			controller.Slap = slap;

			slap.Weapon = AddMelee<MeleeWeapon>(level, go, "SlapHand", slap, body, new Vector2(0.9f, 0.8f), new Vector2(1.2f, 1.2f), EnemyWeaponData(25));

			AddActorCollider(level, go, slap);
			AddActivator(go, slap, animator, null, controller);
		}

		#endregion

		#region RockGelath, CrystalGelath and FlyingGelath

		/// <summary>Armoured walker between the RockGelath's low walls (slots RockRed, RockBlack).</summary>
		private static void BuildRockGelath(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			RockGelath rock = AddActor<RockGelath>(go, new Vector2(1.2f, 1.2f));
			rock.Data = EnemyData(20, 2f);
			GravityActorMovementBehaviour movement = AddGravity(go, rock);
			SkeletonAnimation body = AddBody(level, go, "RockGelath");

			RockGelathAnimator animator = go.AddComponent<RockGelathAnimator>();
			animator.Actor = rock;
			animator.Body = body;

			RockGelathController controller = go.AddComponent<RockGelathController>();
			controller.Actor = rock;
			controller.Behaviour = movement;

			AddActorCollider(level, go, rock);
			AddShadow(level, go, rock, movement);
			AddActivator(go, rock, animator, movement, controller);
		}

		/// <summary>
		/// Wall crawler on the crystal block (174..178, 0..2), starting halfway along its top going
		/// right: the spur on the top and the floor turn it back. Its path (the block's outline)
		/// and first segment are the values the scene holds.
		/// </summary>
		private static void BuildCrystalGelath(LevelParts level, GameObject go)
		{
			CrystalGelath crystal = AddActor<CrystalGelath>(go, new Vector2(1f, 1.4f));
			crystal.Data = EnemyData(20, 1.5f);
			crystal.Collider = go.GetComponent<BoxCollider2D>();

			StuckOnWallActorMovementBehaviour movement = go.AddComponent<StuckOnWallActorMovementBehaviour>();
			movement.Actor = crystal;
			movement.Ferr2D = level.Root.transform.FindChild("CrystalBlock").GetComponent<Ferr2DT_PathTerrain>();
			movement.PlatformMask = LevelParts.SolidMask;
			movement.Path = new List<Vector2> { new Vector2(174f, 2f), new Vector2(178f, 2f), new Vector2(178f, 0f), new Vector2(174f, 0f) };
			LevelParts.SetSerialized(movement, "m_startPoint", movement.Path[0]);
			LevelParts.SetSerialized(movement, "m_startPointIndex", 0);
			LevelParts.SetSerialized(movement, "m_endPoint", movement.Path[1]);
			LevelParts.SetSerialized(movement, "m_endPointIndex", 1);
			LevelParts.SetSerialized(movement, "m_distance", 4f);
			LevelParts.SetSerialized(movement, "m_distanceProgress", 2f);
			movement.enabled = false;
			crystal.Behaviour = movement;
			SkeletonAnimation body = AddBody(level, go, "CrystalGelath");

			CrystalGelathAnimator animator = go.AddComponent<CrystalGelathAnimator>();
			animator.Actor = crystal;
			animator.Body = body;
			animator.Behaviour = movement;
			animator.CrystalBreakFX = level.Add("CrystalBreakFX", go.transform.position, fx => fx.SetActive(false), go.transform);

			CrystalGelathController controller = go.AddComponent<CrystalGelathController>();
			controller.Actor = crystal;
			controller.Behaviour = movement;

			AddActorCollider(level, go, crystal);
			AddActivator(go, crystal, animator, movement, controller, false);
		}

		/// <summary>Flying lobber patrolling a zone 8 by 1 around where it starts, throwing at a player within 2.5 of it.</summary>
		private static void BuildFlyingGelath(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			FlyingGelath flying = AddActor<FlyingGelath>(go, new Vector2(1f, 1f));
			go.GetComponent<BoxCollider2D>().offset = Vector2.zero;
			flying.Data = ScriptableObject.CreateInstance<FlyingGelathData>();
			flying.Data.LifePoints = 20;
			flying.Data.Speed = 2f;

			FlyingActorBehaviour movement = go.AddComponent<FlyingActorBehaviour>();
			movement.Actor = flying;
			movement.enabled = false;
			flying.Behaviour = movement;
			SkeletonAnimation body = AddBody(level, go, "FlyingGelath");

			FlyingGelathAnimator animator = go.AddComponent<FlyingGelathAnimator>();
			animator.Actor = flying;
			animator.Body = body;

			FlyingGelathController controller = go.AddComponent<FlyingGelathController>();
			controller.Actor = flying;
			controller.Behaviour = movement;

			level.Add("Thrower", go.transform.position, child =>
			{
				FlyingGelathThrowingWeapon weapon = child.AddComponent<FlyingGelathThrowingWeapon>();
				flying.Weapon = weapon;
				weapon.Owner = flying;
				weapon.Data = ThrowData(0.2f);
				flying.Data.Weapon = weapon.Data;
				weapon.ProjectilePrefab = ProjectilePrefab("FlyingGelathProjectile", projectile =>
				{
					FlyingGelathProjectile flyingProjectile = projectile.AddComponent<FlyingGelathProjectile>();
					flyingProjectile.Data = ProjectileData(25);
					flyingProjectile.ObstacleLayer = 1 << LevelParts.GroundLayer;
				}).GetComponent<Projectile>();
			}, go.transform);

			AddActorCollider(level, go, flying);
			AddActivator(go, flying, animator, movement, controller, false);
		}

		#endregion

		#region Tyracine and Gangreyn

		/// <summary>Boss that teleports in by itself (no activator): stunned by each hit, bumped at its floor of life.</summary>
		private static void BuildTyracine(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			TyracineActor tyracine = AddActor<TyracineActor>(go, new Vector2(3f, 4f));
			tyracine.enabled = true;
			SkeletonAnimation body = AddBody(level, go, "Tyracine");

			TyracineAnimator animator = go.AddComponent<TyracineAnimator>();
			animator.Actor = tyracine;
			animator.Body = body;

			TyracineController controller = go.AddComponent<TyracineController>();
			controller.Tyracine = tyracine;
			controller.Animator = animator;

			AddActorCollider(level, go, tyracine);
		}

		/// <summary>
		/// Boss with a hand weapon (in front of it, its sprite hidden until it attacks; its Animator
		/// plays "Attack", whose end calls OnAttackAnimationEnded); it attacks when its controller's
		/// UseWeapon is set, as the scene's machinery does.
		/// </summary>
		private static void BuildGangreyn(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			GangreynActor gangreyn = AddActor<GangreynActor>(go, new Vector2(3f, 5f));
			SkeletonAnimation body = AddBody(level, go, "Gangreyn");

			MeleeWeaponData handData = EnemyWeaponData(25);
			handData.ActivateOnAttackStart = true;
			GangreynHandWeapon hand = AddMelee<GangreynHandWeapon>(level, go, "Hand", gangreyn, null, new Vector2(2.8f, 1f), new Vector2(2f, 2f), handData);
			hand.Renderer = hand.gameObject.AddComponent<SpriteRenderer>();
			hand.Renderer.enabled = false;
			hand.Animator = AddAnimator(hand.gameObject, null, Clip("Idle", 1f, true), Clip("Attack", 1f, false, "OnAttackAnimationEnded"));

			GangreynAnimator animator = go.AddComponent<GangreynAnimator>();
			animator.Actor = gangreyn;
			animator.Body = body;
			animator.HandWeapon = hand;

			GangreynController controller = go.AddComponent<GangreynController>();
			controller.Gangreyn = gangreyn;
			controller.HandWeapon = hand;

			AddActorCollider(level, go, gangreyn);
			AddActivator(go, gangreyn, animator, null, controller);
		}

		#endregion
	}
}
