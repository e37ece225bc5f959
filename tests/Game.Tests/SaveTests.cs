/*
 * Checks that the save and load commands write the game data to a file under the persistent data
 * path and read it back field by field, and that a truncated file makes load throw without
 * blocking the next save. Each test instance points the host's persistent data path at a fresh
 * temp folder, and Dispose deletes it and starts a new game so the loaded data does not reach
 * other tests.
 */
using System;
using System.IO;
using System.Linq;
using EngineHost;
using Pankapu;
using Xunit;

namespace Game.Tests
{
	/// <summary>The save file: written under persistentDataPath, read back the same.</summary>
	public class SaveTests : RunnerTest
	{
		/// <summary>
		/// A new folder per instance keeps tests from reading each other's save files.
		/// </summary>
		private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "SaveTests-" + Guid.NewGuid().ToString("N"));

		public SaveTests()
		{
			Host.PersistentDataPath = m_dataPath;
		}

		public override void Dispose()
		{
			base.Dispose();
			// The loaded save stays the current data: later runs start a new game.
			GameDataManager.Singleton.NewGame();
			if (Directory.Exists(m_dataPath))
				Directory.Delete(m_dataPath, true);
		}

		/// <summary>
		/// Collections are compared sorted, so order in the file does not matter; MudjinsCaught
		/// holds one collection per chapter.
		/// </summary>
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
			// Validate is pressed until the dialog closes, at most 600 times, so the data has a
			// seen dialog to save.
			for (int i = 0; i < 600 && !m_output.ToString().Contains("event DialogClosed"); i++)
				m_runner.Execute("press Validate");
			GameDataManager.GameData played = GameDataManager.Singleton.CurrentData;
			Assert.Contains("DIALOG_01", played.DialogsSeen);

			m_runner.Execute("save");
			Assert.True(File.Exists(Path.Combine(m_dataPath, "save", "pankapu.bin")));

			// Clearing the data first shows that what follows comes from the file.
			GameDataManager.Singleton.NewGame();
			m_runner.Execute("load");
			AssertSameSavedData(played, GameDataManager.Singleton.CurrentData);
			AssertSameSavedData(played, GameDataManager.Singleton.CheckpointData);
			// Load fills both the current and checkpoint data with separate objects.
			Assert.NotSame(GameDataManager.Singleton.CurrentData, GameDataManager.Singleton.CheckpointData);
		}

		[Fact]
		public void ATruncatedSaveFileFailsToLoadButLeavesTheFileFreeForTheNextSave()
		{
			string file = Path.Combine(m_dataPath, "save", "pankapu.bin");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			// A six-byte file, too short for a full save.
			File.WriteAllBytes(file, new byte[] { 1, 0, 0, 0, 44, 1 });

			Assert.Throws<EndOfStreamException>(() => m_runner.Execute("load"));
			// This save succeeds only if the failed load left the file free to write; reading it
			// back gives the new game's 300 life points.
			m_runner.Execute("save");
			Assert.Equal(300, GameDataManager.GameData.Load().LifePoints);
		}
	}
}
