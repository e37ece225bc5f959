using System;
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

		static partial void RegisterLevels()
		{
			for (int i = 0; i < LevelNames.Length; i++)
			{
				string name = LevelNames[i];
				string next = i + 1 < LevelNames.Length ? LevelNames[i + 1] : TitleScene;
				Host.RegisterScene(name, () => BuildLevel(name, next));
			}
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
	/// two checkpoints, the EndPoint, the player as its prefab builds it and the camera.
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

		/// <summary>The scene's singletons, each its own root (kept across loads once found).</summary>
		private static void BuildManagers(LevelParts level)
		{
			level.AddRoot("GameManager", go => level.GameManager = go.AddComponent<GameManager>());
			level.AddRoot("GameScene", go => go.AddComponent<GameScene>());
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
			});
			level.AddRoot("CameraFade", go =>
			{
				go.AddComponent<Canvas>();
				go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
				level.Fade = go.AddComponent<CameraFade>();
			});
			level.AddRoot("HUD", go =>
			{
				go.AddComponent<Canvas>();
				level.Hud = go.AddComponent<Pankapu.HUD.HUD>();
				level.Hud.HUDAnimator = go.AddComponent<Animator>();
			});
			level.Add("SoundFXPlayer", Vector3.zero, go =>
			{
				level.SoundFX = go.AddComponent<SoundFXPlayer>();
				level.SoundFX.AudioSources = new AudioSource[8];
				for (int i = 0; i < level.SoundFX.AudioSources.Length; i++)
				{
					level.SoundFX.AudioSources[i] = go.AddComponent<AudioSource>();
				}
			});
		}

		/// <summary>
		/// From left to right: a wall at x -5..-4, the Default checkpoint "Start" at 0, the
		/// checkpoint "Middle" at 10, ground up to x 20, a gap to 24 over a deadly pit, ground
		/// again and the EndPoint at 34 (to the next level, entering at its "Middle").
		/// </summary>
		private static void BuildGround(LevelParts level)
		{
			level.AddSolid("Wall", new Rect(-5f, 0f, 1f, 10f), LevelParts.WallLayer);
			level.AddSolid("Ground", new Rect(-5f, -10f, 25f, 10f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("GroundBeyondGap", new Rect(24f, -10f, 22f, 10f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("PitBottom", new Rect(20f, -11f, 4f, 1f), LevelParts.GroundLayer);
			level.Add("Pit", new Vector3(22f, -8f, 0f), go =>
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(4f, 4f);
				box.isTrigger = true;
				go.AddComponent<LethalObstacle>().CauseDeath = true;
			});

			level.Checkpoints = new[]
			{
				AddCheckpoint(level, "Start", 0f, true),
				AddCheckpoint(level, "Middle", 10f, false),
			};

			level.Add("EndPoint", new Vector3(34f, 0f, 0f), go =>
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1f, 4f);
				box.offset = new Vector2(0f, 2f);
				box.isTrigger = true;
				level.EndPoint = go.AddComponent<EndPoint>();
				level.EndPoint.NextScene = level.NextLevel;
				level.EndPoint.EntryPoint = "Middle";
				level.EndPoint.DespawnType = EDespawnType.ToRight;
			});
		}

		private static Checkpoint AddCheckpoint(LevelParts level, string identifier, float x, bool isDefault)
		{
			Checkpoint checkpoint = null;
			level.Add("Checkpoint_" + identifier, new Vector3(x, 0f, 0f), go =>
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1f, 3f);
				box.offset = new Vector2(0f, 1.5f);
				box.isTrigger = true;
				checkpoint = go.AddComponent<Checkpoint>();
				checkpoint.Identifier = identifier;
				checkpoint.Default = isDefault;
				checkpoint.SpawnType = ESpawnType.Respawn;
				level.Add("Body", go.transform.position, body =>
				{
					checkpoint.Body = body.AddComponent<SkeletonAnimation>();
					checkpoint.Body.skeletonData = LevelParts.Skeleton("Checkpoint");
					body.AddComponent<MeshRenderer>();
				}, go.transform);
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
				level.Player = go.AddComponent<Player>();
				BoxCollider2D box = go.GetComponent<BoxCollider2D>();
				box.size = new Vector2(0.8f, 1.8f);
				box.offset = new Vector2(0f, 0.9f);
				go.GetComponent<Rigidbody2D>().isKinematic = true;

				level.Player.Data = ScriptableObject.CreateInstance<PankapuData>();
				level.Player.Data.Animyths = new AnimythData[0];
				level.Player.AffectedByLethalObstacles = true;

				level.Movement = go.AddComponent<GravityActorMovementBehaviour>();
				level.Movement.Actor = level.Player;
				level.Movement.GroundMask = LevelParts.SolidMask;
				level.Player.Behaviour = level.Movement;

				level.Controller = go.AddComponent<PlayerController>();
				level.Controller.Behaviour = level.Movement;
				level.Controller.enabled = false;

				PlayerSoundManager sounds = go.AddComponent<PlayerSoundManager>();
				sounds.Player = level.Player;
				sounds.HurtSound = LevelParts.Clip("Hurt");
				sounds.AegisSwitchSound = LevelParts.Clip("AegisSwitch");
				sounds.JumpSound = LevelParts.Clip("Jump");
			});

			level.Add("ActorCollider", start, go =>
			{
				go.layer = LevelParts.PlayerLayer;
				go.tag = "ActorCollider";
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(0.8f, 1.8f);
				box.offset = new Vector2(0f, 0.9f);
				box.isTrigger = true;
				go.AddComponent<ActorCollider>().Actor = level.Player;
			}, player.transform);

			level.Add("Display", start, display =>
			{
				level.Animator = display.AddComponent<PlayerAnimator>();
				PlayerAnimator animator = level.Animator;
				animator.Actor = level.Player;
				animator.Behaviour = level.Movement;

				animator.BraveryBody = AddBody(level, display, "BraveryBody", "Pankapu_Bravery");
				animator.ArdourBody = AddBody(level, display, "ArdourBody", "Pankapu_Ardour");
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

		private static SkeletonAnimation AddBody(LevelParts level, GameObject display, string name, string skeleton)
		{
			GameObject body = level.Add(name, display.transform.position, go =>
			{
				go.SetActive(false);
				go.AddComponent<SkeletonAnimation>().skeletonData = LevelParts.Skeleton(skeleton);
				go.AddComponent<MeshRenderer>();
			}, display.transform);
			return body.GetComponent<SkeletonAnimation>();
		}

		/// <summary>An inactive effect object at an offset from its parent.</summary>
		private static GameObject AddFX(LevelParts level, GameObject parent, string name, Vector3 offset)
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

		/// <summary>A weapon on its own child of the aegis body, with a trigger box (off until the weapon activates).</summary>
		public static T AddWeapon<T>(LevelParts level, GameObject body, string name, MeleeWeaponData data) where T : MeleeWeapon
		{
			T weapon = null;
			level.Add(name, body.transform.position + new Vector3(0.8f, 0.9f, 0f), go =>
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1.2f, 1.2f);
				box.isTrigger = true;
				weapon = go.AddComponent<T>();
				weapon.Owner = level.Player;
				weapon.Skeleton = body.GetComponent<SkeletonAnimation>();
				weapon.Data = data;
			}, body.transform);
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
