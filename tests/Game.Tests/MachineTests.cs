using System.Linq;
using Example;
using Pankapu;
using Pankapu.Playmaker;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The level's PlayMaker machines (the example's scene data) running the game's conditions and
	/// actions: the event each condition sends (the state its machine moves to), the game action
	/// each action starts, the bridge finishing a state at once or when its action stops, and
	/// StoryPlayMaker handing the dialog to its machine. The yard's machines run in the "Machines"
	/// scene, which starts there.
	/// </summary>
	public class MachineTests : RunnerTest
	{
		private static PlayMakerFSM Machine(string name)
		{
			return Find<PlayMakerFSM>(name);
		}

		private static string State(string machine)
		{
			return Machine(machine).ActiveStateName;
		}

		private static InGameDialog Bubble
		{
			get { return Find<InGameDialog>("YardBubble"); }
		}

		/// <summary>Loads the level and runs until the player is in game and controllable (no frame more).</summary>
		private void StartLevel()
		{
			m_runner.Start("Ch1_00_intro");
			RunUntil(() => Player.IsInGame && Player.GetComponent<PlayerController>().enabled);
		}

		/// <summary>
		/// The level again, entered at a checkpoint: the level ends as an EndPoint ends it, and the
		/// player comes back in at that entry point.
		/// </summary>
		private void EnterAt(string entryPoint)
		{
			StartLevel();
			new LevelEndAction { NextScene = "Ch1_00_intro", EntryPoint = entryPoint, Reason = ELevelEndReason.EndReached }.Start();
			RunUntil(() => m_output.ToString().Contains("scene Loading"));
			RunUntil(() => Player != null && Player.IsInGame && Player.GetComponent<PlayerController>().enabled);
		}

		/// <summary>Runs right until the player is past x, then stops.</summary>
		private void WalkTo(float x)
		{
			Run("axis Horizontal 1");
			RunUntil(() => Player.Position.x > x);
			Run("axis Horizontal 0");
		}

		#region Conditions

		[Fact]
		public void EntryPointConditionSendsFalseAtAFreshStartAndTrueWhenEnteringAtItsEntryPoint()
		{
			StartLevel();
			Assert.Equal("EnteredElsewhere", State("EntryScript"));

			EnterAt("Middle");
			Assert.Equal("Middle", GameManager.Singleton.EntryPoint);
			Assert.Equal("EnteredAtMiddle", State("EntryScript"));
			AssertNoError();
		}

		[Fact]
		public void HaveSeenDialogSendsTrueOnlyForADialogTheGameDataHolds()
		{
			StartLevel();
			Assert.Equal("WaitDialog", State("StoryScript"));

			GameDataManager.Singleton.CurrentData.DialogsSeen.Add(Scenes.StoryDialogID);
			StartLevel();
			Assert.Equal("DialogSeen", State("StoryScript"));
			AssertNoError();
		}

		[Fact]
		public void SpawnEndedThenDeathEndedFollowThePlayerIntoThePit()
		{
			m_runner.Start("Ch1_00_intro");
			Run("wait 2");
			Assert.Equal("WaitSpawn", State("PlayerScript"));

			RunUntil(() => Player.IsInGame);
			Run("wait 1");
			Assert.Equal("InGame", State("PlayerScript"));

			// A despawn that is no death (the EndPoint's) would not do; the pit kills.
			Run("axis Horizontal 1");
			RunUntil(() => Player.IsDead);
			Assert.Equal("InGame", State("PlayerScript"));
			RunUntil(() => State("PlayerScript") == "Dead");
			Assert.Contains("event DespawnEnd Target=Pankapu", m_output.ToString());
			AssertNoError();
		}

		[Fact]
		public void ActorTriggerEnterConditionFiresWhenThePlayersColliderTouchesTheZone()
		{
			StartLevel(Scenes.MachinesScene);
			Assert.Equal(Scenes.YardX, Player.Position.x, 3);
			Run("wait 10");
			Assert.Equal("WaitPlayer", State("ZoneScript"));

			Run("axis Horizontal 1");
			RunUntil(() => State("ZoneScript") != "WaitPlayer");
			// Zone 1 wide at +4, player body 0.8 wide: they meet past +3.1.
			Assert.InRange(Player.Position.x, Scenes.YardX + 3.1f, Scenes.YardX + 3.5f);
			AssertNoError();
		}

		[Fact]
		public void PlaymakerLootConditionFiresWhenThePlayerTakesItsLoot()
		{
			StartLevel(Scenes.MachinesScene);
			Assert.Equal("WaitLoot", State("LootScript"));

			WalkTo(Scenes.YardX + 8f);
			Assert.Equal("WaitLoot", State("LootScript"));
			Run("axis Horizontal 1");
			RunUntil(() => State("LootScript") == "Done");
			Assert.Contains("event Loot Loot=YardLifeOrb Looter=Pankapu", m_output.ToString());
			AssertNoError();
		}

		[Fact]
		public void BraveryCrystalDestroyedConditionCountsHitsNotCrystals()
		{
			StartLevel(Scenes.MachinesScene);
			// The crystal is solid: the player stops against it.
			Run("axis Horizontal 1");
			RunUntil(() => Player.Position.x > Scenes.YardX + 12f);
			Run("wait 10", "axis Horizontal 0", "wait 2");
			BraveryCrystal near = UnityEngine.Object.FindObjectsOfType<BraveryCrystal>().Single(c => c.gameObject.name == "YardCrystal");

			Run("press BaseAttack");
			RunUntil(() => m_output.ToString().Contains("event WeaponHit"));
			Assert.Equal("WaitCrystals", State("CrystalScript"));

			// The second hit on the same crystal makes two hits for two crystals.
			Run("wait 10", "press BaseAttack");
			RunUntil(() => State("CrystalScript") == "CrystalsHit");
			// The sword breaks no crystal: both stand, the far one was never hit.
			Assert.True(near.Collider.enabled);
			Assert.True(near.gameObject.activeSelf);
			AssertNoError();
		}

		[Fact]
		public void BraveryCrystalDestroyedConditionCountsAfreshWhenItsStateIsEnteredAgain()
		{
			StartLevel(Scenes.MachinesScene);
			Run("axis Horizontal 1");
			RunUntil(() => Player.Position.x > Scenes.YardX + 12f);
			Run("wait 10", "axis Horizontal 0", "wait 2", "press BaseAttack");
			RunUntil(() => Count("event WeaponHit") == 1);

			// Left after one hit and entered again: two more hits are needed.
			PlayMakerFSM machine = Machine("CrystalScript");
			machine.AddState("Away");
			machine.AddTransition("WaitCrystals", "AWAY", "Away");
			machine.AddTransition("Away", "BACK", "WaitCrystals");
			machine.Fsm.Event("AWAY");
			machine.Fsm.Event("BACK");
			Run("wait 10", "press BaseAttack");
			RunUntil(() => Count("event WeaponHit") == 2);
			Run("wait 2");
			Assert.Equal("WaitCrystals", State("CrystalScript"));

			Run("wait 60", "press BaseAttack");
			RunUntil(() => State("CrystalScript") == "CrystalsHit");
			AssertNoError();
		}

		#endregion

		#region Actions and the bridge

		[Fact]
		public void InGameDialogSetTextShowsTheBubbleWithItsLocalizedLine()
		{
			StartLevel(Scenes.MachinesScene);
			Assert.False(Bubble.IsActive);

			WalkTo(Scenes.YardX + 3.5f);
			Assert.True(Bubble.IsActive);
			Assert.Equal(ELocalizationGroup.Dialog_Chapter1, Bubble.LocalizationGroup);
			Assert.Equal(Scenes.BubbleKey, Bubble.LocalizationKey);
			Run("wait 40");
			InGameDialogDisplay display = UnityEngine.Object.FindObjectOfType<InGameDialogDisplay>();
			Assert.Equal(LocalizationManager.Singleton[ELocalizationGroup.Dialog_Chapter1, Scenes.BubbleKey], display.TextDisplay.text);
			Assert.Equal(1f, display.TextDisplay.color.a);
			AssertNoError();
		}

		[Fact]
		public void InGameDialogCloseHidesTheBubble()
		{
			StartLevel(Scenes.MachinesScene);
			WalkTo(Scenes.YardX + 3.5f);
			Run("wait 40");
			InGameDialogDisplay display = UnityEngine.Object.FindObjectOfType<InGameDialogDisplay>();

			Run("axis Horizontal 1");
			RunUntil(() => State("LootScript") == "Done");
			Assert.False(Bubble.IsActive);
			RunUntil(() => !display.gameObject.activeSelf);
			Assert.Equal(0f, display.TextDisplay.color.a);
			AssertNoError();
		}

		[Fact]
		public void CameraModeFixesTheCameraAndThenGivesItBackToThePlayer()
		{
			StartLevel(Scenes.MachinesScene);
			Assert.Equal(GameCamera.ECameraType.Centered, Camera.CameraType);

			WalkTo(Scenes.YardX + 3.5f);
			Assert.Equal(GameCamera.ECameraType.Fixed, Camera.CameraType);
			Assert.Equal(new Vector2(Scenes.YardX + 8f, Scenes.YardY + 2f), Camera.FixedPosition);
			Run("wait 60");
			Assert.Equal(Scenes.YardX + 8f, Camera.transform.position.x, 1);

			Run("axis Horizontal 1");
			RunUntil(() => State("LootScript") == "Done");
			Assert.Equal(GameCamera.ECameraType.Centered, Camera.CameraType);
			Assert.Same(Player.gameObject, Camera.Target);
			AssertNoError();
		}

		/// <summary>A state's action starting a movement lock, a lasting action made by AbstractAction.Factory.</summary>
		private class LockMovement : AbstractPlaymakerAction
		{
			public Actor Actor;
			public IAbstractAction Lock;

			public override IAbstractAction CreateAction()
			{
				LockMovementAction lockMovement = (LockMovementAction)AbstractAction.Factory(EActionType.LockMovement);
				lockMovement.Targets.Add(Actor);
				return Lock = lockMovement;
			}
		}

		[Fact]
		public void AnInstantActionFinishesItsStateAtOnceALastingOneWhenItStops()
		{
			StartLevel(Scenes.MachinesScene);
			Run("axis Horizontal 1");
			RunUntil(() => State("ZoneScript") != "WaitPlayer");
			Run("axis Horizontal 0", "wait 10");

			// Speak and Look (instant actions) finished in the frame the zone was entered.
			Assert.Equal("Done", State("ZoneScript"));
			Assert.Equal(GameCamera.ECameraType.Fixed, Camera.CameraType);

			// A movement lock lasts until it is stopped: its state waits for it, the player stands.
			PlayMakerFSM machine = Machine("ZoneScript");
			LockMovement hold = new LockMovement { Actor = Player };
			machine.AddState("Hold", hold);
			machine.AddTransition("Done", "HOLD", "Hold");
			machine.AddTransition("Hold", "FINISHED", "Done");
			machine.Fsm.Event("HOLD");
			float x = Player.Position.x;
			Run("axis Horizontal 1", "wait 30");
			Assert.Equal("Hold", State("ZoneScript"));
			Assert.Equal(x, Player.Position.x);

			hold.Lock.Stop();
			Run("wait 10");
			Assert.Equal("Done", State("ZoneScript"));
			Assert.True(Player.Position.x > x);
			AssertNoError();
		}

		[Fact]
		public void ALastingActionStoppingAfterItsStateWasLeftDoesNotFinishTheStateEnteredAgain()
		{
			StartLevel(Scenes.MachinesScene);
			PlayMakerFSM machine = Machine("ZoneScript");
			LockMovement hold = new LockMovement { Actor = Player };
			machine.AddState("Hold", hold);
			machine.AddState("Away");
			machine.AddTransition("WaitPlayer", "HOLD", "Hold");
			machine.AddTransition("Hold", "LEAVE", "Away");
			machine.AddTransition("Away", "HOLD", "Hold");
			machine.AddTransition("Hold", "FINISHED", "Away");
			machine.Fsm.Event("HOLD");
			IAbstractAction first = hold.Lock;

			// Left while its lock lasts, then entered again with a new lock: the old lock's stop
			// is not the state's.
			machine.Fsm.Event("LEAVE");
			machine.Fsm.Event("HOLD");
			first.Stop();
			Run("wait 2");
			Assert.Equal("Hold", State("ZoneScript"));

			hold.Lock.Stop();
			Run("wait 2");
			Assert.Equal("Away", State("ZoneScript"));
			AssertNoError();
		}

		[Fact]
		public void StoryPlayMakerPassesTheDialogIDInAndSendsClosedWhenTheDialogCloses()
		{
			StartLevel();
			Assert.Equal("WaitDialog", State("StoryScript"));

			Run("key F1");
			Assert.Contains("event DialogOpen", m_output.ToString());
			Assert.Equal(Scenes.StoryDialogID, Machine("StoryScript").FsmVariables.GetFsmString("DialogID").Value);
			Assert.Equal("WaitDialog", State("StoryScript"));

			// Any key moves the dialog on, once its fades are done; the last line closes it.
			for (int i = 0; i < 20 && State("StoryScript") == "WaitDialog"; i++)
				Run("wait 30", "press Validate");
			RunUntil(() => State("StoryScript") == "DialogSeen");
			Assert.Contains("event DialogClosed", m_output.ToString());
			Assert.True(GameDataManager.Singleton.HasSeenDialog(Scenes.StoryDialogID));
			AssertNoError();
		}

		#endregion
	}
}
