using System;
using System.IO;
using System.Linq;
using Example;
using Pankapu;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// What the tests that run the game from a scene share: a Runner printing to a StringWriter,
	/// typed input, frames until a condition, and looks into the scene and the output.
	/// </summary>
	public abstract class RunnerTest : IDisposable
	{
		protected readonly StringWriter m_output = new StringWriter();
		protected readonly Runner m_runner;

		/// <param name="newGame">Whether the test starts with a new game's data, no level to load and no debug mode.</param>
		protected RunnerTest(bool newGame = true)
		{
			m_runner = new Runner(m_output);
			// English texts, whatever the machine's language.
			EngineHost.Host.SystemLanguage = SystemLanguage.English;
			if (newGame)
			{
				GameDataManager.Singleton.NewGame();
				Loading.LevelToLoad = null;
				DataLoader.DebugMode = false;
			}
		}

		public virtual void Dispose()
		{
			m_runner.Dispose();
		}

		/// <summary>Runs the lines; false once the program should end.</summary>
		protected bool Run(params string[] lines)
		{
			bool goOn = true;
			foreach (string line in lines)
				goOn = m_runner.Execute(line);
			return goOn;
		}

		/// <summary>Frames until the condition holds (at most limit).</summary>
		protected void RunUntil(Func<bool> condition, int limit = 600)
		{
			for (int i = 0; i < limit && !condition(); i++)
				m_runner.Frames(1);
			Assert.True(condition(), "not reached in " + limit + " frames");
		}

		/// <summary>Loads the level and runs until the player is in game and controllable, then one frame more.</summary>
		protected void StartLevel(string level = "Ch1_00_intro")
		{
			m_runner.Start(level);
			RunUntil(() => Player.IsInGame && Player.GetComponent<PlayerController>().enabled);
			m_runner.Frames(1);
		}

		protected static Player Player
		{
			get { return UnityEngine.Object.FindObjectOfType<Player>(); }
		}

		protected static PlayerAnimator Display
		{
			get { return UnityEngine.Object.FindObjectOfType<PlayerAnimator>(); }
		}

		protected static GameCamera Camera
		{
			get { return UnityEngine.Object.FindObjectOfType<GameCamera>(); }
		}

		protected static T Find<T>(string name) where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().Single(c => c.gameObject.name == name);
		}

		protected static bool SoundPlayed(string clip)
		{
			return SoundFXPlayer.Singleton.AudioSources.Any(source => source.clip != null && source.clip.name == clip);
		}

		/// <summary>Times the text is in the output.</summary>
		protected int Count(string text)
		{
			string output = m_output.ToString();
			int count = 0;
			for (int i = output.IndexOf(text); i >= 0; i = output.IndexOf(text, i + 1))
				count++;
			return count;
		}

		protected void AssertNoError()
		{
			Assert.DoesNotContain("Exception", m_output.ToString());
		}
	}
}
