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
			AddFsm(level, "EntryScript", Vector3.zero, fsm =>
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
			AddFsm(level, "StoryScript", Vector3.zero, fsm =>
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

			AddFsm(level, "PlayerScript", Vector3.zero, fsm =>
			{
				fsm.AddState("WaitSpawn", new SpawnEnded { Actors = new Actor[] { level.Player }, TrueEvent = new FsmEvent("SPAWNED") });
				fsm.AddState("InGame", new DeathEnded { Actors = new Actor[] { level.Player }, TrueEvent = new FsmEvent("DIED") });
				fsm.AddState("Dead");
				Chain(fsm, "WaitSpawn", "SPAWNED", "InGame", "DIED", "Dead");
			});
		}

		/// <summary>
		/// From left to right on the yard's ground: the checkpoint "Machines", a trigger zone at +4,
		/// the speech bubble's anchor at +6, a life orb at +9, a Bravery crystal at +13 (solid: the
		/// player stops at it), and a second crystal at +20, out of the way behind it. ZoneScript: the player entering the zone makes the bubble
		/// speak and fixes the camera on the yard (instant actions: each state finishes at once).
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
			// The "Machines" scene starts in the yard.
			LevelBase.AddCheckpoint(level, MachinesEntry, new Vector3(YardX, YardY, 0f), level.Name == MachinesScene);
			if (level.Name == MachinesScene)
				level.Checkpoints[0].Default = false;

			Collider2D zone = Zone(level, "YardZone", new Vector3(YardX + 4f, YardY, 0f));

			InGameDialog bubble = AddBubbleAnchor(level, "YardBubble", new Vector3(YardX + 6f, YardY + 3f, 0f));

			BraveryCrystal first = AddMachinesCrystal(level, "YardCrystal", YardX + 13f, obstacleLayer);
			BraveryCrystal second = AddMachinesCrystal(level, "YardCrystalFar", YardX + 20f, obstacleLayer);
			GameObject orb = LootParts.AddLoot<FeatureLoot>(level, "YardLifeOrb", new Vector3(YardX + 9f, YardY + 0.5f, 0f), 0.5f, lifeOrb =>
			{
				lifeOrb.Feature = EFeatureType.LifePoints;
				lifeOrb.Operation = EOperationType.Add;
				lifeOrb.Modifier = 10;
			}).gameObject;

			AddFsm(level, "ZoneScript", new Vector3(YardX, YardY, 0f), fsm =>
			{
				fsm.AddState("WaitPlayer", Entered(level.PlayerCollider, "ENTERED", zone));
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
				fsm.AddState("Done");
				Chain(fsm, "WaitPlayer", "ENTERED", "Speak", "FINISHED", "Look", "FINISHED", "Done");
			});

			AddFsm(level, "LootScript", new Vector3(YardX, YardY, 0f), fsm =>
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
				Chain(fsm, "WaitLoot", "LOOTED", "Thanks", "FINISHED", "Done");
			});

			AddFsm(level, "CrystalScript", new Vector3(YardX, YardY, 0f), fsm =>
			{
				fsm.AddState("WaitCrystals", new BraveryCrystalDestroyedCondition
				{
					Crystals = new[] { first, second },
					TrueEvent = new FsmEvent("CRYSTALS_HIT"),
				});
				fsm.AddState("CrystalsHit");
				Chain(fsm, "WaitCrystals", "CRYSTALS_HIT", "CrystalsHit");
			});
		}

		/// <summary>Layer of the hitable obstacles (HittingWeapon looks it up by the name "Obstacle") when the level has none yet.</summary>
		public const int MachinesObstacleLayer = 12;

		/// <summary>An object of the level holding a state machine; build adds its states.</summary>
		private static void AddFsm(LevelParts level, string name, Vector3 position, System.Action<PlayMakerFSM> build)
		{
			level.Add(name, position, go => build(go.AddComponent<PlayMakerFSM>()));
		}

		/// <summary>
		/// Joins states one after the other and starts at the first: path alternates state names
		/// and the events leading on (state, event, state, event, state...).
		/// </summary>
		internal static void Chain(PlayMakerFSM fsm, params string[] path)
		{
			for (int i = 0; i + 2 < path.Length; i += 2)
			{
				fsm.AddTransition(path[i], path[i + 1], path[i + 2]);
			}
			fsm.SetStartState(path[0]);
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
				crystal.Renderer = LevelParts.AddSprite(go, 1f, 2f);
				crystal.ExplosionSound = LevelParts.Clip("CrystalExplosion");
				crystal.Explosion = LevelParts.AddParticles(LevelBase.AddFX(level, go, "Explosion", Vector3.zero));
			});
			return crystal;
		}
	}
}
