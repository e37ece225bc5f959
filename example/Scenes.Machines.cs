using EngineHost;
using HutongGames.PlayMaker;
using Pankapu;
using Pankapu.Playmaker;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The level's PlayMaker machines (scene data): the few states that run the game's PlayMaker
	/// conditions and actions, and StoryPlayMaker's machine. The machines that listen only (entry
	/// point, dialog seen, spawn and death) sit in the level itself; the ones the player sets off
	/// (a trigger zone, crystals, a loot, a speech bubble, the camera) sit in a yard of their own,
	/// high above and far along x, entered at its checkpoint "Machines".
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>Entry point (checkpoint identifier) of the machines' yard.</summary>
		public const string MachinesEntry = "Machines";

		/// <summary>The dialog the Sandbox's F1 key opens, shipped with the game.</summary>
		public const string StoryDialogID = "DIALOG_01";

		/// <summary>The line the yard's speech bubble says (Dialog_Chapter1 table).</summary>
		public const string BubbleKey = "BUBBLE_HELLO";

		/// <summary>Ground level of the yard, and x of its checkpoint.</summary>
		public const float YardX = 200f, YardY = 60f;

		static partial void AddMachines(LevelParts level)
		{
			AddListeningMachines(level);
			AddMachinesYard(level);
		}

		/// <summary>
		/// EntryScript branches on the entry point; StoryScript (with StoryPlayMaker) knows whether
		/// the story dialog was seen, or waits for it to close; PlayerScript follows the player's
		/// spawn, then its death.
		/// </summary>
		private static void AddListeningMachines(LevelParts level)
		{
			AddMachinesFsm(level, "EntryScript", Vector3.zero, fsm =>
			{
				fsm.AddState("CheckEntry", new EntryPointCondition
				{
					EntryPoint = "Middle",
					TrueEvent = new FsmEvent("TRUE"),
					FalseEvent = new FsmEvent("FALSE"),
				});
				fsm.AddState("EnteredAtMiddle");
				fsm.AddState("EnteredElsewhere");
				fsm.AddTransition("CheckEntry", "TRUE", "EnteredAtMiddle");
				fsm.AddTransition("CheckEntry", "FALSE", "EnteredElsewhere");
				fsm.SetStartState("CheckEntry");
			});

			// StoryPlayMaker finds the machine on its own object in Awake.
			AddMachinesFsm(level, "StoryScript", Vector3.zero, fsm =>
			{
				fsm.AddState("CheckSeen", new HaveSeenDialog
				{
					DialogID = StoryDialogID,
					TrueEvent = new FsmEvent("SEEN"),
					FalseEvent = new FsmEvent("NOT_SEEN"),
				});
				fsm.AddState("WaitDialog");
				fsm.AddState("DialogSeen");
				fsm.AddTransition("CheckSeen", "SEEN", "DialogSeen");
				fsm.AddTransition("CheckSeen", "NOT_SEEN", "WaitDialog");
				fsm.AddTransition("WaitDialog", "CLOSED", "DialogSeen");
				fsm.SetStartState("CheckSeen");
				fsm.gameObject.AddComponent<StoryPlayMaker>();
			});

			AddMachinesFsm(level, "PlayerScript", Vector3.zero, fsm =>
			{
				fsm.AddState("WaitSpawn", new SpawnEnded { Actors = new Actor[] { level.Player }, TrueEvent = new FsmEvent("SPAWNED") });
				fsm.AddState("InGame", new DeathEnded { Actors = new Actor[] { level.Player }, TrueEvent = new FsmEvent("DIED") });
				fsm.AddState("Dead");
				fsm.AddTransition("WaitSpawn", "SPAWNED", "InGame");
				fsm.AddTransition("InGame", "DIED", "Dead");
				fsm.SetStartState("WaitSpawn");
			});
		}

		/// <summary>
		/// From left to right on the yard's ground: the checkpoint "Machines", a trigger zone at +4,
		/// the speech bubble's anchor at +6, a life orb at +9, a Bravery crystal at +13 (solid: the
		/// player stops at it), and a second crystal at +20, out of the way behind it. ZoneScript: the player entering the zone makes the bubble
		/// speak, fixes the camera on the yard (instant: the state finishes at once) and protects
		/// the player for a second (lasting: the state finishes when the protection stops).
		/// LootScript: taking the orb closes the bubble and gives the camera back to the player.
		/// CrystalScript: fires after as many hits on its crystals as there are crystals.
		/// </summary>
		private static void AddMachinesYard(LevelParts level)
		{
			// The hitable obstacles' layer, unless the level has it already.
			int obstacleLayer = LayerMask.NameToLayer("Obstacle");
			if (obstacleLayer < 0)
			{
				obstacleLayer = MachinesObstacleLayer;
				Host.AddLayer("Obstacle", obstacleLayer);
			}

			level.AddSolid("YardGround", new Rect(YardX - 5f, YardY - 10f, 30f, 10f), LevelParts.GroundLayer).AddComponent<Ground>();
			level.AddSolid("YardWallLeft", new Rect(YardX - 5f, YardY, 1f, 10f), LevelParts.WallLayer);
			level.AddSolid("YardWallRight", new Rect(YardX + 24f, YardY, 1f, 10f), LevelParts.WallLayer);
			AddMachinesCheckpoint(level);

			Collider2D zone = level.Add("YardZone", new Vector3(YardX + 4f, YardY, 0f), go =>
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1f, 3f);
				box.offset = new Vector2(0f, 1.5f);
				box.isTrigger = true;
			}).GetComponent<Collider2D>();

			InGameDialog bubble = level.Add("YardBubble", new Vector3(YardX + 6f, YardY + 3f, 0f), go =>
			{
				InGameDialog anchor = go.AddComponent<InGameDialog>();
				// Shown and hidden by the machines only.
				anchor.ActivateWhenVisible = false;
				anchor.Type = EInGameDialogType.Bubble;
			}).GetComponent<InGameDialog>();

			BraveryCrystal first = AddMachinesCrystal(level, "YardCrystal", YardX + 13f, obstacleLayer);
			BraveryCrystal second = AddMachinesCrystal(level, "YardCrystalFar", YardX + 20f, obstacleLayer);
			GameObject orb = AddMachinesLifeOrb(level, YardX + 9f);
			ActorCollider playerCollider = level.Player.GetComponentsInChildren<ActorCollider>(true)[0];

			AddMachinesFsm(level, "ZoneScript", new Vector3(YardX, YardY, 0f), fsm =>
			{
				fsm.AddState("WaitPlayer", new ActorTriggerEnterCondition
				{
					Triggers = new[] { zone },
					ActorsCollider = new[] { playerCollider },
					TrueEvent = new FsmEvent("ENTERED"),
				});
				fsm.AddState("Speak", new InGameDialogSetText
				{
					Dialog = bubble,
					LocalizationGroup = ELocalizationGroup.Dialog_Chapter1,
					LocalizationKey = BubbleKey,
				});
				fsm.AddState("Look", new CameraMode
				{
					Camera = level.Camera,
					Mode = GameCamera.ECameraType.Fixed,
					CameraPosition = new Vector2(YardX + 8f, YardY + 2f),
				});
				fsm.AddState("Protect", new Invulnerability { Actor = level.Player, Duration = 1f });
				fsm.AddState("Done");
				fsm.AddTransition("WaitPlayer", "ENTERED", "Speak");
				fsm.AddTransition("Speak", "FINISHED", "Look");
				fsm.AddTransition("Look", "FINISHED", "Protect");
				fsm.AddTransition("Protect", "FINISHED", "Done");
				fsm.SetStartState("WaitPlayer");
			});

			AddMachinesFsm(level, "LootScript", new Vector3(YardX, YardY, 0f), fsm =>
			{
				fsm.AddState("WaitLoot", new PlaymakerLootCondition
				{
					Loot = new FsmGameObject { Value = orb },
					Looter = new FsmGameObject { Value = level.Player.gameObject },
					LootEvent = new FsmEvent("LOOTED"),
				});
				fsm.AddState("Thanks", new InGameDialogClose { Dialog = bubble }, new CameraMode
				{
					Camera = level.Camera,
					Mode = GameCamera.ECameraType.Centered,
					CameraTarget = level.Player.gameObject,
				});
				fsm.AddState("Done");
				fsm.AddTransition("WaitLoot", "LOOTED", "Thanks");
				fsm.AddTransition("Thanks", "FINISHED", "Done");
				fsm.SetStartState("WaitLoot");
			});

			AddMachinesFsm(level, "CrystalScript", new Vector3(YardX, YardY, 0f), fsm =>
			{
				fsm.AddState("WaitCrystals", new BraveryCrystalDestroyedCondition
				{
					Crystals = new[] { first, second },
					TrueEvent = new FsmEvent("CRYSTALS_HIT"),
				});
				fsm.AddState("CrystalsHit");
				fsm.AddTransition("WaitCrystals", "CRYSTALS_HIT", "CrystalsHit");
				fsm.SetStartState("WaitCrystals");
			});
		}

		/// <summary>Layer of the hitable obstacles (HittingWeapon looks it up by the name "Obstacle") when the level has none yet.</summary>
		public const int MachinesObstacleLayer = 12;

		/// <summary>An object of the level holding a state machine; build adds its states.</summary>
		private static PlayMakerFSM AddMachinesFsm(LevelParts level, string name, Vector3 position, System.Action<PlayMakerFSM> build)
		{
			PlayMakerFSM fsm = null;
			level.Add(name, position, go =>
			{
				fsm = go.AddComponent<PlayMakerFSM>();
				build(fsm);
			});
			return fsm;
		}

		/// <summary>The yard's checkpoint, where the player enters with the entry point "Machines".</summary>
		private static void AddMachinesCheckpoint(LevelParts level)
		{
			level.Add("Checkpoint_" + MachinesEntry, new Vector3(YardX, YardY, 0f), go =>
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1f, 3f);
				box.offset = new Vector2(0f, 1.5f);
				box.isTrigger = true;
				Checkpoint checkpoint = go.AddComponent<Checkpoint>();
				checkpoint.Identifier = MachinesEntry;
				checkpoint.SpawnType = ESpawnType.Respawn;
				level.Add("Body", go.transform.position, body =>
				{
					checkpoint.Body = body.AddComponent<SkeletonAnimation>();
					checkpoint.Body.skeletonData = LevelParts.Skeleton("Checkpoint");
					body.AddComponent<MeshRenderer>();
				}, go.transform);
			});
		}

		/// <summary>A Bravery crystal standing on the yard's ground, with its explosion effect (off until it breaks).</summary>
		private static BraveryCrystal AddMachinesCrystal(LevelParts level, string name, float x, int layer)
		{
			BraveryCrystal crystal = null;
			level.Add(name, new Vector3(x, YardY + 1f, 0f), go =>
			{
				go.layer = layer;
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(1f, 2f);
				crystal = go.AddComponent<BraveryCrystal>();
				crystal.Collider = box;
				crystal.Renderer = go.AddComponent<SpriteRenderer>();
				crystal.Renderer.sprite = Host.CreateSprite(new Rect(0f, 0f, 100f, 200f));
				crystal.ExplosionSound = LevelParts.Clip("CrystalExplosion");
				crystal.Explosion = level.Add("Explosion", go.transform.position, fx =>
				{
					fx.SetActive(false);
					ParticleSystemController explosion = fx.AddComponent<ParticleSystemController>();
					explosion.ParticleSystems = new[] { fx.GetComponent<ParticleSystem>() };
				}, go.transform).GetComponent<ParticleSystemController>();
			});
			return crystal;
		}

		/// <summary>A life orb (FeatureLoot, tagged "Loot" for the player's overlap check).</summary>
		private static GameObject AddMachinesLifeOrb(LevelParts level, float x)
		{
			return level.Add("YardLifeOrb", new Vector3(x, YardY + 0.5f, 0f), go =>
			{
				go.tag = "Loot";
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(0.5f, 0.5f);
				box.isTrigger = true;
				FeatureLoot orb = go.AddComponent<FeatureLoot>();
				orb.Collider = box;
				orb.Feature = EFeatureType.LifePoints;
				orb.Operation = EOperationType.Add;
				orb.Modifier = 10;
			});
		}
	}

	/// <summary>
	/// A PlayMaker action of the scene's own: the actor loses no life points for Duration seconds
	/// (a lasting game action, so the state finishes when it stops).
	/// </summary>
	public class Invulnerability : AbstractPlaymakerAction
	{
		public Actor Actor;
		public float Duration;

		public override IAbstractAction CreateAction()
		{
			return new LifePointsLossInvulnerabilityAction(Actor) { Duration = Duration };
		}
	}
}
