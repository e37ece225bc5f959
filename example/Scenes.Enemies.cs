using System;
using System.Collections.Generic;
using EngineHost;
using HutongGames.PlayMaker.Actions;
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

			AddGelathManager(level);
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

		/// <summary>The actor on the enemy's root, on the enemies' layer; its box stands on the root.</summary>
		private static T AddActor<T>(GameObject go, Vector2 size) where T : Actor
		{
			go.layer = EnemyLayer;
			return LevelBase.AddActor<T>(go, size);
		}

		/// <summary>Turns the actor to the left (the player comes from there).</summary>
		internal static void FaceLeft(GameObject go)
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

		/// <summary>The Spine body, a child at the root.</summary>
		private static SkeletonAnimation AddBody(LevelParts level, GameObject go, string skeleton)
		{
			return LevelBase.AddBody(level, go, "Body", skeleton);
		}

		/// <summary>
		/// The parts every enemy ends with: its ActorCollider, a shadow when it walks under gravity,
		/// and the activator waking it.
		/// </summary>
		private static void FinishEnemy(LevelParts level, GameObject go, Actor actor, ActorAnimator animator, AbstractActorMovementBehaviour movement, ActorController controller, bool warpToGround = true)
		{
			LevelBase.AddActorCollider(level, go, actor);
			GravityActorMovementBehaviour gravity = movement as GravityActorMovementBehaviour;
			if (gravity != null)
			{
				level.Add("Shadow", go.transform.position, child =>
				{
					ActorShadow shadow = child.AddComponent<ActorShadow>();
					shadow.Actor = actor;
					shadow.GravityBehaviour = gravity;
				}, go.transform);
			}
			AddActivator(go, actor, animator, movement, controller, warpToGround);
		}

		/// <summary>
		/// The ActorActivator on the root: it turns the actor's parts on (all off until then) when
		/// the camera's view meets ActivationZone (around the actor), and off once it leaves
		/// DeactivationZone.
		/// </summary>
		internal static ActorActivator AddActivator(GameObject go, Actor actor, ActorAnimator animator, AbstractActorMovementBehaviour movement, ActorController controller, bool warpToGround = true)
		{
			ActorActivator activator = go.AddComponent<ActorActivator>();
			activator.Transform = go.transform;
			activator.WarpToGround = warpToGround;
			activator.Actors.Add(actor);
			activator.Animators.Add(animator);
			activator.ActivateBehaviour = movement != null;
			if (movement != null)
			{
				activator.Behaviours.Add(movement);
				movement.enabled = false;
			}
			if (controller != null)
			{
				activator.Controllers.Add(controller);
				controller.enabled = false;
			}
			actor.enabled = false;
			animator.enabled = false;
			actor.Activator = activator;
			return activator;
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
			LevelBase.LockNothing(data);
			data.AttackLockableByAttack = false;
			return data;
		}

		/// <summary>A projectile prefab: its trigger box, tagged Weapon, then setup.</summary>
		private static GameObject ProjectilePrefab(string name, Action<GameObject> setup)
		{
			return LevelParts.Prefab(name, go =>
			{
				go.layer = EnemyLayer;
				go.tag = "Weapon";
				LevelParts.AddTrigger(go, 0.5f, 0.5f);
				setup(go);
			});
		}

		#endregion

		#region Gelath and Gelato

		/// <summary>The Gelath the GelathManager pools (a Gelato's split spawns copies of it).</summary>
		public static GameObject GelathPrefab(LevelParts level)
		{
			return LevelParts.Prefab("Gelath", go => BuildGelath(level, go));
		}

		/// <summary>The GelathManager, pooling copies of the Gelath prefab.</summary>
		internal static void AddGelathManager(LevelParts level)
		{
			level.AddRoot("GelathManager", go => go.AddComponent<GelathManager>().Actor = GelathPrefab(level).GetComponent<Gelath>());
		}

		/// <summary>Small hopping blob (its jump is 1.5 high: the low walls keep it in).</summary>
		private static void BuildGelath(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Gelath gelath = AddActor<Gelath>(go, new Vector2(0.9f, 0.9f));
			gelath.Data = EnemyData(20, 3f);
			GravityActorMovementBehaviour movement = LevelBase.AddGravity(go, gelath);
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

			FinishEnemy(level, go, gelath, animator, movement, controller);
		}

		/// <summary>Big blob walking on the Gelato block (ledges at both ends).</summary>
		private static void BuildGelato(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Gelato gelato = AddActor<Gelato>(go, new Vector2(1.6f, 1.6f));
			gelato.Data = EnemyData(30, 2f);
			GravityActorMovementBehaviour movement = LevelBase.AddGravity(go, gelato);
			SkeletonAnimation body = AddBody(level, go, "Gelato");

			GelatoAnimator animator = go.AddComponent<GelatoAnimator>();
			animator.Actor = gelato;
			animator.Behaviour = movement;
			animator.Body = body;

			GelatoController controller = go.AddComponent<GelatoController>();
			controller.Actor = gelato;
			controller.Behaviour = movement;
			controller.Animator = animator;

			FinishEnemy(level, go, gelato, animator, movement, controller);
		}

		#endregion

		#region Zoldate, Soush and Slap

		/// <summary>Soldier patrolling the Zoldate block: eye, sight past the solid layers, claw in front.</summary>
		private static void BuildZoldate(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			Zoldate zoldate = AddActor<Zoldate>(go, new Vector2(1f, 1.9f));
			zoldate.Data = EnemyData(30, 2.5f);
			GravityActorMovementBehaviour movement = LevelBase.AddGravity(go, zoldate);
			SkeletonAnimation body = AddBody(level, go, "Zoldate");

			ZoldateAnimator animator = go.AddComponent<ZoldateAnimator>();
			animator.Actor = zoldate;
			animator.Behaviour = movement;
			animator.Body = body;

			ZoldateController controller = go.AddComponent<ZoldateController>();
			controller.Actor = zoldate;
			controller.Behaviour = movement;
			controller.ObstacleLayer = LevelParts.SolidMask;
			// The range is the box the claw strikes.
			controller.ClawRange = new Rect(1f, 0.95f, 1.4f, 1.6f);
			controller.Eye = level.Add("Eye", go.transform.position + new Vector3(-0.3f, 1.6f, 0f), eye => { }, go.transform).transform;

			zoldate.Weapon = LevelBase.AddMelee<MeleeWeapon>(level, go, "Claw", zoldate, body, new Vector2(controller.ClawRange.x, controller.ClawRange.y),
				new Vector2(controller.ClawRange.width, controller.ClawRange.height), EnemyWeaponData(25));

			ZoldateSoundManager sounds = go.AddComponent<ZoldateSoundManager>();
			sounds.Zoldate = zoldate;
			sounds.AttackSound = LevelParts.Clip("ZoldateAttack");
			sounds.HurtSound = LevelParts.Clip("ZoldateHurt");
			sounds.DeathSound = LevelParts.Clip("ZoldateDeath");

			FinishEnemy(level, go, zoldate, animator, movement, controller);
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
				weapon.FX_StartUp = LevelBase.AddFX(level, child, "FX_StartUp", Vector3.zero);
				weapon.ProjectilePrefab = ProjectilePrefab("SoushProjectile", projectile =>
				{
					SoushProjectile soushProjectile = projectile.AddComponent<SoushProjectile>();
					soushProjectile.Data = ProjectileData(25);
					soushProjectile.Animator = LevelParts.AddAnimator(projectile, "impact", "Impact",
						LevelParts.Animation("Fly", 0.5f, true), LevelParts.Animation("Impact", 0.3f, false, "OnImpactAnimationEnded"));
				}).GetComponent<Projectile>();
			}, go.transform);

			FinishEnemy(level, go, soush, animator, null, controller);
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

			slap.Weapon = LevelBase.AddMelee<MeleeWeapon>(level, go, "SlapHand", slap, body, new Vector2(0.9f, 0.8f), new Vector2(1.2f, 1.2f), EnemyWeaponData(25));

			FinishEnemy(level, go, slap, animator, null, controller);
		}

		#endregion

		#region RockGelath, CrystalGelath and FlyingGelath

		/// <summary>Armoured walker between the RockGelath's low walls (slots RockRed, RockBlack).</summary>
		private static void BuildRockGelath(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			RockGelath rock = AddActor<RockGelath>(go, new Vector2(1.2f, 1.2f));
			rock.Data = EnemyData(20, 2f);
			GravityActorMovementBehaviour movement = LevelBase.AddGravity(go, rock);
			SkeletonAnimation body = AddBody(level, go, "RockGelath");

			RockGelathAnimator animator = go.AddComponent<RockGelathAnimator>();
			animator.Actor = rock;
			animator.Body = body;

			RockGelathController controller = go.AddComponent<RockGelathController>();
			controller.Actor = rock;
			controller.Behaviour = movement;

			FinishEnemy(level, go, rock, animator, movement, controller);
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
			crystal.Behaviour = movement;
			SkeletonAnimation body = AddBody(level, go, "CrystalGelath");

			CrystalGelathAnimator animator = go.AddComponent<CrystalGelathAnimator>();
			animator.Actor = crystal;
			animator.Body = body;
			animator.Behaviour = movement;
			animator.CrystalBreakFX = LevelBase.AddFX(level, go, "CrystalBreakFX", Vector3.zero);

			CrystalGelathController controller = go.AddComponent<CrystalGelathController>();
			controller.Actor = crystal;
			controller.Behaviour = movement;

			FinishEnemy(level, go, crystal, animator, movement, controller, false);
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

			FinishEnemy(level, go, flying, animator, movement, controller, false);
		}

		#endregion

		#region Tyracine and Gangreyn

		/// <summary>Boss that teleports in by itself (no activator): stunned by each hit, bumped at its floor of life.</summary>
		private static void BuildTyracine(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			TyracineActor tyracine = AddActor<TyracineActor>(go, new Vector2(3f, 4f));
			SkeletonAnimation body = AddBody(level, go, "Tyracine");

			TyracineAnimator animator = go.AddComponent<TyracineAnimator>();
			animator.Actor = tyracine;
			animator.Body = body;

			TyracineController controller = go.AddComponent<TyracineController>();
			controller.Tyracine = tyracine;
			controller.Animator = animator;

			LevelBase.AddActorCollider(level, go, tyracine);
		}

		/// <summary>
		/// Boss with a hand weapon (in front of it, its sprite hidden until it attacks; its Animator
		/// plays "Attack", whose end calls OnAttackAnimationEnded); it attacks when its controller's
		/// UseWeapon is set, as its PlayMaker machine does once each time the player's ActorCollider
		/// enters the zone in front of it (x 233, within the hand's reach): the machine then waits
		/// for the player to step out (onto the zones a step away, x 231 or 235) before the next entry.
		/// </summary>
		private static void BuildGangreyn(LevelParts level, GameObject go)
		{
			FaceLeft(go);
			GangreynActor gangreyn = AddActor<GangreynActor>(go, new Vector2(3f, 5f));
			SkeletonAnimation body = AddBody(level, go, "Gangreyn");

			MeleeWeaponData handData = EnemyWeaponData(25);
			handData.ActivateOnAttackStart = true;
			GangreynHandWeapon hand = LevelBase.AddMelee<GangreynHandWeapon>(level, go, "Hand", gangreyn, null, new Vector2(2.8f, 1f), new Vector2(2f, 2f), handData);
			hand.Renderer = hand.gameObject.AddComponent<SpriteRenderer>();
			hand.Renderer.enabled = false;
			hand.Animator = LevelParts.AddAnimator(hand.gameObject, null, null, LevelParts.Animation("Idle", 1f, true), LevelParts.Animation("Attack", 1f, false, "OnAttackAnimationEnded"));

			GangreynAnimator animator = go.AddComponent<GangreynAnimator>();
			animator.Actor = gangreyn;
			animator.Body = body;
			animator.HandWeapon = hand;

			GangreynController controller = go.AddComponent<GangreynController>();
			controller.Gangreyn = gangreyn;
			controller.HandWeapon = hand;

			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			fsm.AddState("Waiting", Scenes.Entered(level.PlayerCollider, "ENTER", Scenes.Zone(level, "AttackZone", new Vector3(GangreynX - 3f, 0f, 0f), go.transform)));
			fsm.AddState("Attacking", new SetProperty { TargetObject = controller, PropertyName = "UseWeapon", Value = true });
			fsm.AddState("Out", Scenes.Entered(level.PlayerCollider, "ENTER", Scenes.Zone(level, "OutZone", new Vector3(GangreynX - 5f, 0f, 0f), go.transform), Scenes.Zone(level, "OutZoneBehind", new Vector3(GangreynX - 1f, 0f, 0f), go.transform)));
			Scenes.Chain(fsm, "Waiting", "ENTER", "Attacking", "FINISHED", "Out", "ENTER", "Waiting");

			FinishEnemy(level, go, gangreyn, animator, null, controller);
		}

		#endregion
	}
}
