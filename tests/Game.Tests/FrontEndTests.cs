/*
 * Drives the front-end scenes through a command-script runner and checks scene changes, static
 * flags, and UI state. Commands such as "wait", "axis", "press", "type" and "ui
 * hover/click/fadein" are fed through Run, and results are read back through Find, the output log
 * and Host. Each test instance gets its own temporary persistent-data folder and a reset
 * localization singleton, so saved files and language detection start fresh. Static fields such as
 * DataLoader.DebugMode, Loading.LevelToLoad and ControlsScreen.GoBackToMainScreen carry over
 * between tests, so tests that check them set them first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EngineHost;
using Example;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The front end run from the start: title, controls, loading, end screens, skip prompt, language.</summary>
	public class FrontEndTests : RunnerTest
	{
		/// <summary>
		/// The path is unique per instance, so files written by one test, such as the subscriber
		/// list, are never seen by another.
		/// </summary>
		private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "FrontEndTests-" + Guid.NewGuid().ToString("N"));

		public FrontEndTests()
			: base(false)
		{
			// The end menu writes its subscriber file under this folder, as
			// EndMenuSubscribesTheTypedAddressAndIgnoresAnEmptyField shows.
			Host.PersistentDataPath = m_dataPath;
			// A fresh launch: the language is detected again at its first use.
			typeof(LocalizationManager).GetField("s_singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		public override void Dispose()
		{
			base.Dispose();
			// The folder exists only if a scene wrote to it, so it is checked before being
			// deleted.
			if (Directory.Exists(m_dataPath))
				Directory.Delete(m_dataPath, true);
		}

		private static string Selected(TitleMenu menu)
		{
			return menu.SelectedButton.name;
		}

		#region Title menu

		[Fact]
		public void TitleMenuMovesOnePerPushWrapsAndFollowsTheMouse()
		{
			m_runner.Start(Scenes.TitleScene);
			Run("wait 1");
			TitleMenu menu = UnityEngine.Object.FindObjectOfType<TitleMenu>();
			Assert.Equal("Play", Selected(menu));

			// Holding the axis for three waits moves the selection only one step, from Play to
			// Controls.
			Run("axis Vertical -1", "wait 3");
			Assert.Equal("Controls", Selected(menu));
			Assert.Equal(menu.ControlsButton.OverColor, Find<Text>("Controls").color);
			Assert.NotEqual(menu.ControlsButton.OverColor, Find<Text>("Play").color);

			// The axis returns to 0 between pushes so each push counts; two upward pushes from
			// Controls pass Play and wrap round to Quit.
			Run("axis Vertical 0", "wait 1", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 1", "axis Vertical 1", "wait 1");
			Assert.Equal("Quit", Selected(menu));

			// Hovering with the mouse takes the selection no matter where the axis left it.
			Run("ui hover Kickstarter");
			Assert.Equal("Kickstarter", Selected(menu));
			Assert.Equal("Kickstarter", Find<Text>("Kickstarter").text);
		}

		[Fact]
		public void PlayMakesANewGameThenControlsThenLoadingThenTheFirstLevel()
		{
			// Both flags start opposite to what Play sets, so the assertions below prove Play
			// changed them.
			DataLoader.DebugMode = false;
			ControlsScreen.GoBackToMainScreen = true;
			// Kept so the test can show that Play replaced the game data with a new instance.
			GameDataManager.GameData before = GameDataManager.Singleton.CurrentData;
			m_runner.Start(Scenes.TitleScene);

			Run("press Validate");
			Assert.Equal("ControlsScreen", Application.loadedLevelName);
			Assert.True(DataLoader.DebugMode);
			Assert.False(ControlsScreen.GoBackToMainScreen);
			Assert.NotSame(before, GameDataManager.Singleton.CurrentData);
			Assert.Equal(300, GameDataManager.Singleton.CurrentData.LifePoints);

			// With GoBackToMainScreen cleared by Play, the controls screen moves on to loading
			// instead of returning to the title.
			Run("press Validate");
			Assert.Equal("Loading", Application.loadedLevelName);
			Assert.Equal("Ch1_00_intro", Loading.LevelToLoad);
			Run("wait 5");
			Assert.Equal("Ch1_00_intro", Application.loadedLevelName);
		}

		[Fact]
		public void ControlsShowsTheControlsAndGoesBack()
		{
			m_runner.Start(Scenes.TitleScene);
			Run("wait 1", "ui hover Controls", "ui click Controls");
			Assert.Equal("ControlsScreen", Application.loadedLevelName);
			Assert.True(ControlsScreen.GoBackToMainScreen);
			Run("wait 1");
			Assert.Contains("Jump", Find<Text>("Controls").text);

			Run("press Validate");
			Assert.Equal(Scenes.TitleScene, Application.loadedLevelName);
		}

		[Fact]
		public void LinkOpensTheProjectPageAndQuitEndsTheProgram()
		{
			m_runner.Start(Scenes.TitleScene);
			Run("wait 1", "ui hover Kickstarter", "press Validate");
			// The link only writes a "url" line to the output, and it does not request a quit.
			Assert.Contains("url https://www.kickstarter.com/projects/examplestudio/example-game", m_output.ToString());
			Assert.False(Host.QuitRequested);

			// One push down from the link selects Quit; Run returns false for the script in which
			// the quit is requested.
			Assert.False(Run("axis Vertical -1", "wait 1", "axis Vertical 0", "press Validate"));
			Assert.True(Host.QuitRequested);
			Assert.Contains("] quit", m_output.ToString());
		}

		[Theory]
		[InlineData("StartButton", "Ch1_00_intro", false)]
		[InlineData("GardenButton", "CrystalForest_PGW", true)]
		public void DirectStartButtonsStartANewGameInTheirLevel(string button, string level, bool debugMode)
		{
			// The statics are reset first, so the level and flag checked below come only from the
			// clicked button.
			DataLoader.DebugMode = false;
			Loading.LevelToLoad = null;
			m_runner.Start(Scenes.TitleScene);
			Run("wait 1", "ui click " + button);
			Assert.Equal("Loading", Application.loadedLevelName);
			Assert.Equal(level, Loading.LevelToLoad);
			Assert.Equal(debugMode, DataLoader.DebugMode);
			Run("wait 5");
			Assert.Equal(level, Application.loadedLevelName);
		}

		#endregion

		#region Controls, loading, video end

		[Theory]
		[InlineData(true, "MainScreen_Kickstarter")]
		[InlineData(false, "Loading")]
		public void ControlsScreenGoesBackOrOnByGoBackToMainScreen(bool goBack, string next)
		{
			ControlsScreen.GoBackToMainScreen = goBack;
			Loading.LevelToLoad = null;
			m_runner.Start("ControlsScreen");
			Run("wait 1", "press Validate");
			Assert.Equal(next, Application.loadedLevelName);
			// When returning to the title, LevelToLoad stays at the null set above; when moving
			// on, it names the first level.
			Assert.Equal(goBack ? null : "Ch1_00_intro", Loading.LevelToLoad);
		}

		[Fact]
		public void LoadingGrowsTheBarShowsTheTextThenLoadsTheLevel()
		{
			Loading.LevelToLoad = "CrystalForest_PGW";
			m_runner.Start("Loading");
			RectTransform bar = Find<Image>("LoadingBar").rectTransform;
			// The bar starts with zero width.
			Assert.Equal(0f, bar.sizeDelta.x);

			List<float> widths = new List<float>();
			// The cap of ten samples keeps the loop from running forever if the level never loads.
			while (Application.loadedLevelName == "Loading" && widths.Count < 10)
			{
				Run("wait 1");
				// Widths are only sampled while the loading scene is still shown, so the switch to
				// the level adds no sample.
				if (Application.loadedLevelName == "Loading")
				{
					widths.Add(bar.sizeDelta.x);
					Assert.Equal("Loading...", Find<Text>("LoadingText").text);
				}
			}
			Assert.Equal("CrystalForest_PGW", Application.loadedLevelName);
			Assert.True(widths.Last() > widths.First());
			Assert.True(widths.Max() <= 0.9f * 1200f);
		}

		[Fact]
		public void VideoEndScreenPlaysThenReturnsToTheTitleAfter20Seconds()
		{
			m_runner.Start("KickstarterEndScreen");
			Run("wait 1");
			Assert.NotNull(Find<AudioSource>("KickstarterEndScreen").clip);
			// After this long wait the end screen is still showing; the next 20 waits are enough
			// for it to return to the title.
			Run("wait 1190");
			Assert.Equal("KickstarterEndScreen", Application.loadedLevelName);
			Run("wait 20");
			Assert.Equal(Scenes.TitleScene, Application.loadedLevelName);
		}

		#endregion

		#region Skip prompt

		[Fact]
		public void SkipPromptYesLoadsItsLevel()
		{
			m_runner.Start("PanoplySkip");
			Run("wait 1", "ui fadein SkipMenu");
			// No is selected when the prompt opens, so it is fully opaque.
			Assert.Equal(1f, Find<Text>("No").color.a);
			Run("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 1");
			Assert.Equal(1f, Find<Text>("Yes").color.a);
			// The unselected choice is drawn at half alpha.
			Assert.Equal(0.5f, Find<Text>("No").color.a);

			Run("press Validate");
			Assert.Equal("Loading", Application.loadedLevelName);
			Run("wait 5");
			Assert.Equal("CrystalForest_PGW", Application.loadedLevelName);
		}

		[Theory]
		[InlineData("Validate")]
		[InlineData("Cancel")]
		public void SkipPromptNoOrCancelFadesOut(string button)
		{
			m_runner.Start("PanoplySkip");
			Run("wait 1", "press Validate");
			// Until the prompt has faded in, Validate plays no animation.
			Assert.Null(Find<Animator>("SkipMenu").lastPlayedState);

			Run("ui fadein SkipMenu");
			Assert.Equal("FadeIn", Find<Animator>("SkipMenu").lastPlayedState);
			Run("press " + button);
			Assert.Equal("FadeOut", Find<Animator>("SkipMenu").lastPlayedState);
			// Choosing No or pressing Cancel only fades the prompt out; the scene stays loaded.
			Assert.Equal("PanoplySkip", Application.loadedLevelName);
		}

		#endregion

		#region End menu

		[Fact]
		public void EndMenuSubscribesTheTypedAddressAndIgnoresAnEmptyField()
		{
			string file = Path.Combine(m_dataPath, "emails", "emails.txt");
			m_runner.Start("EndMenu");
			// One push to the right moves the selection to Subscribe.
			Run("wait 1", "axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 1");
			Assert.Equal("Subscribe", UnityEngine.Object.FindObjectOfType<EndMenu>().SelectedButton.name);

			Run("press Validate");
			Assert.True(Directory.Exists(Path.GetDirectoryName(file)));
			// Validating an empty field creates the folder but writes no file.
			Assert.False(File.Exists(file));

			Run("type EmailField someone@example.com", "press Validate", "type EmailField other@example.com", "press Validate");
			// Each address is appended as its own line, and the field is cleared after every
			// subscription.
			Assert.Equal(new[] { "someone@example.com", "other@example.com" }, File.ReadAllLines(file));
			Assert.Equal("", Find<InputField>("EmailField").text);
		}

		[Fact]
		public void EndMenuSupportLinkAndBackToTitle()
		{
			m_runner.Start("EndMenu");
			Run("wait 1", "ui click Support");
			Assert.Contains("url http://www.jalleto.com/alpha-end.html", m_output.ToString());

			Run("axis Horizontal -1", "wait 3");
			// Held for three waits, the left push still moves only one step, from Support back to
			// Subscribe.
			Assert.Equal("Subscribe", UnityEngine.Object.FindObjectOfType<EndMenu>().SelectedButton.name);
			Run("ui hover Menu", "press Validate");
			Assert.Equal(Scenes.TitleScene, Application.loadedLevelName);
		}

		#endregion

		#region Language

		[Theory]
		[InlineData(null, SystemLanguage.English, "Loading...")]
		[InlineData(null, SystemLanguage.French, "Chargement...")]
		[InlineData(1, SystemLanguage.English, "Chargement...")]
		[InlineData(0, SystemLanguage.French, "Loading...")]
		public void LanguageComesFromPlayerPrefsElseTheSystem(int? saved, SystemLanguage system, string loadingText)
		{
			// A saved Language value wins over the system language: in the cases above, 1 gives
			// French and 0 gives English whatever the system reports.
			if (saved.HasValue)
				PlayerPrefs.SetInt("Language", saved.Value);
			Host.SystemLanguage = system;
			Loading.LevelToLoad = "Ch1_00_intro";
			m_runner.Start("Loading");
			Run("wait 1");
			Assert.Equal(loadingText, Find<Text>("LoadingText").text);
		}

		[Fact]
		public void AFrenchMachineStartsInFrench()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			// Only the UI culture is changed here, not Host.SystemLanguage, and the title still
			// comes up in French.
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			try
			{
				// A separate runner is started so the scene begins under the French culture; it
				// writes to the same output.
				using (Runner runner = new Runner(m_output))
				{
					runner.Start(Scenes.TitleScene);
					runner.Execute("wait 1");
					Assert.Equal("Jouer", Find<Text>("Play").text);
				}
			}
			finally
			{
				// Restored in finally so later tests never run under the French culture, even if
				// an assertion fails.
				CultureInfo.CurrentUICulture = culture;
			}
		}

		#endregion
	}
}
