/*
 * Drives a started level through scripted runner commands (keys, button presses, axis moves, frame
 * waits, clicks) and then checks scene objects and the text log m_output that the commands write
 * to. The story dialog opened by F1 is stepped line by line with Validate, the sage's bubble is
 * reached by walking right, and the music zone is crossed the same way. Every test but the
 * unknown-command one calls StartLevel first, and most finish with AssertNoError.
 */
using System.Linq;
using Example;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A level's story run from the start (the example's level scene, typed input): the full-screen
	/// dialog the Sandbox's F1 opens, the sage's speech bubble, the music, the debug keys.
	/// </summary>
	public class StoryTests : RunnerTest
	{
		/// <summary>The speech bubble shown, if any.</summary>
		private static InGameDialogDisplay Bubble
		{
			// FindObjectOfType finds only active objects, so this turns null once the bubble is
			// hidden; tests that check the hidden bubble keep their own reference.
			get { return UnityEngine.Object.FindObjectOfType<InGameDialogDisplay>(); }
		}

		#region Story dialog

		[Fact]
		public void F1OpensTheDialogWhichPausesShowsEachLineAndClosesMarkedSeen()
		{
			StartLevel();
			Run("key F1");
			Assert.Contains("event DialogOpen", m_output.ToString());
			Assert.True(GameManager.Singleton.IsPaused);
			Run("show");
			Assert.Contains("  HUD (0, 0) animator visible=False", m_output.ToString());
			// The camera blur is on only while the dialog is open; it is checked off again after
			// closing.
			Assert.True(Camera.GetComponent<BlurOptimized>().enabled);

			Text text = Find<Text>("DialogText");
			// The first line is not there on the first frame, so the test waits for any text
			// before comparing.
			RunUntil(() => text.text != "");
			Assert.Equal("Welcome, traveller. The path ahead crosses a deep pit.", text.text);
			Assert.Equal("Sage", Find<Text>("RightName").text);
			Assert.True(Find<Image>("LeftCharacter").enabled);
			// The arrow shows while more lines follow; on the third and last line it is hidden.
			Assert.True(Find<Image>("Arrow").enabled);

			Run("press Validate");
			Assert.Equal("Then I will jump over it.", text.text);
			Assert.Equal("Hero", Find<Text>("LeftName").text);

			Run("press Validate");
			Assert.Equal("Jump well, and mind the edge.", text.text);
			Assert.False(Find<Image>("Arrow").enabled);
			// Reaching the last line does not close the dialog; only the next Validate does.
			Assert.DoesNotContain("event DialogClosed", m_output.ToString());

			Run("press Validate");
			// Closing takes frames, so the test waits for the logged event before checking the
			// paused state, HUD and blur.
			RunUntil(() => m_output.ToString().Contains("event DialogClosed"));
			Assert.Contains("DIALOG_01", GameDataManager.Singleton.CurrentData.DialogsSeen);
			Assert.False(GameManager.Singleton.IsPaused);
			Run("show");
			Assert.Contains("  HUD (0, 0) animator visible=True", m_output.ToString());
			Assert.False(Camera.GetComponent<BlurOptimized>().enabled);
			// Once closed, no StoryDisplay is left in the scene.
			Assert.Null(UnityEngine.Object.FindObjectOfType<StoryDisplay>());
			AssertNoError();
		}

		[Fact]
		public void AStepWhosePortraitLeavesShowsItsLineOnceItIsOut()
		{
			StartLevel();
			Run("key F1");
			Text text = Find<Text>("DialogText");
			RunUntil(() => text.text != "");
			// Clearing the sprite of the second step's right portrait makes that portrait leave on
			// the next Validate.
			UnityEngine.Object.FindObjectOfType<StoryDisplay>().DialogData[1].RightCharacter.Sprite = null;

			Run("press Validate");
			RunUntil(() => !Find<Image>("RightCharacter").enabled, 60);
			// The new line is checked only after the portrait is out and one more frame has run.
			Run("wait 1");
			Assert.Equal("Then I will jump over it.", text.text);
			Assert.Equal("Hero", Find<Text>("LeftName").text);
			AssertNoError();
		}

		#endregion

		#region Speech bubbles

		[Fact]
		public void TheSageSpeaksABubbleOverItselfWhileThePlayerWalksBy()
		{
			StartLevel();
			Run("axis Horizontal 1");
			RunUntil(() => Bubble != null);
			// The bubble appears while the player is between x 2.5 and 4.
			Assert.InRange(Player.Position.x, 2.5f, 4f);
			Text text = Bubble.TextDisplay;
			Assert.Equal("Hello there! Mind the pit ahead.", text.text);
			Assert.Equal("FadeIn", Find<Animator>("CinematicBlackBars").lastPlayedState);
			Assert.Equal(GameCamera.ECameraType.Forward, Camera.CameraType);

			Run("wait 30");
			Assert.Equal(1f, text.color.a);
			Vector3 anchor = UnityEngine.Camera.main.WorldToViewportPoint(Find<InGameDialog>("BubbleAnchor").transform.position);
			// Viewport coordinates are centred and scaled to a 1920 by 1080 canvas, so an anchor
			// at viewport x 0.75 gives 0.25 × 1920 = 480; both axes are compared to one decimal
			// place.
			Assert.Equal((anchor.x - 0.5f) * 1920f, Bubble.RectTransform.anchoredPosition.x, 1);
			Assert.Equal((anchor.y - 0.5f) * 1080f, Bubble.RectTransform.anchoredPosition.y, 1);

			InGameDialogDisplay bubble = Bubble;
			// Walking past x 8.5 leaves the bubble's zone, which hides it, fades the bars out and
			// centres the camera.
			RunUntil(() => Player.Position.x > 8.5f);
			Run("axis Horizontal 0", "wait 40");
			Assert.False(bubble.gameObject.activeSelf);
			Assert.Equal(0f, text.color.a);
			Assert.Equal("FadeOut", Find<Animator>("CinematicBlackBars").lastPlayedState);
			Assert.Equal(GameCamera.ECameraType.Centered, Camera.CameraType);
			AssertNoError();
		}

		[Fact]
		public void ANewLineResizesTheShownBubbleAllTheWayBeforeItShows()
		{
			StartLevel();
			Run("axis Horizontal 1");
			RunUntil(() => Bubble != null);
			Run("axis Horizontal 0", "wait 30");
			InGameDialogDisplay bubble = Bubble;
			// A three-second transition spreads the resize over enough frames to sample it.
			bubble.TransitionDuration = 3f;
			float start = bubble.TextDisplay.rectTransform.sizeDelta.x;
			Find<InGameDialog>("BubbleAnchor").SetText(ELocalizationGroup.Dialog_Chapter1, "DIALOG_DIALOG_01_STEP_001");

			float width = start;
			// The width is read just before each wait, so after the loop it holds the width on the
			// last frame before the new line showed; 200 frames bound the loop.
			for (int i = 0; i < 200 && bubble.TextDisplay.text != "Then I will jump over it."; i++)
			{
				width = bubble.TextDisplay.rectTransform.sizeDelta.x;
				Run("wait 1");
			}
			float end = bubble.TextDisplay.rectTransform.sizeDelta.x;
			Assert.NotEqual(start, end);
			// With start 100, end 200 and a last width of 198, the ratio is 0.98, so the resize
			// was nearly done before the text appeared.
			Assert.InRange((width - start) / (end - start), 0.97f, 1f);
		}

		#endregion

		#region Music and sounds

		[Fact]
		public void TheLevelPlaysItsMusicAndTheZoneBeforeThePitFadesToAnother()
		{
			StartLevel();
			MusicPlayer music = MusicPlayer.Singleton;
			Assert.Equal(Scenes.LevelMusic, music.MusicAudioSource.clip.name);
			Assert.True(music.MusicAudioSource.isPlaying);
			Assert.Equal(1f, music.MusicAudioSource.volume);

			Run("axis Horizontal 1");
			RunUntil(() => m_output.ToString().Contains("event SetMusic Clip=" + Scenes.PitMusic));
			Run("axis Horizontal 0", "wait 30");
			Assert.Equal(Scenes.LevelMusic, music.MusicAudioSource.clip.name);
			// Halfway into the fade-out the old clip is still playing at between 0.5 and 0.8.
			Assert.InRange(music.MusicAudioSource.volume, 0.5f, 0.8f);

			RunUntil(() => music.MusicAudioSource.clip.name == Scenes.PitMusic);
			// The pit clip starts almost silent and then rises to full volume.
			Assert.True(music.MusicAudioSource.volume < 0.1f);
			RunUntil(() => music.MusicAudioSource.volume == 1f);
			AssertNoError();
		}

		[Fact]
		public void AtHalfTheMusicVolumeTheTracksFadeOutFromHalfAndInToHalf()
		{
			StartLevel();
			MusicPlayer music = MusicPlayer.Singleton;
			music.Volume = 0.5f;

			Run("axis Horizontal 1");
			RunUntil(() => m_output.ToString().Contains("event SetMusic Clip=" + Scenes.PitMusic));
			Run("axis Horizontal 0", "wait 30");
			// With the player volume at 0.5, the fade-out falls from half, so mid-fade lies below
			// 0.45.
			Assert.InRange(music.MusicAudioSource.volume, 0.3f, 0.45f);
			RunUntil(() => music.MusicAudioSource.clip.name == Scenes.PitMusic);
			// The fade-in stops at the player volume of 0.5, not at 1.
			RunUntil(() => music.MusicAudioSource.volume == 0.5f, 150);
		}

		[Fact]
		public void TheGameEventsPlayTheirSoundsQuietly()
		{
			StartLevel();
			Run("press BaseAttack");
			// The sword sound plays at volume 0.1 and is also written to the log.
			Assert.Contains(SoundFXPlayer.Singleton.AudioSources, source => source.clip != null && source.clip.name == "Sword1" && source.volume == 0.1f);
			Assert.Contains("] sound Sword1", m_output.ToString());
			Run("wait 30", "press Jump");
			Assert.Contains(SoundFXPlayer.Singleton.AudioSources, source => source.clip != null && source.clip.name == "Jump");
			AssertNoError();
		}

		#endregion

		#region Debug keys

		[Fact]
		public void GWithALeftClickDropsAGelathPairAtTheMouse()
		{
			StartLevel();
			Gelath[] before = UnityEngine.Object.FindObjectsOfType<Gelath>();
			Run("click 1200 540");
			// A click without G spawns nothing; the two arrays are the same.
			Assert.Equal(before, UnityEngine.Object.FindObjectsOfType<Gelath>());

			Vector3 mouse = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(1200f, 540f, 0f));
			Run("keydown G", "click 1200 540", "keyup G");
			Gelath[] gelaths = UnityEngine.Object.FindObjectsOfType<Gelath>().Except(before).ToArray();
			Assert.Equal(2, gelaths.Length);
			Assert.Contains(gelaths, g => g.Activator.SpawnType == ESpawnType.FromEnemy1);
			Assert.Contains(gelaths, g => g.Activator.SpawnType == ESpawnType.FromEnemy2);
			// Only x is compared, to three decimals; the pair spawns at the mouse's world x.
			Assert.All(gelaths, g => Assert.Equal(mouse.x, g.Activator.SpawnPosition.x, 3));
			AssertNoError();
		}

		[Fact]
		public void AKeyTheEngineLacksIsAnUnknownCommand()
		{
			// Run returns true here, and the log names keydown A as unknown.
			Assert.True(Run("key A", "keydown A"));
			Assert.Contains("] unknown command: keydown A", m_output.ToString());
		}

		[Fact]
		public void TheFrameRateShowsAndTheCursorHidesInALevel()
		{
			StartLevel();
			Assert.False(Cursor.visible);
			Run("wait 60", "show");
			Assert.Contains("  gui \"60 fps\"", m_output.ToString());
		}

		[Fact]
		public void ShowTellsStatesFillsScalesAndMusic()
		{
			StartLevel();
			Run("axis Horizontal 1", "wait 30", "show");
			string output = m_output.ToString();
			Assert.Contains("  CinematicBlackBars (0, 0) animator FadeIn", output);
			Assert.Contains("  MusicZone (0, 0) fsm Waiting", output);
			Assert.Contains(" audio " + Scenes.LevelMusic + " volume 1", output);
			// Show reports image fill amounts, raw image UV and object scales along with animator
			// and state machine states.
			Assert.Contains("  Bar (0, 0) Image colour (1, 1, 1, 1) fill 0.08", output);
			Assert.Contains("  Orb00 (0, 0) RawImage colour (1, 1, 1, 1) uv 0.8", output);
			Assert.Contains(" scale (0.5, 0.5, 0.5)", output);
		}

		#endregion
	}
}
