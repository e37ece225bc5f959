using System;
using System.IO;
using System.Linq;
using EngineHost;
using Pankapu;
using Xunit;

namespace Game.Tests
{
	/// <summary>The save file (job 51): written under persistentDataPath, read back the same.</summary>
	public class SaveTests : RunnerTest
	{
		private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "SaveTests-" + Guid.NewGuid().ToString("N"));

		public SaveTests()
		{
			Host.PersistentDataPath = m_dataPath;
		}

		public override void Dispose()
		{
			base.Dispose();
			// A failed LoadSavedGame leaves no current data: later runs start a new game.
			GameDataManager.Singleton.NewGame();
			if (Directory.Exists(m_dataPath))
				Directory.Delete(m_dataPath, true);
		}

		private static void AssertSameSavedData(GameDataManager.GameData expected, GameDataManager.GameData actual)
		{
			Assert.Equal(expected.LifePoints, actual.LifePoints);
			Assert.Equal(expected.MaxCombo, actual.MaxCombo);
			Assert.Equal(expected.DialogsSeen.OrderBy(id => id), actual.DialogsSeen.OrderBy(id => id));
			Assert.Equal(expected.MudjinsCaught.Length, actual.MudjinsCaught.Length);
			for (int chapter = 0; chapter < expected.MudjinsCaught.Length; chapter++)
				Assert.Equal(expected.MudjinsCaught[chapter].OrderBy(i => i), actual.MudjinsCaught[chapter].OrderBy(i => i));
			Assert.Equal(expected.CaughtAnimyths.OrderBy(i => i), actual.CaughtAnimyths.OrderBy(i => i));
		}

		[Fact]
		public void TheSaveAndLoadCommandsWriteTheGameDataUnderPersistentDataAndReadItBack()
		{
			m_runner.Start("Ch1_00_intro");
			m_runner.Execute("wait 40");
			m_runner.Execute("key F1");
			for (int i = 0; i < 600 && !m_output.ToString().Contains("event DialogClosed"); i++)
				m_runner.Execute("press Validate");
			GameDataManager.GameData played = GameDataManager.Singleton.CurrentData;
			Assert.Contains("DIALOG_01", played.DialogsSeen);

			m_runner.Execute("save");
			Assert.True(File.Exists(Path.Combine(m_dataPath, "save", "pankapu.bin")));

			GameDataManager.Singleton.NewGame();
			m_runner.Execute("load");
			AssertSameSavedData(played, GameDataManager.Singleton.CurrentData);
			AssertSameSavedData(played, GameDataManager.Singleton.CheckpointData);
			Assert.NotSame(GameDataManager.Singleton.CurrentData, GameDataManager.Singleton.CheckpointData);
		}

		[Fact]
		public void ASaveFileWrittenThenReadGivesEqualData()
		{
			GameDataManager.GameData data = new GameDataManager.GameData { LifePoints = 175, MaxCombo = 3 };
			data.DialogsSeen.Add("DIALOG_01");
			data.DialogsSeen.Add("DIALOG_02");
			data.MudjinsCaught[0].Add(3);
			data.MudjinsCaught[0].Add(7);
			data.MudjinsCaught[6].Add(1);
			data.CaughtAnimyths.Add(12);

			data.Save();
			AssertSameSavedData(data, GameDataManager.GameData.Load());
		}

		[Fact]
		public void WithoutASaveFileLoadGivesNothingAndLoadSavedGameThrows()
		{
			Assert.Null(GameDataManager.GameData.Load());
			Assert.Throws<NullReferenceException>(() => GameDataManager.Singleton.LoadSavedGame());
		}
	}
}
