using EngineHost;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The level scenes: one builder for every level name the game loads. A level holds the game's
	/// managers, the camera, the player as its prefab builds it, ground with a wall and a gap, two
	/// checkpoints and an EndPoint leading to the next level; the other parts are added by the
	/// partial methods below, each in its own file, before the level wakes up.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The levels, in play order; the last one leads back to the title.</summary>
		public static readonly string[] LevelNames = { "Ch1_00_intro", "CrystalForest_PGW", "UnderTheRoots_PGW" };

		/// <summary>
		/// The first level again, its Default checkpoint on the training ground (see CombatParts)
		/// or in the machines' yard (see Scenes.Machines.cs).
		/// </summary>
		public const string TrainingScene = "Training", MachinesScene = "Machines";

		static partial void RegisterLevels()
		{
			for (int i = 0; i < LevelNames.Length; i++)
			{
				string name = LevelNames[i];
				string next = i + 1 < LevelNames.Length ? LevelNames[i + 1] : TitleScene;
				Host.RegisterScene(name, () => BuildLevel(name, next));
			}
			Host.RegisterScene(TrainingScene, () => BuildLevel(TrainingScene, LevelNames[1]));
			Host.RegisterScene(MachinesScene, () => BuildLevel(MachinesScene, LevelNames[1]));
		}

		// The other parts of a level, called in this order once the base is built (everything
		// still inactive): build under level.Root, or with level.AddRoot for objects of their own.
		static partial void AddCombat(LevelParts level);
		static partial void AddPlatforms(LevelParts level);
		static partial void AddEnemies(LevelParts level);
		static partial void AddLoot(LevelParts level);
		static partial void AddStory(LevelParts level);
		static partial void AddHud(LevelParts level);
		static partial void AddPause(LevelParts level);
		static partial void AddEffects(LevelParts level);
		static partial void AddMachines(LevelParts level);

		private static void BuildLevel(string name, string nextLevel)
		{
			LevelParts level = LevelBase.Build(name, nextLevel);

			AddCombat(level);
			AddPlatforms(level);
			AddEnemies(level);
			AddLoot(level);
			AddStory(level);
			AddHud(level);
			AddPause(level);
			AddEffects(level);
			AddMachines(level);

			level.Activate();
		}
	}

	/// <summary>
	/// The base of a level: the game's managers, ground with a wall and a gap over a deadly pit,
	/// two checkpoints, the EndPoint, the player as its prefab builds it and the camera; and the
	/// builders the other parts share (checkpoints, actors' parts, weapons, effect objects).
	/// </summary>
	public static class LevelBase
	{
		/// <summary>The base of the level, inactive.</summary>
		public static LevelParts Build(string name, string nextLevel)
		{
			Host.AddLayer("Ground", LevelParts.GroundLayer);
			Host.AddLayer("Wall", LevelParts.WallLayer);
			Host.AddLayer("Player", LevelParts.PlayerLayer);

			LevelParts level = new LevelParts { Name = name, NextLevel = nextLevel };
			level.Root = new GameObject(name);
			level.Root.SetActive(false);

			BuildManagers(level);
			BuildGround(level);
			BuildPlayer(level);
			BuildCamera(level);
			return level;
		}

		/// <summary>The scene's singletons, under the GameScene root (kept across loads once found).</summary>
		private static void BuildManagers(LevelParts level)
		{
			level.GameScene = level.AddRoot("GameScene", go => go.AddComponent<GameScene>()).transform;
			level.AddRoot("GameManager", go => go.AddComponent<GameManager>(), level.GameScene);
			level.AddRoot("InGameDialogs", go =>
			{
				go.AddComponent<Canvas>();
				RectTransform container = go.AddComponent<RectTransform>();
				GameObject dialogs = new GameObject("DialogContainer");
				dialogs.transform.SetParent(go.transform, false);
				level.Dialogs = go.AddComponent<InGameDialogManager>();
				level.Dialogs.Prefabs = new InGameDialogDisplay[0];
				level.Dialogs.Container = container;
				level.Dialogs.DialogContainer = dialogs.AddComponent<RectTransform>();
			}, level.GameScene);
			level.AddRoot("CameraFade", go =>
			{
				go.AddComponent<Canvas>();
				go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
				go.AddComponent<CameraFade>();
			}, level.GameScene);
			level.AddRoot("HUD", go =>
			{
				go.AddComponent<Canvas>();
				level.Hud = go.AddComponent<Pankapu.HUD.HUD>();
				level.Hud.HUDAnimator = go.AddComponent<Animator>();
			}, level.GameScene);
			level.Add("SoundFXPlayer", Vector3.zero, go =>
			{
				SoundFXPlayer soundFX = go.AddComponent<SoundFXPlayer>();
				soundFX.AudioSources = new AudioSource[8];
				for (int i = 0; i < soundFX.AudioSources.Length; i++)
				{
					soundFX.AudioSources[i] = go.AddComponent<AudioSource>();
				}
			});
		}

		/// <summary>
		/// From left to right: a wall at x -5..-4 (20 high: above the sky walk), the Default
		/// checkpoint "Start" at 0, the checkpoint "Middle" at 10, ground up to x 20, a gap to 24
		/// over a deadly pit, ground again and the EndPoint at 34 (to the next level, entering at
		/// its "Middle").
		/// </summary>
		private static void BuildGround(LevelParts level)
		{
			level.AddSolid("Wall", new Rect(-5f, 0f, 1f, 20f), LevelParts.WallLayer);
			level.AddSolid("Ground", new Rect(-5f, -10f, 25f, 10f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("GroundBeyondGap", new Rect(24f, -10f, 22f, 10f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("PitBottom", new Rect(20f, -11f, 4f, 1f), LevelParts.GroundLayer);
			level.Add("Pit", new Vector3(22f, -8f, 0f), go =>
			{
				LevelParts.AddTrigger(go, 4f, 4f);
				go.AddComponent<LethalObstacle>().CauseDeath = true;
			});

			level.Checkpoints = new[]
			{
				AddCheckpoint(level, "Start", Vector3.zero, true),
				AddCheckpoint(level, "Middle", new Vector3(10f, 0f, 0f), false),
			};

			level.Add("EndPoint", new Vector3(34f, 0f, 0f), go =>
			{
				LevelParts.AddStandingTrigger(go, 1f, 4f);
				level.EndPoint = go.AddComponent<EndPoint>();
				level.EndPoint.NextScene = level.NextLevel;
				level.EndPoint.EntryPoint = "Middle";
				level.EndPoint.DespawnType = EDespawnType.ToRight;
			});
		}

		/// <summary>A checkpoint standing at position, where the player respawns (entering at identifier).</summary>
		public static Checkpoint AddCheckpoint(LevelParts level, string identifier, Vector3 position, bool isDefault)
		{
			Checkpoint checkpoint = null;
			level.Add("Checkpoint_" + identifier, position, go =>
			{
				LevelParts.AddStandingTrigger(go, 1f, 3f);
				checkpoint = go.AddComponent<Checkpoint>();
				checkpoint.Identifier = identifier;
				checkpoint.Default = isDefault;
				checkpoint.SpawnType = ESpawnType.Respawn;
				checkpoint.Body = AddBody(level, go, "Body", "Checkpoint");
			});
			return checkpoint;
		}

		/// <summary>
		/// The player as its prefab builds it: body box and rigidbody, Player, movement, controller
		/// (off until the spawn ends), sounds, ActorCollider, and the display with one Spine body per
		/// aegis (inactive until chosen), its FX and the spawn and death FX.
		/// </summary>
		private static void BuildPlayer(LevelParts level)
		{
			Vector3 start = level.Checkpoints[0].transform.position;
			GameObject player = level.Add("Pankapu", start, go =>
			{
				go.layer = LevelParts.PlayerLayer;
				level.Player = AddActor<Player>(go, new Vector2(0.8f, 1.8f));
				level.Player.Data = ScriptableObject.CreateInstance<PankapuData>();
				level.Player.Data.Animyths = new AnimythData[0];
				level.Player.AffectedByLethalObstacles = true;

				level.Movement = AddGravity(go, level.Player);

				PlayerController controller = go.AddComponent<PlayerController>();
				controller.Behaviour = level.Movement;
				controller.enabled = false;

				PlayerSoundManager sounds = go.AddComponent<PlayerSoundManager>();
				sounds.Player = level.Player;
				sounds.HurtSound = LevelParts.Clip("Hurt");
				sounds.AegisSwitchSound = LevelParts.Clip("AegisSwitch");
				sounds.JumpSound = LevelParts.Clip("Jump");
			});

			level.PlayerCollider = AddActorCollider(level, player, level.Player);

			level.Add("Display", start, display =>
			{
				level.Animator = display.AddComponent<PlayerAnimator>();
				PlayerAnimator animator = level.Animator;
				animator.Actor = level.Player;
				animator.Behaviour = level.Movement;

				// Each body stays inactive until its aegis is chosen.
				animator.BraveryBody = AddBody(level, display, "BraveryBody", "Pankapu_Bravery");
				animator.BraveryBody.gameObject.SetActive(false);
				animator.ArdourBody = AddBody(level, display, "ArdourBody", "Pankapu_Ardour");
				animator.ArdourBody.gameObject.SetActive(false);
				animator.BraverySwitch = AddFX(level, display, "BraverySwitch", Vector3.zero);
				animator.ArdourSwitch = AddFX(level, display, "ArdourSwitch", Vector3.zero);
				animator.FaithSwitch = AddFX(level, display, "FaithSwitch", Vector3.zero);
				animator.JumpLeftFX = AddFX(level, display, "JumpLeftFX", new Vector3(0.3f, 0f, 0f)).transform;
				animator.JumpRightFX = AddFX(level, display, "JumpRightFX", new Vector3(-0.3f, 0f, 0f)).transform;
				animator.DoubleJumpFX = AddFX(level, display, "DoubleJumpFX", Vector3.zero).transform;
				animator.LandingLeftFX = AddFX(level, display, "LandingLeftFX", Vector3.zero);
				animator.LandingRightFX = AddFX(level, display, "LandingRightFX", Vector3.zero);
				animator.OrbLifeTakenFX = AddFX(level, display, "OrbLifeTakenFX", new Vector3(0f, 1f, 0f));

				// Effects play from their own Update, so they stay active.
				animator._fxSpawnObject = level.Add("SpawnFX", start, go => go.AddComponent<SpawnFX>(), display.transform);
				animator._fxDeathObject = level.Add("DeathFX", start, go => go.AddComponent<DeathFX>(), display.transform);
				animator.GuardFX = level.Add("GuardFX", start, go => go.AddComponent<BaseFX>(), display.transform).GetComponent<BaseFX>();
			}, player.transform);

			BuildBravery(level);
			BuildArdour(level);
			level.Player.AegisCollection = new[] { level.Bravery, level.Ardour };
		}

		/// <summary>The actor on the object, its body box (size) standing on the object's position; kinematic.</summary>
		public static T AddActor<T>(GameObject go, Vector2 size) where T : Actor
		{
			T actor = go.AddComponent<T>();
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			box.size = size;
			box.offset = new Vector2(0f, size.y / 2f);
			go.GetComponent<Rigidbody2D>().isKinematic = true;
			return actor;
		}

		/// <summary>The actor's movement under gravity, standing on and stopped by the solid layers.</summary>
		public static GravityActorMovementBehaviour AddGravity(GameObject go, MovableActor actor)
		{
			GravityActorMovementBehaviour movement = go.AddComponent<GravityActorMovementBehaviour>();
			movement.Actor = actor;
			movement.GroundMask = LevelParts.SolidMask;
			actor.Behaviour = movement;
			return movement;
		}

		/// <summary>A Spine body: a child at the parent's position playing the placeholder skeleton.</summary>
		public static SkeletonAnimation AddBody(LevelParts level, GameObject parent, string name, string skeleton)
		{
			return level.Add(name, parent.transform.position, go =>
			{
				go.AddComponent<SkeletonAnimation>().skeletonData = LevelParts.Skeleton(skeleton);
				go.AddComponent<MeshRenderer>();
			}, parent.transform).GetComponent<SkeletonAnimation>();
		}

		/// <summary>The trigger box weapons and bodies meet: a child on the actor's layer, as large as its body box.</summary>
		public static ActorCollider AddActorCollider(LevelParts level, GameObject go, Actor actor)
		{
			BoxCollider2D body = go.GetComponent<BoxCollider2D>();
			return level.Add("ActorCollider", go.transform.position, child =>
			{
				child.layer = go.layer;
				child.tag = "ActorCollider";
				BoxCollider2D box = child.AddComponent<BoxCollider2D>();
				box.size = body.size;
				box.offset = body.offset;
				box.isTrigger = true;
				child.AddComponent<ActorCollider>().Actor = actor;
			}, go.transform).GetComponent<ActorCollider>();
		}

		/// <summary>An inactive effect object at an offset from its parent.</summary>
		public static GameObject AddFX(LevelParts level, GameObject parent, string name, Vector3 offset)
		{
			return level.Add(name, parent.transform.position + offset, go => go.SetActive(false), parent.transform);
		}

		/// <summary>Bravery (the starting aegis, one air jump): sword combo, sword throw, charged explosion, air attack.</summary>
		private static void BuildBravery(LevelParts level)
		{
			GameObject body = level.Animator.BraveryBody.gameObject;
			level.Bravery = body.AddComponent<BraveryAegis>();
			level.Bravery.Owner = level.Player;
			level.Bravery.IsUnlocked = true;
			level.Bravery.Data = NewAegisData(EAegisType.Bravery);
			level.Bravery.Data.MaxAirJump = 1;

			MeleeWeapon sword = AddWeapon<MeleeWeapon>(level, body, "Sword", NewWeaponData(EAegisType.Bravery, 3));
			BraverySwordThrow swordThrow = AddWeapon<BraverySwordThrow>(level, body, "SwordThrow", NewWeaponData(EAegisType.Bravery, 1));
			swordThrow.Renderers = new[] { swordThrow.gameObject.AddComponent<SpriteRenderer>() };
			swordThrow.WeaponID = EWeaponID.None;
			BraveryExplosion explosion = AddWeapon<BraveryExplosion>(level, body, "Explosion", NewWeaponData(EAegisType.Bravery, 1));
			explosion.WeaponID = EWeaponID.BraveryExplosion;
			explosion.ConcentrateFX = AddFX(level, explosion.gameObject, "ConcentrateFX", Vector3.zero);
			explosion.ExplosionFX = AddFX(level, explosion.gameObject, "ExplosionFX", Vector3.zero);
			MeleeWeapon airAttack = AddWeapon<MeleeWeapon>(level, body, "AirAttack", NewWeaponData(EAegisType.Bravery, 1));

			level.Bravery.BaseWeapon = sword;
			level.Bravery.SpecialWeapon = swordThrow;
			level.Bravery.ChargedSpecialWeapon = explosion;
			level.Bravery.SpecialAirWeapon = airAttack;

			BraverySoundManager sounds = body.AddComponent<BraverySoundManager>();
			sounds.Player = level.Player;
			sounds.Skeleton = level.Animator.BraveryBody;
			sounds.Sword = sword;
			sounds.Explosion = explosion;
			sounds.SwordSounds = new[] { LevelParts.Clip("Sword1"), LevelParts.Clip("Sword2"), LevelParts.Clip("Sword3") };
			sounds.BlockHitSounds = new[] { LevelParts.Clip("BlockHit") };
			sounds.GrassFootSoundFX = new[] { LevelParts.Clip("GrassStep1"), LevelParts.Clip("GrassStep2") };
			sounds.HardGroundFootSoundFX = new[] { LevelParts.Clip("HardStep1"), LevelParts.Clip("HardStep2") };
			sounds.ExplosionChargeStartSound = LevelParts.Clip("ExplosionChargeStart");
			sounds.ExplosionChargeLoopSound = LevelParts.Clip("ExplosionChargeLoop");
			sounds.ExplosionSound = LevelParts.Clip("Explosion");
		}

		/// <summary>Ardour (locked at first): the bow.</summary>
		private static void BuildArdour(LevelParts level)
		{
			GameObject body = level.Animator.ArdourBody.gameObject;
			level.Ardour = body.AddComponent<Aegis>();
			level.Ardour.Owner = level.Player;
			level.Ardour.Data = NewAegisData(EAegisType.Ardour);

			ArdourBow bow = AddWeapon<ArdourBow>(level, body, "Bow", NewWeaponData(EAegisType.Ardour, 3));
			bow.Targeting = AddFX(level, bow.gameObject, "Targeting", Vector3.zero);
			level.Ardour.BaseWeapon = bow;

			ArdourSoundManager sounds = body.AddComponent<ArdourSoundManager>();
			sounds.Player = level.Player;
			sounds.Skeleton = level.Animator.ArdourBody;
			sounds.Bow = bow;
			sounds.BowArrowSound = LevelParts.Clip("BowArrow");
			sounds.BowArrowSoundDelay = new float[3];
			sounds.DodgeSound = LevelParts.Clip("Dodge");
			sounds.GrassFootSoundFX = new[] { LevelParts.Clip("GrassStep1"), LevelParts.Clip("GrassStep2") };
			sounds.HardGroundFootSoundFX = new[] { LevelParts.Clip("HardStep1"), LevelParts.Clip("HardStep2") };
		}

		private static AegisData NewAegisData(EAegisType type)
		{
			AegisData data = ScriptableObject.CreateInstance<AegisData>();
			data.AegisType = type;
			data.Weapons = new MeleeWeaponData[0];
			data.Animyths = new AnimythData[0];
			AegisLevelData firstLevel = ScriptableObject.CreateInstance<AegisLevelData>();
			firstLevel.ActionList = new ActionDataList();
			data.Levels = new[] { firstLevel };
			return data;
		}

		/// <summary>Weapon data with its defaults and one attack per combo step.</summary>
		public static MeleeWeaponData NewWeaponData(EAegisType aegis, int combos)
		{
			MeleeWeaponData data = ScriptableObject.CreateInstance<MeleeWeaponData>();
			data.AegisType = aegis;
			AttackInfo[] attacks = new AttackInfo[combos];
			for (int i = 0; i < combos; i++)
			{
				attacks[i] = new AttackInfo();
			}
			LevelParts.SetSerialized(data, "m_combos", attacks);
			return data;
		}

		/// <summary>Weapon data whose attack locks nothing of its owner and that nothing the owner does interrupts.</summary>
		public static void LockNothing(AbstractWeaponData data)
		{
			data.AttackLockAttack = false;
			data.AttackLockAttackPreparation = false;
			data.AttackLockBlock = false;
			data.AttackLockDodge = false;
			data.AttackLockJump = false;
			data.AttackLockMovement = false;
			data.AttackLockAegisChange = false;
			data.AttackInterruptedByAttack = false;
			data.AttackInterruptedByAttackPreparation = false;
			data.AttackInterruptedByBlock = false;
			data.AttackInterruptedByDizziness = false;
			data.AttackInterruptedByDodge = false;
			data.AttackInterruptedByJump = false;
			data.AttackInterruptedByMovement = false;
		}

		/// <summary>A weapon of the player's on its own child of the aegis body, in front of it.</summary>
		public static T AddWeapon<T>(LevelParts level, GameObject body, string name, MeleeWeaponData data) where T : MeleeWeapon
		{
			return AddMelee<T>(level, body, name, level.Player, body.GetComponent<SkeletonAnimation>(), new Vector2(0.8f, 0.9f), new Vector2(1.2f, 1.2f), data);
		}

		/// <summary>
		/// A melee weapon on its own child of go at offset (facing right: go's facing turns it), on
		/// go's layer, its trigger box off until the weapon activates.
		/// </summary>
		public static T AddMelee<T>(LevelParts level, GameObject go, string name, Actor owner, SkeletonAnimation skeleton, Vector2 offset, Vector2 size, MeleeWeaponData data) where T : MeleeWeapon
		{
			T weapon = null;
			level.Add(name, go.transform.position + new Vector3(offset.x * go.transform.localScale.x, offset.y, 0f), child =>
			{
				child.layer = go.layer;
				LevelParts.AddTrigger(child, size.x, size.y);
				weapon = child.AddComponent<T>();
				weapon.Owner = owner;
				weapon.Skeleton = skeleton;
				weapon.Data = data;
			}, go.transform);
			return weapon;
		}

		/// <summary>The main camera following the player, with its image effects.</summary>
		private static void BuildCamera(LevelParts level)
		{
			level.Add("GameCamera", new Vector3(0f, 0f, -10f), go =>
			{
				go.tag = "MainCamera";
				Camera camera = go.AddComponent<Camera>();
				camera.orthographicSize = 5.4f;
				level.Camera = go.AddComponent<GameCamera>();
				level.Camera.Camera = camera;
				level.Camera.Target = level.Player.gameObject;
			});
		}
	}
}
